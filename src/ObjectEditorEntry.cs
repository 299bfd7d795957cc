/*
 * One row in the editor's object list, holding a clone of an interactive object's save for the
 * variables to edit. Taps and deletes are handed to the editor. SetUpdated shows the row in yellow
 * until Save writes the clone into GameSave.InteractiveObjects and refreshes any matching object
 * on the island.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectEditorEntry : MonoBehaviour
{
	private ObjectEditor editor;

	[SerializeField] private Text name;

	private string id;

	private InteractiveObjectSave baseSave;
	private bool updated;

	public string ID { get { return id; } }

	public bool Updated { get { return updated; } }

	public InteractiveObjectSave BaseSave { get { return baseSave; } }

	public void Setup(InteractiveObjectSave save, ObjectEditor editor)
	{
		baseSave = save.Clone();
		this.editor = editor;
		UpdateName();
	}

	public void UpdateName()
	{
		id = baseSave.id;

		if (string.IsNullOrEmpty(id))
		{
			// An empty id shows a red placeholder, and an updated row turns yellow, using
			// rich-text color tags.
			name.text = "<color=red>New Object</color>";
		}
		else if (updated)
		{
			name.text = "<color=yellow>" + Utils.Localize(id) + "</color>";
		}
		else
		{
			name.text = Utils.Localize(id);
		}
	}

	public void SetUpdated()
	{
		updated = true;
		UpdateName();
	}

	public void HandleDelete()
	{
		editor.HandleDelete(this);
	}

	public void HandleTap(bool isOn)
	{
		// Only the switch-on event selects this row; turning the toggle off does nothing.
		if (isOn)
		{
			editor.SetCurrent(this);
		}
	}

	public void Save()
	{
		InteractiveObjectSave save = GameSave.InteractiveObjects.GetObject(baseSave.ID);

		if (save != null)
		{
			save.Set(baseSave);
			GameSave.InteractiveObjects.SetObject(save);

			if (Island.instance != null)
			{
				InteractiveObject o = Island.instance.GetTarget(baseSave.id);

				if (o != null)
				{
					o.UpdateState();
					o.SubUpdate();
				}
			}
		}
		else
		{
			// When no save is stored yet, a clone is stored and the island object reloads its save
			// before it refreshes.
			GameSave.InteractiveObjects.SetObject(baseSave.Clone());
			if (Island.instance != null)
			{
				InteractiveObject o = Island.instance.GetTarget(baseSave.id);

				if (o != null)
				{
					o.LoadInteractiveObjectSave(o.Identifier);
					o.UpdateState();
					o.SubUpdate();
				}
			}
		}

		updated = false;
		UpdateName();
	}
}
