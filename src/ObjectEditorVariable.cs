/*
 * Base editor row for one key of an object save, which keeps the value as text in stringValue.
 * Subclasses replace HasChange, HandleChanged and SetChanged to map that text onto their own
 * controls. HandleInput carries a change from the control to the value, and SetInput carries a
 * value to the control; both share the lockInput guard and, on a real change, call
 * editor.UpdateSave and refresh the entry's name. The typed getters parse stringValue each time
 * they are called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ObjectEditorVariable : MonoBehaviour
{
	[SerializeField] private InputField input;
	[SerializeField] private Text nameText;
	[SerializeField] private GameObject specialId;

	private ObjectEditor editor;
	private ObjectEditorEntry entry;

	protected ObjectEditor.VariableType type;

	protected bool lockInput;

	protected string key = string.Empty;
	protected string stringValue = string.Empty;

	public void Setup(string key, string keyName, string value, ObjectEditor.VariableType type, ObjectEditor editor, ObjectEditorEntry entry)
	{
		this.editor = editor;
		this.entry = entry;
		this.type = type;
		nameText.text = keyName + ":";
		this.key = key;

		if(input != null)
		{
			if(type == ObjectEditor.VariableType.Integer)
			{
				input.contentType = InputField.ContentType.IntegerNumber;
			}
			else if(type == ObjectEditor.VariableType.Float)
			{
				input.contentType = InputField.ContentType.DecimalNumber;
			}
			else
			{
				input.contentType = InputField.ContentType.Standard;
			}
		}

		if (specialId != null)
		{
			// The button for picking an ID from the map shows only on the row whose key is "id".
			specialId.SetActive(key == "id");
		}

		SetInput(value);
	}

	public void HandleSpecialID()
	{
		if (Island.instance == null)
		{
			CheatsMain.SShowAlert("Oops!", "Can only perform this when inside map scene", true, new Vector2(420, 235), null, null, null, Perception.AlertType.NoScroll);
			return;
		}
		string id = string.Empty;
		List<string> ids = Island.instance.GetInteractiveObjectsIds();
		Dictionary<string, string> idsToLoc = new Dictionary<string, string>();
		for (int i = 0; i < ids.Count; i++)
		{
			id = ids[i];
			if (string.IsNullOrEmpty(id))
			{
				continue;
			}

			// Empty ids are skipped and a repeated id is kept once, since Dictionary.Add throws on
			// a duplicate key.
			if (!idsToLoc.ContainsKey(id))
				idsToLoc.Add(id, Utils.Localize(id));
		}

		CheatsMain.SShowItemPicker("Pick ID from map", idsToLoc, HandleSpecialIDPicked);
	}

	private void HandleSpecialIDPicked(string id)
	{
		SetInput(id);
	}

	public void HandleInput()
	{
		// lockInput makes a HandleInput or SetInput call that arrives while either one is running,
		// such as one raised by a field event during SetChanged, return at once.
		if(lockInput)
		{
			return;
		}

		lockInput = true;

		if(HasChange())
		{
			HandleChanged();
			entry.SetUpdated();
			editor.UpdateSave();

			if(entry != null)
			{
				entry.UpdateName();
			}
		}

		lockInput = false;
	}

	public void SetInput(string value)
	{
		if(lockInput)
		{
			return;
		}

		lockInput = true;

		// Passing the value already stored does nothing, so there is no save update and no name
		// refresh.
		if(stringValue != value)
		{
			stringValue = value;
			SetChanged(value);
			editor.UpdateSave();

			if(entry != null)
			{
				entry.UpdateName();
			}
		}

		lockInput = false;
	}

	protected virtual void HandleChanged()
	{
		stringValue = input.text;
	}

	protected virtual bool HasChange()
	{
		return stringValue != input.text;
	}

	protected virtual void SetChanged(string value)
	{
		input.text = value;
	}

	public string GetString()
	{
		return stringValue;
	}

	/// <summary>
	/// Each getter returns its type's default (0, false, or tick 0) when stringValue does not
	/// parse.
	/// </summary>
	public int GetInteger()
	{
		int val = 0;
		int.TryParse(stringValue, out val);
		return val;
	}

    public float GetFloat()
	{
		float val = 0;
		float.TryParse(stringValue, out val);
		return val;
	}

	public System.DateTime GetDateTime()
	{
		// The text is read as ticks, the format the date variable stores.
		long val = 0;
		long.TryParse(stringValue, out val);
		return new System.DateTime(val);
	}

	public bool GetBool()
	{
		bool val = false;
		bool.TryParse(stringValue, out val);
		return val;
	}

	public string GetKey()
	{
		return key;
	}
}
