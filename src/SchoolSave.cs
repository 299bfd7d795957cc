/*
 * Saved state for a school: a bookcase state and progress, serialized to JSON and copied by Clone
 * and Set after the base class copies its own fields. The bookcase state is stored as an int
 * behind an enum property.
 */
using UnityEngine;
using Newtonsoft.Json;

public class SchoolSave : InteractiveObjectSave
{
	public SchoolSave()
	{

	}

	public override string objectType {
		get {
			return "School";
		}
	}

	[JsonProperty]
	[SerializeField]
	public int _bookcaseState;
	/// <summary>
	/// Left out of JSON so only _bookcaseState is written; the getter casts the int without any
	/// range check.
	/// </summary>
	[JsonIgnore]
	public School.BookcaseState BookcaseState {
		get {
			return (School.BookcaseState)this._bookcaseState;
		}
		set {
			if (this._bookcaseState == (int)value) return;

			this._bookcaseState = (int)value;
		}
	}

	public int progress;

	public override string ToJson ()
	{
		return JsonConvert.SerializeObject(this);
	}

	protected override InteractiveObjectSave CreateInstanceForClone ()
	{
		return new SchoolSave();
	}

	public override InteractiveObjectSave Clone ()
	{
		SchoolSave clone = (SchoolSave)base.Clone();
		clone._bookcaseState = this._bookcaseState;
		clone.progress = this.progress;
		return clone;
	}

	public override void Set (InteractiveObjectSave other)
	{
		SchoolSave o = other as SchoolSave;
		if (o == null)
		{
			DebugTool.LogError("Setting from bad object type, "
							   +"SchoolSave expected");
			return;
		}
		base.Set(o);

		this._bookcaseState = o._bookcaseState;
		this.progress = o.progress;
	}
}
