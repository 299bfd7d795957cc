/*
 * Saved state for a breeding hut: progress and two fire flags, turned into JSON and copied by
 * Clone and Set, each of which lets the InteractiveObjectSave base copy its own part first.
 */
using UnityEngine;
using Newtonsoft.Json;

public class BreedingHutSave : InteractiveObjectSave
{
	public BreedingHutSave()
	{

	}

	public override string objectType {
		get {
			return "BreedingHut";
		}
	}

	public int progress;

	public bool onFire;
	public bool chapter2Fire;

	public override string ToJson ()
	{
		return JsonConvert.SerializeObject(this);
	}

	protected override InteractiveObjectSave CreateInstanceForClone ()
	{
		return new BreedingHutSave();
	}

	public override InteractiveObjectSave Clone ()
	{
		// The cast throws if base.Clone yields anything but a BreedingHutSave.
		BreedingHutSave clone = (BreedingHutSave)base.Clone();
		clone.progress = this.progress;
		clone.onFire = this.onFire;
		clone.chapter2Fire = this.chapter2Fire;
		return clone;
	}

	public override void Set (InteractiveObjectSave other)
	{
		BreedingHutSave o = other as BreedingHutSave;
		// A null or wrong-typed argument only logs an error and changes nothing.
		if (o == null)
		{
			DebugTool.LogError("Setting from bad object type, "
							   +"BreedingHutSave expected");
			return;
		}
		base.Set(o);

		this.progress = o.progress;
		this.onFire = o.onFire;
		this.chapter2Fire = o.chapter2Fire;
	}
}
