/*
 * Wood carving is offered only when the trunk is intact and the bear is away. With the bear
 * present, the plan is refused with a bear message, and any other case gives a confused refusal.
 */
using UnityEngine;

public class BoneSaw : InteractiveObject {
	
	[SerializeField] Observatory observatory;
	[SerializeField] Bear bear;

	#region Overrides
	
	public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false) {
		if (observatory.GetTreeTrunkState() == Observatory.TreeTrunkState.Intact && bear.GetIsAway()) {
			return "observatoryWoodCarve";
		} else if (bear.GetIsAway() == false) {
			failreason = "observatoryWoodBearPresent";
			failicon = "bad_action";
			return string.Empty;
		} else {
			failreason = "eSayConfused";
			failicon = "confused";

			return string.Empty;
		}
	}
	/// <summary>
	/// Reactivates the saw and reruns its setup.
	/// </summary>
	public void Activate(){
		gameObject.SetActive(true);
		Setup();
	}

	#endregion
}
