/*
 * Saved state for a healing hut, holding only a progress count; ToJson serializes it, and Clone
 * and Set copy progress after the base class copies its own fields.
 */
using UnityEngine;
using Newtonsoft.Json;

public class HealingHutSave : InteractiveObjectSave
{
	public HealingHutSave()
	{

	}

	public override string objectType {
		get {
			return "HealingHut";
		}
	}

	public int progress;

	public override string ToJson ()
	{
		return JsonConvert.SerializeObject(this);
	}

	protected override InteractiveObjectSave CreateInstanceForClone ()
	{
		return new HealingHutSave();
	}

	public override InteractiveObjectSave Clone ()
	{
		HealingHutSave clone = (HealingHutSave)base.Clone();
		clone.progress = this.progress;
		return clone;
	}

	public override void Set (InteractiveObjectSave other)
	{
		HealingHutSave o = other as HealingHutSave;
		// Wrong or null input logs an error and leaves this save unchanged.
		if (o == null)
		{
			DebugTool.LogError("Setting from bad object type, "
							   +"HealingHutSave expected");
			return;
		}
		base.Set(o);

		this.progress = o.progress;
	}
}
