/*
 * Keeps one registered menu instance; PromptForFacebookOverride shows it with a callback, and
 * HandleOverride or HandleResume pass true or false to it once, clear it and hide the menu.
 */
using System;

public class FacebookOverrideMenu : MenuBase
{
	private Action<bool> m_overrideAction;

	private static FacebookOverrideMenu s_instance = null;

	protected override void OnAwake()
	{
		s_instance = this;
	}

	private void OnDestroy()
	{
		s_instance = null;
	}

	/// <summary>
	/// Left empty so the back button can't dismiss the prompt.
	/// </summary>
	public override void HandleBackButton()
	{
	}

	public static void PromptForFacebookOverride(Action<bool> overrideAction = null)
	{
		if (s_instance != null)
		{
			s_instance.m_overrideAction = overrideAction;
			MenuController.Show(s_instance);
		}
	}

	public void HandleOverride()
	{
		if (m_overrideAction != null)
		{
			m_overrideAction(true);
		}
		m_overrideAction = null;
		Hide();
	}

	public void HandleResume()
	{
		if (m_overrideAction != null)
		{
			m_overrideAction(false);
		}
		m_overrideAction = null;
		Hide();
	}
}
