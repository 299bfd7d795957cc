/*
 * A serializable key-to-item map stored as a plain list of pair objects so Unity can serialize it,
 * plus concrete pair and dictionary types for string keys. Every operation is a linear scan of
 * that list comparing with Equals, so cost grows with the number of entries. Add keeps keys unique
 * by refusing duplicates. A null list, a missing key or a duplicate add is logged through
 * DebugTool and answered with a default value or no change instead of an exception.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TinyDictionary
{
    /// <summary>
    /// Keys must be IComparable, though lookups use Equals only; P must be creatable with new() and
    /// expose a settable key and item, which Add relies on.
    /// </summary>
    [System.Serializable]
    public class TinyDictionary<K, T, P> where K : IComparable where P : IPair<K, T>, new()
    {
        /// <summary>
        /// Public and serialized so Unity stores the pairs; each method checks it for null, logs,
        /// and returns a neutral value instead of throwing.
        /// </summary>
        [SerializeField]
        public List<P> list = new List<P>();

        public TinyDictionary()
        {
        }

        /// <summary>
        /// Copies the list, not the pairs: with the class pair types below, both dictionaries hold
        /// the same pair objects, so an item set through one indexer shows in the other, while
        /// adding and removing stay separate.
        /// </summary>
        public TinyDictionary(TinyDictionary<K, T, P> instance)
        {
            list = new List<P>(instance.list);
        }

        public int Count()
        {
            if (list == null)
            {
                DebugTool.LogError("Null list!");
                return 0;
            }
            return list.Count;
        }

        public bool ContainsKey(K key)
        {
            if (list == null)
            {
                DebugTool.LogError("Null list!");
                return false;
            }

            // Linear scan with Equals on each stored key, so each lookup takes time in proportion
            // to Count.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].key.Equals(key))
                {
                    return true;
                }
            }
            return false;
        }

        public T this[K key]
        {
            get
            {
                if (list == null)
                {
                    DebugTool.LogError("Null list!");
                    return default(T);
                }

                // A missing key is logged and default(T) returned, so a stored default item looks
                // the same as an absent key.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].key.Equals(key))
                    {
                        return list[i].item;
                    }
                }
                DebugTool.LogError("Key not present! " + key);
                return default(T);
            }
            set
            {
                if (list == null)
                {
                    DebugTool.LogError("Null list!");
                    return ;
                }

                // The setter only replaces the item of an existing pair and never adds one, so new
                // keys must go through Add.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].key.Equals(key))
                    {
                        P kvp = list[i];
                        // The item is written on the pair object stored in the list.
                        kvp.item = value;
                        return;
                    }
                }
                DebugTool.LogError("Key not present! " + key);
            }
        }

        public void Add(K key, T item)
        {
            if (list == null)
            {
                DebugTool.LogError("Null list!");
                return;
            }

            // A duplicate key is refused with an error, which keeps every key unique.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].key.Equals(key))
                {
                    DebugTool.LogError("Item already present!");
                    return;
                }
            }

            // New pairs go to the end, so Keys returns keys in insertion order, minus any removed.
            list.Add(new P { key = key, item = item });
        }

        public void Remove(T item)
        {
            if (list == null)
            {
                DebugTool.LogError("Null list!");
                return;
            }

            // Matches by item, not key, and removes only the first pair in list order whose item
            // equals the argument.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].item.Equals(item))
                {
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        public void RemoveKey(string key)
        {
            if (list == null)
            {
                DebugTool.LogError("Null list!");
                return;
            }
            // Takes a string whatever K is, compares each stored key to it with Equals and removes
            // the first match only; an absent key is ignored without logging.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].key.Equals(key))
                {
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        public List<K> Keys()
        {
            if (list == null)
            {
                DebugTool.LogError("Null list!");
                return null;
            }

            // A fresh list is built on each call, so changing it does not touch the dictionary.
            List<K> returnList = new List<K>();
            for (int i = 0; i < list.Count; i++)
            {
                returnList.Add(list[i].key);
            }
            return returnList;
        }

        public void Clear()
        {
            if (list == null)
            {
                DebugTool.LogError("Null list!");
                return;
            }
            // Empties the list in place; a dictionary copied from this one keeps its own list.
            list.Clear();
        }
    }

    #region String->String
    /// <summary>
    /// The private backing fields are what Unity serializes; the properties expose them through
    /// IPair.
    /// </summary>
    [System.Serializable]
    public class StringStringPair : IPair<string, string>
    {
        [SerializeField]
        private string _key;

        [SerializeField]
        private string _item;

        public string key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = value;
            }
        }

        public string item
        {
            get
            {
                return _item;
            }

            set
            {
                _item = value;
            }
        }
    }

    /// <summary>
    /// Closes the generic dictionary over string keys and string items, with a copy constructor
    /// that takes the same type.
    /// </summary>
    [System.Serializable]
    public class StringString : TinyDictionary<string, string, StringStringPair>
    {
        public StringString() : base() { }
        public StringString(StringString instance) : base(instance) { }
    }
    #endregion

    #region String->Int
    /// <summary>
    /// Same layout as StringStringPair, with an int item.
    /// </summary>
    [System.Serializable]
    public class StringIntPair : IPair<string, int>
    {
        [SerializeField]
        private string _key;

        [SerializeField]
        private int _item;

        public string key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = value;
            }
        }

        public int item
        {
            get
            {
                return _item;
            }

            set
            {
                _item = value;
            }
        }
    }

    /// <summary>
    /// String-to-int dictionary built on StringIntPair.
    /// </summary>
    [System.Serializable]
    public class StringInt : TinyDictionary<string, int, StringIntPair>
    {
        public StringInt() : base() { }
        public StringInt(StringInt instance) : base(instance) { }
    }
    #endregion

    #region String->Sprite
    /// <summary>
    /// Same layout as StringStringPair, with a Sprite item.
    /// </summary>
    [System.Serializable]
    public class StringSpritePair : IPair<string, Sprite>
    {
        [SerializeField]
        private string _key;

        [SerializeField]
        private Sprite _item;

        public string key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = value;
            }
        }

        public Sprite item
        {
            get
            {
                return _item;
            }

            set
            {
                _item = value;
            }
        }
    }

    /// <summary>
    /// String-to-sprite dictionary built on StringSpritePair.
    /// </summary>
    [System.Serializable]
    public class StringSprite : TinyDictionary<string, Sprite, StringSpritePair>
    {
        public StringSprite() : base() { }
        public StringSprite(StringSprite instance) : base(instance) { }
    }
    #endregion

    #region String->Color
    /// <summary>
    /// Same layout as StringStringPair, with a Color item.
    /// </summary>
    [System.Serializable]
    public class StringColorPair : IPair<string, Color>
    {
        [SerializeField]
        private string _key;

        [SerializeField]
        private Color _item;

        public string key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = value;
            }
        }

        public Color item
        {
            get
            {
                return _item;
            }

            set
            {
                _item = value;
            }
        }
    }
    #endregion
}//namespace
