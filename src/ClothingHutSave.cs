/*
 * Saved state for a clothing hut: progress, braid and two fire flags, serialized to JSON and
 * copied by Clone and Set, each letting the base class copy its part first. The braid is kept as
 * an int with an enum view over it.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ClothingHutSave : InteractiveObjectSave
{
	public ClothingHutSave()
	{

	}

	public override string objectType {
		get {
			return "ClothingHut";
		}
	}

	public int progress;

	[JsonProperty]
	[SerializeField]
	public int _braid;
	/// <summary>
	/// Not written to JSON, so only _braid is saved; the getter casts the int unchecked, so a
	/// number with no matching enum member still reads back as an enum value.
	/// </summary>
	[JsonIgnore]
	public ClothingHut.BraidState BraidState {
		get {
			return (ClothingHut.BraidState)this._braid;
		}
		set {
			if (this._braid == (int)value) return;

			this._braid = (int)value;
		}
	}

	public bool onFire;
	public bool chapter2Fire;

	public override string ToJson ()
	{
		return JsonConvert.SerializeObject(this);
	}

	protected override InteractiveObjectSave CreateInstanceForClone ()
	{
		return new ClothingHutSave();
	}


	public override InteractiveObjectSave Clone ()
	{
		ClothingHutSave clone = (ClothingHutSave)base.Clone();
		clone.progress = this.progress;
		clone._braid = this._braid;
		clone.onFire = this.onFire;
		clone.chapter2Fire = this.chapter2Fire;
		return clone;
	}

	public override void Set (InteractiveObjectSave other)
	{
		ClothingHutSave o = other as ClothingHutSave;
		if (o == null)
		{
			DebugTool.LogError("Setting from bad object type, "
							   +"ClothingHutSave expected");
			return;
		}
		base.Set(o);

		this.progress = o.progress;
		this._braid = o._braid;
		this.onFire = o.onFire;
		this.chapter2Fire = o.chapter2Fire;
	}
}
