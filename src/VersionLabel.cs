/*
 * Each time the object is enabled, it reads Version.txt from StreamingAssets with WWW and writes
 * the text into the label.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VersionLabel : MonoBehaviour
{
	#region Properties

	[SerializeField]
	private Text m_label;

	#endregion

	#region Unity flow

	void OnEnable()
	{
		var fullPath = Application.streamingAssetsPath + "/Version.txt";
		StartCoroutine (load(fullPath));
	}

	#endregion

	IEnumerator load( string path )
	{
		if (!path.ToLower ().Contains ("http:") && !path.ToLower ().Contains ("file:"))
		{
			path = "file://" + path;
		}
		
		// Load from internal file.
		WWW www = new WWW (path);
		// Polled once per frame until the request finishes.
		while (!www.isDone) 
		{
			yield return null;
		}
		
		if (string.IsNullOrEmpty (www.error)) 
		{	
			HandleVersion(www.text);
		} 
		else 
		{
			DebugTool.LogError ("WWW error: " + www.error);
		}
		
		www.Dispose ();
	}

	void HandleVersion(string version)
	{
		m_label.text = "Version " + version + "\nALTEREL 2017";
	}
}
