using System;

/// <summary>
/// The properties of an island object, found by the object's setup id: what it gives and how it
/// recharges, how much work completes it, and who may work on it.
/// </summary>
[Serializable]
public class ObjectPropertiesDefinition
{
	public string id = string.Empty;

	public string observeString = string.Empty;

	public string rechargeItem = string.Empty;

	public string rechargeItemType = string.Empty;

	public float rechargeTime;

	public float rechargeTimeRand;

	public int rechargeAmount;

	public int rechargeAmountRand;

	public int stepsToCompleted;

	public ObjectRequirementsDefinition requirements = new ObjectRequirementsDefinition();
}
