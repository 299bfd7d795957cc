using UnityEngine;

/// <summary>
/// A menu that MenuController shows by its class name, one at a time. A menu starts hidden and
/// registers itself with the controller; while shown, the back key is its own.
/// </summary>
public class MenuBase : MonoBehaviour, IBackButtonHandler
{
	void Awake()
	{
		MenuController.Register(this);
		OnAwake();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs once when the menu wakes, before it hides.
	/// </summary>
	protected virtual void OnAwake()
	{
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
	/// The menu has just shown, with the same parameters.
	/// </summary>
	public virtual void BeingShown(object[] parameters)
	{
	}

	/// <summary>
	/// Whether this menu shows now.
	/// </summary>
	public bool IsOpened
	{
		get { return MenuController.IsShowing(this); }
	}

	/// <summary>
	/// The menu is hiding; stillQueued when it will show again from the queue.
	/// </summary>
	public virtual void Hiding(bool stillQueued)
	{
	}

	/// <summary>
	/// The back key closes the menu; a menu that must not close that way does nothing here.
	/// </summary>
	public virtual void HandleBackButton()
	{
		Hide();
	}

	public void DoBackAction()
	{
		HandleBackButton();
	}

	public void Hide()
	{
		MenuController.Hide(this);
	}
}
