/*
 * Saved state for a kraken garden: whether its base is built, which of grass, fertilizer and water
 * it has, and when it was watered. ToJson serializes these, while Clone and Set copy each field
 * after the base class handles its own.
 */
using UnityEngine;
using Newtonsoft.Json;

public class KrakenGardenSave : InteractiveObjectSave
{
	public KrakenGardenSave()
	{

	}

	public override string objectType {
		get {
			return "KrakenGarden";
		}
	}

	public bool baseBuilt;

	public bool hasGrass;
	public bool hasFertilizer;
	public bool hasWater;

	/// <summary>
	/// Starts at zero ticks, equal to DateTime.MinValue, which a fresh save keeps until something
	/// assigns it.
	/// </summary>
	public System.DateTime wateredAt = new System.DateTime(0);

	public override string ToJson ()
	{
		return JsonConvert.SerializeObject(this);
	}

	protected override InteractiveObjectSave CreateInstanceForClone ()
	{
		return new KrakenGardenSave();
	}

	public override InteractiveObjectSave Clone ()
	{
		var clone = (KrakenGardenSave)base.Clone();
		clone.baseBuilt = this.baseBuilt;
		clone.hasGrass = this.hasGrass;
		clone.hasFertilizer = this.hasFertilizer;
		clone.hasWater = this.hasWater;
		// DateTime is a value type, so the clone gets its own copy.
		clone.wateredAt = this.wateredAt;
		return clone;
	}

	public override void Set (InteractiveObjectSave other)
	{
		KrakenGardenSave o = other as KrakenGardenSave;
		if (o == null)
		{
			DebugTool.LogError("Setting from bad object type, "
							   +"KrakenGardenSave expected");
			return;
		}
		base.Set(o);

		this.baseBuilt = o.baseBuilt;

		this.hasGrass = o.hasGrass;
		this.hasFertilizer = o.hasFertilizer;
		this.hasWater = o.hasWater;

		this.wateredAt = o.wateredAt;
	}
}
