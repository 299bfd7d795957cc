using System;
using System.Collections.Generic;

/// <summary>
/// A listed part of the game save, kept sorted by key so lookups are binary searches; each entry
/// knows its index. Every change is reported, so the part can be written back.
/// </summary>
public class SaveObjectList<K, V> where V : class, ISaveObjectListObject, IComparable<V>, IComparable<K>
{
	readonly List<V> m_objects = new List<V>();
	readonly Action m_changed;

	public SaveObjectList(List<V> stored, Action changed)
	{
		m_changed = changed;
		if (stored != null)
		{
			m_objects.AddRange(stored);
			m_objects.Sort((a, b) => a.CompareTo(b));
			Reindex(0);
		}
	}

	public int Count
	{
		get { return m_objects.Count; }
	}

	public V this[int index]
	{
		get { return m_objects[index]; }
	}

	void Reindex(int from)
	{
		for (int i = from; i < m_objects.Count; i++)
		{
			m_objects[i].SetIndex(i);
		}
	}

	/// <summary>
	/// The index of the entry with this key, or the bitwise complement of where it would go.
	/// </summary>
	int Search(K key)
	{
		int low = 0;
		int high = m_objects.Count - 1;
		while (low <= high)
		{
			int mid = (low + high) / 2;
			int order = m_objects[mid].CompareTo(key);
			if (order == 0)
			{
				return mid;
			}
			if (order < 0)
			{
				low = mid + 1;
			}
			else
			{
				high = mid - 1;
			}
		}
		return ~low;
	}

	int Search(V value)
	{
		return m_objects.BinarySearch(value, Comparer<V>.Create((a, b) => a.CompareTo(b)));
	}

	public bool HasObjectKey(K key)
	{
		return Search(key) >= 0;
	}

	/// <summary>
	/// Null when no entry has this key.
	/// </summary>
	public V GetObject(K key)
	{
		int index = Search(key);
		return index >= 0 ? m_objects[index] : null;
	}

	/// <summary>
	/// The index of the entry with the same key, or -1.
	/// </summary>
	public int ListIndexOf(V value)
	{
		int index = Search(value);
		return index >= 0 ? index : -1;
	}

	public List<V> GetObjects()
	{
		return new List<V>(m_objects);
	}

	/// <summary>
	/// Stores the entry in its sorted place, in place of one with the same key.
	/// </summary>
	public void SetObject(V value)
	{
		int index = Search(value);
		if (index >= 0)
		{
			m_objects[index] = value;
			value.SetIndex(index);
		}
		else
		{
			m_objects.Insert(~index, value);
			Reindex(~index);
		}
		m_changed();
	}

	public void RemoveObject(V value)
	{
		int index = Search(value);
		if (index < 0)
		{
			return;
		}
		m_objects.RemoveAt(index);
		Reindex(index);
		m_changed();
	}
}
