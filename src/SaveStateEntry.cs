/*
 * One row of the save-state list, bound to the file named by its integer ID in the SaveStates
 * folder. Setup reads the file when it exists and pulls only the id field from its JSON for the
 * label. Each rename writes the whole save back to that file. Delete and selection are forwarded
 * to the owning SaveStateEditor.
 */
using Newtonsoft.Json;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveStateEntry : MonoBehaviour
{
	SaveStateEditor editor;

	[SerializeField] Text nameText;

	string data;
	string dataID;
	int fileID;
	string path;

	public string Data { get { return data; } }
	public string ID { get { return dataID; } }
	public int FileID { get { return fileID; } }

	public void Setup(int id, SaveStateEditor editor)
	{
		this.editor = editor;

		fileID = id;
		path =
				Application.persistentDataPath +
				Path.DirectorySeparatorChar +
				"SaveStates" +
				Path.DirectorySeparatorChar +
				id;

		// Without a file, data and dataID stay null, so Data returns null and the label shows the
		// new-entry placeholder.
		if (File.Exists(path))
		{
			data = File.ReadAllText(path);
			GameSaveDataID dataID = JsonConvert.DeserializeObject<GameSaveDataID>(data);
			this.dataID = dataID.id;
		}

		UpdateName();
	}

	/// <summary>
	/// Declares only the id field, so the rest of the save JSON is ignored when reading the label.
	/// </summary>
	[System.Serializable]
	public class GameSaveDataID
	{
		public string id = string.Empty;
	}

	public void UpdateName()
	{
		if (string.IsNullOrEmpty(dataID))
		{
			nameText.text = "<color=yellow>New SaveState</color>";
		}
		else
		{
			nameText.text = dataID;
		}
	}

	/// <summary>
	/// Each edit round-trips the whole save through GameSaveData and rewrites the file at once; a
	/// new save state without a file starts from an empty save.
	/// </summary>
	public void UpdateName(string text)
	{
		dataID = text;
		GameSaveSerializer.GameSaveData data = this.data == null ? new GameSaveSerializer.GameSaveData() : JsonConvert.DeserializeObject<GameSaveSerializer.GameSaveData>(this.data);
		data.id = text;
		this.data = JsonConvert.SerializeObject(data);
		File.WriteAllText(path, this.data);

		UpdateName();
	}

	public void HandleDelete()
	{
		editor.HandleDelete(this);
	}

	/// <summary>
	/// Only a switch to on selects this entry; switching off leaves the editor's selection as it
	/// is.
	/// </summary>
	public void HandleTap(bool isOn)
	{
		if(isOn)
			editor.SetCurrent(this);
	}
}
