using UnityEngine;

/// <summary>
/// The base of every object on the island that villagers and the player interact with. Its
/// identifier names it on the island and in the save.
/// </summary>
public class InteractiveObject : MonoBehaviour
{
	[SerializeField] string m_identifier = string.Empty;

	public virtual string Identifier
	{
		get { return m_identifier; }
	}
}
