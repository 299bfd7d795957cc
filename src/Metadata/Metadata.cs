/*
 * Stores named values of mixed kinds in a serializable string-keyed dictionary. Each Value keeps
 * its data as text plus a Type tag: JSON for numbers and booleans, an HTML color string for
 * colors, and the raw string for text. Metadata wraps the dictionary, adding or overwriting
 * entries through SetKey overloads and returning null for keys it lacks. StringValuePair is the
 * stored entry form, with fields that Unity serializes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TinyDictionary;
using UnityEngine;

namespace Metadata
{
    /// <summary>
    /// The Type tag is written by each Set but not read by the getters, so any getter can be called
    /// on any Value.
    /// </summary>
    [System.Serializable]
    public class Value
    {
        public string Item;
        public Type Type;

        public Value()
        {
        }

        /// <summary>
        /// Copies both fields into a new Value, so later Set calls on either one do not affect the
        /// other.
        /// </summary>
        public Value(Value instance)
        {
            Item = instance.Item;
            Type = instance.Type;
        }

        public Value(int value)
        {
            Set(value);
        }

        public Value(float value)
        {
            Set(value);
        }

        public Value(bool value)
        {
            Set(value);
        }

        public Value(Color value)
        {
            Set(value);
        }

        public Value(string value)
        {
            Set(value);
        }

        /// <summary>
        /// Parsing errors, such as text written by Set(string) that is not a JSON number, are
        /// caught and give 0.
        /// </summary>
        public int GetInt()
        {
            try
            {
                return JsonConvert.DeserializeObject<int>(Item);
            }
            catch
            {
                return 0;
            }
        }

        public void Set(int value)
        {
            Type = Type.Int;
            Item = JsonConvert.SerializeObject(value);
        }

        public float GetFloat()
        {
            try
            {
                return JsonConvert.DeserializeObject<float>(Item);
            }
            catch
            {
                return 0;
            }
        }

        public void Set(float value)
        {
            Type = Type.Float;
            Item = JsonConvert.SerializeObject(value);
        }

        public bool GetBool()
        {
            try
            {
                return JsonConvert.DeserializeObject<bool>(Item);
            }
            catch
            {
                return false;
            }
        }

        public void Set(bool value)
        {
            Type = Type.Bool;
            Item = JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Item is read as an HTML color string like the "#RRGGBBAA" text Set(Color) writes; for
        /// example Set(Color.red) stores "#FF0000FF".
        /// </summary>
        public Color GetColor()
        {
            try
            {
                Color c = Color.clear;
                ColorUtility.TryParseHtmlString(Item, out c);
                return c;
            }
            catch
            {
                return Color.clear;
            }
        }

        public void Set(Color value)
        {
            Type = Type.Color;
            Item = "#" + ColorUtility.ToHtmlStringRGBA(value);
        }

        /// <summary>
        /// Returns the stored text whatever the Type, so after Set(true) it gives "true".
        /// </summary>
        public string GetString()
        {
            return Item;
        }

        public void Set(string value)
        {
            Type = Type.String;
            Item = value;
        }
    }

    [System.Serializable]
    public class StringValue : TinyDictionary.TinyDictionary<string, Value, StringValuePair>
    {
        public StringValue()
        {
        }

        public StringValue(StringValue instance) : base(instance)
        {
        }
    }

    [System.Serializable]
    public class StringValuePair : IPair<string, Value>
    {
        /// <summary>
        /// Private fields marked for serialization let Unity save each key and Value, while the
        /// properties satisfy IPair.
        /// </summary>
        [SerializeField] private string _key;
        [SerializeField] private Value _item;

        public StringValuePair()
        {
        }

        public string key
        {
            get => _key;
            set => _key = value;
        }

        public Value item
        {
            get => _item;
            set => _item = value;
        }
    }

    [System.Serializable]
    public class Metadata
    {
        public StringValue m_values = new StringValue();

        public Metadata()
        {
        }

        /// <summary>
        /// The values are passed to the StringValue copy constructor, so the new Metadata has its
        /// own dictionary instance.
        /// </summary>
        public Metadata(Metadata instance)
        {
            m_values = new StringValue(instance.m_values);
        }

        public List<string> GetKeys()
        {
            // A new list is returned, so changing it does not add or remove keys.
            return new List<string>(m_values.Keys());
        }

        public void SetKey(string key, string value)
        {
            // An existing Value is changed in place, so references to it from GetValue see the new
            // data and Type; a missing key gets a new Value.
            if (m_values.ContainsKey(key))
                m_values[key].Set(value);
            else
                m_values.Add(key, new Value(value));
        }

        public void SetKey(string key, int value)
        {
            if (m_values.ContainsKey(key))
                m_values[key].Set(value);
            else
                m_values.Add(key, new Value(value));
        }

        public void SetKey(string key, float value)
        {
            if (m_values.ContainsKey(key))
                m_values[key].Set(value);
            else
                m_values.Add(key, new Value(value));
        }

        public void SetKey(string key, bool value)
        {
            if (m_values.ContainsKey(key))
                m_values[key].Set(value);
            else
                m_values.Add(key, new Value(value));
        }

        public void SetKey(string key, Color value)
        {
            if (m_values.ContainsKey(key))
                m_values[key].Set(value);
            else
                m_values.Add(key, new Value(value));
        }

        public void RemoveKey(string key)
        {
            // Removing a missing key does nothing.
            if (m_values.ContainsKey(key))
                m_values.RemoveKey(key);
        }

        public void Clear()
        {
            m_values.Clear();
        }

        public Value GetValue(string key)
        {
            // A missing key gives null rather than an error, so callers must check before calling
            // a getter.
            if (m_values.ContainsKey(key))
                return m_values[key];
            return null;
        }

        /// <summary>
        /// Check if there is a value with the given key
        /// </summary>
        /// <returns><c>true</c>, if key was containsed, <c>false</c> otherwise.</returns>
        public bool ContainsKey(string key)
        {
            return m_values.ContainsKey(key);
        }

        /// <summary>
        /// Indexer for getting and setting a Value in the dictionary
        /// </summary>
        public Value this[string key]
        {
            get { return GetValue(key); }
            // Unlike SetKey, the setter replaces the stored Value object itself, so references
            // taken earlier no longer reflect the entry.
            set
            {
                if (m_values.ContainsKey(key))
                    m_values[key] = value;
                else
                    m_values.Add(key, value);
            }
        }
    }
}
