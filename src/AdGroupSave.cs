using System;

/// <summary>
/// A group of ad campaigns: the campaign it plays now, and when that campaign was picked.
/// </summary>
public class AdGroupSave
{
	public string id;
	public string campaign;
	public DateTime time;
}
