/*
 * Gives the generic TinyDictionary a concrete serializable pair and dictionary type for string
 * keys and SpriteRenderer values. This lets it be stored as a serialized field, as in
 * AnimatorSortOrder.
 */
using UnityEngine;

namespace TinyDictionary {
	[System.Serializable]
	public class StringSpriteRendererPair : IPair <string, SpriteRenderer>
	{
	    [SerializeField] private string _key;
        [SerializeField] private SpriteRenderer _item;

        #region IPair implementation

        public string key
        {
            get { return _key; }
            set { _key = value; }
        }

        public SpriteRenderer item
        {
            get { return _item; }
            set { _item = value; }
        }

        #endregion
    }
    
    [System.Serializable]
    public class StringSpriteRenderer : TinyDictionary<string, SpriteRenderer, StringSpriteRendererPair>
    {
        public StringSpriteRenderer () { }

        public StringSpriteRenderer ( StringSpriteRenderer instance ) : base ( instance ) { }
	}
}
