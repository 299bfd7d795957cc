using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the game's menus one at a time; a menu asked for while another shows waits in a queue.
/// </summary>
public static class MenuController
{
	class Request
	{
		public MenuBase menu;
		public object[] parameters;
	}

	static readonly List<MenuBase> s_menus = new List<MenuBase>();
	static readonly List<Request> s_queue = new List<Request>();
	static MenuBase s_showing;

	public static void Register(MenuBase menu)
	{
		s_menus.Add(menu);
	}

	public static void Unregister(MenuBase menu)
	{
		s_menus.Remove(menu);
		s_queue.RemoveAll(r => r.menu == menu);
		if (s_showing == menu)
		{
			s_showing = null;
			BackButtonController.Unregister(menu);
		}
	}

	/// <summary>
	/// Shows the menu of this class name now, or after the menus before it; with priority it goes
	/// to the front of the queue.
	/// </summary>
	public static void Show(string menu, object[] parameters = null, bool priority = false)
	{
		MenuBase found = s_menus.Find(m => m != null && m.GetType().Name == menu);
		if (found == null)
		{
			DebugTool.LogError("Menu not found: " + menu);
			return;
		}
		Show(found, parameters, priority);
	}

	/// <summary>
	/// Shows this menu now, or after the menus before it.
	/// </summary>
	public static void Show(MenuBase found, object[] parameters = null, bool priority = false)
	{
		Request request = new Request();
		request.menu = found;
		request.parameters = parameters ?? new object[0];
		if (priority)
		{
			s_queue.Insert(0, request);
		}
		else
		{
			s_queue.Add(request);
		}
		ShowNext();
	}

	static void ShowNext()
	{
		if (s_showing != null || s_queue.Count == 0)
		{
			return;
		}
		Request next = s_queue[0];
		s_queue.RemoveAt(0);
		s_showing = next.menu;
		next.menu.Showing(next.parameters);
		next.menu.gameObject.SetActive(true);
		BackButtonController.Register(next.menu);
		next.menu.BeingShown(next.parameters);
	}

	/// <summary>
	/// Whether a menu shows now.
	/// </summary>
	public static bool IsShowing()
	{
		return s_showing != null;
	}

	/// <summary>
	/// Whether this menu shows now.
	/// </summary>
	public static bool IsShowing(MenuBase menu)
	{
		return s_showing == menu;
	}

	/// <summary>
	/// Hides the menu showing, then shows the next one waiting.
	/// </summary>
	public static void Hide(MenuBase menu)
	{
		if (s_showing != menu)
		{
			return;
		}
		s_showing = null;
		BackButtonController.Unregister(menu);
		menu.Hiding(s_queue.Exists(r => r.menu == menu));
		menu.gameObject.SetActive(false);
		ShowNext();
	}

	/// <summary>
	/// Drops the menus waiting; the one showing stays.
	/// </summary>
	public static void ClearQueue()
	{
		s_queue.Clear();
	}
}
