/*
 * Wraps Unity's Debug logging, and every method returns at once while m_disabled is true, which is
 * its initial value. The plain variants strip angle-bracket tags through RemoveTags, while the
 * variants ending in R pass the message unchanged.
 */
using UnityEngine;
using System.Text;

[ExecuteInEditMode]
public class DebugTool
{

	private static bool m_disabled = true;

	public static void Log(string message, Object context = null)
	{
		if (m_disabled)
			return;

		Debug.Log(RemoveTags(message), context);
	}

	public static void LogR(string message, Object context = null)
	{
		if (m_disabled)
			return;

		Debug.Log(message, context);
	}

	public static void LogWarning(string message, Object context = null)
	{
		if (m_disabled)
			return;

		Debug.LogWarning(RemoveTags(message), context);
	}

	public static void LogWarningR(string message, Object context = null)
	{
		if (m_disabled)
			return;

		Debug.LogWarning(message, context);
	}


	public static void LogError(string message, Object context = null)
	{
		if (m_disabled)
			return;

		Debug.LogError(RemoveTags(message), context);
	}

	public static void LogErrorR(string message, Object context = null)
	{
		if (m_disabled)
			return;

		Debug.LogError(message, context);
	}

	/// <summary>
	/// Skips each run from '&lt;' through the next '&gt;' and copies the text up to the following
	/// '&lt;'; for example "&lt;b&gt;Hi&lt;/b&gt; x" becomes "Hi x", and an unclosed '&lt;' drops
	/// the rest of the string.
	/// </summary>
	private static string RemoveTags(string text)
	{
		StringBuilder sb = new StringBuilder();
		int indexA = 0;
		int indexB = 0;

		while (indexA < text.Length)
		{
			if (text[indexA] == '<')
			{
				while (indexA < text.Length && text[indexA] != '>')
					++indexA;

				if (indexA < text.Length)
					++indexA;
			}

			indexB = indexA;

			while (indexA < text.Length && text[indexA] != '<')
				++indexA;

			sb.Append(text.Substring(indexB, indexA - indexB));
		}

		return sb.ToString();
	}
}
