using System;
using System.Collections.Generic;

/// <summary>
/// A keyed part of the game save: objects by id, each stored as its own JSON. Every change is
/// reported, so the part can be written back.
/// </summary>
public class SaveObjectDictionary<K, V> where V : SaveObjectDictionaryValue<K>
{
	readonly List<V> m_objects = new List<V>();
	readonly Action m_changed;

	public SaveObjectDictionary(List<string> stored, Func<string, V> create, Action changed)
	{
		m_changed = changed;
		if (stored == null)
		{
			return;
		}
		for (int i = 0; i < stored.Count; i++)
		{
			V value = create(stored[i]);
			if (value != null)
			{
				value.listIndex = m_objects.Count;
				m_objects.Add(value);
			}
		}
	}

	public int Count
	{
		get { return m_objects.Count; }
	}

	int IndexOf(K id)
	{
		return m_objects.FindIndex(o => EqualityComparer<K>.Default.Equals(o.id, id));
	}

	public bool HasObjectKey(K id)
	{
		return IndexOf(id) >= 0;
	}

	/// <summary>
	/// Null when no object has this id.
	/// </summary>
	public V GetObject(K id)
	{
		int index = IndexOf(id);
		return index >= 0 ? m_objects[index] : null;
	}

	public List<V> GetObjects()
	{
		return new List<V>(m_objects);
	}

	/// <summary>
	/// Stores the object under its id, in place of one already there.
	/// </summary>
	public void SetObject(V value)
	{
		int index = IndexOf(value.id);
		if (index >= 0)
		{
			m_objects[index] = value;
		}
		else
		{
			index = m_objects.Count;
			m_objects.Add(value);
		}
		value.listIndex = index;
		m_changed();
	}

	public void RemoveObject(V value)
	{
		int index = IndexOf(value.id);
		if (index < 0)
		{
			return;
		}
		m_objects.RemoveAt(index);
		for (int i = index; i < m_objects.Count; i++)
		{
			m_objects[i].listIndex = i;
		}
		m_changed();
	}

	public List<string> ToJsonList()
	{
		return m_objects.ConvertAll(o => o.ToJson());
	}
}
