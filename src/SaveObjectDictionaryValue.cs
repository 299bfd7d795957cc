using System;
using Newtonsoft.Json;

/// <summary>
/// A save object kept in a SaveObjectDictionary under its id; listIndex is its place there.
/// </summary>
[Serializable]
public class SaveObjectDictionaryValue<T>
{
	public T id;

	public int listIndex = -1;

	public virtual string ToJson()
	{
		return JsonConvert.SerializeObject(this);
	}
}
