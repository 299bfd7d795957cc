using UnityEngine;

namespace TinyDictionary
{
	[System.Serializable]
	public class StringGameObjectPair : IPair<string, GameObject>
	{
		[SerializeField] private string _key;
		[SerializeField] private GameObject _item;

		public string key
		{
			get { return _key; }
			set { _key = value; }
		}

		public GameObject item
		{
			get { return _item; }
			set { _item = value; }
		}
	}

	/// <summary>
	/// Concrete closed type so Unity can serialize the string to GameObject dictionary.
	/// </summary>
	[System.Serializable]
	public class StringGameObject : TinyDictionary<string, GameObject, StringGameObjectPair>
	{
	}
}
