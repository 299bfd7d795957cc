using UnityEngine;

/// <summary>
/// A menu that MenuController shows by its class name, one at a time. A menu starts hidden and
/// registers itself with the controller.
/// </summary>
public class MenuBase : MonoBehaviour
{
	void Awake()
	{
		MenuController.Register(this);
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		MenuController.Unregister(this);
	}

	/// <summary>
	/// The menu is about to show, with the parameters it was asked for with.
	/// </summary>
	public virtual void Showing(object[] parameters)
	{
	}

	/// <summary>
	/// The menu is hiding; stillQueued when it will show again from the queue.
	/// </summary>
	public virtual void Hiding(bool stillQueued)
	{
	}
}
