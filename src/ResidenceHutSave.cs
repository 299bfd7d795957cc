/*
 * Saved state for a residence hut, adding a baseBuilt flag to everything BreedingHutSave keeps;
 * ToJson serializes the runtime object, so inherited fields are written too.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ResidenceHutSave : BreedingHutSave
{
	public ResidenceHutSave()
	{

	}

	public override string objectType {
		get {
			return "ResidenceHut";
		}
	}

	public bool baseBuilt;

	public override string ToJson ()
	{
		return JsonConvert.SerializeObject(this);
	}


	protected override InteractiveObjectSave CreateInstanceForClone ()
	{
		return new ResidenceHutSave();
	}

	public override InteractiveObjectSave Clone ()
	{
		// Progress and fire flags were already copied by BreedingHutSave.Clone.
		var clone = (ResidenceHutSave)base.Clone();
		clone.baseBuilt = this.baseBuilt;
		return clone;
	}

	public override void Set (InteractiveObjectSave other)
	{
		var o = other as ResidenceHutSave;
		if (o == null)
		{
			DebugTool.LogError("Setting from bad object type, "
							   +"ResidenceHutSave expected");
			return;
		}
		// BreedingHutSave.Set accepts o because it is a subclass, and copies the inherited fields
		// before baseBuilt is set.
		base.Set(o);

		this.baseBuilt = o.baseBuilt;
	}
}
