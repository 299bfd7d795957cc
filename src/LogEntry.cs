/*
 * One row of the log console. It shows a message with a type icon, sequence number and time, in
 * one of three views. UpdateText shows the compact view if compact is set, otherwise the stack
 * trace if stack is set, otherwise the full text. The compact view is one line cut to 64
 * characters. Set and the Compact and Stack properties let the console move a row's view state to
 * the next row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LogEntry : MonoBehaviour
{
	[SerializeField]
	private Text infoText;
	[SerializeField]
	private Text message;
	[SerializeField]
	private Image typeSprite;
	[SerializeField]
	private Sprite infoSprite;
	[SerializeField]
	private Sprite warningSprite;
	[SerializeField]
	private Sprite errorSprite;
	[SerializeField]
	private Toggle expandToggle;
	[SerializeField]
	private Toggle stackToggle;

	private string text;
	private string stackTrace;
	private bool compact = true;
	private bool stack = false;
	private int number;
	private DateTime time;
	private LogType type;
	private bool lockInput;

	public bool Compact
	{
		get
		{
			return compact;
		}
	}

	public bool Stack
	{
		get
		{
			return stack;
		}
	}

	public void SetText(string text, string stackTrace, DateTime time, LogType type, int number)
	{
		// TrimEnd with an empty array removes trailing white space, such as a final newline.
		text = text.TrimEnd(new char[] { });
		this.type = type;
		this.text = text;
		this.stackTrace = stackTrace;
		this.number = number;
		this.time = time;
		UpdateText();
	}

	public void Set(bool compact, bool stack)
	{
		lockInput = true;

		this.compact = compact;

		// The stack view is kept only when the row is not compact.
		if (!compact && stack)
			this.stack = true;
		else
			this.stack = false;

		// Setting isOn fires the toggles' handlers, which return early under lockInput.
		expandToggle.isOn = !compact;
		stackToggle.isOn = stack;

		lockInput = false;
	}

	public void HandleExpand(bool isOn)
	{
		if (lockInput)
			return;

		lockInput = true;
		// Turning expand on leaves the stack view.
		if (stack && isOn)
		{
			stack = false;
			stackToggle.isOn = false;
		}
		compact = !isOn;
		lockInput = false;
		UpdateText();
	}

	public void HandleStack(bool isOn)
	{
		if (lockInput)
			return;

		lockInput = true;
		// Turning the stack view on leaves compact mode, because UpdateText checks compact first.
		if (compact && isOn)
		{
			compact = false;
			expandToggle.isOn = false;
		}
		stack = isOn;
		lockInput = false;
		UpdateText();
	}

	private void UpdateText()
	{
		// Every type other than Log and Warning, such as Error, Assert and Exception, gets the
		// error icon.
		if (type == LogType.Log)
			typeSprite.sprite = infoSprite;
		else if (type == LogType.Warning)
			typeSprite.sprite = warningSprite;
		else
			typeSprite.sprite = errorSprite;

		// The number is padded to four digits, as #0042 for 42, followed by the time in long time
		// format.
		infoText.text = "#<color=grey>" + number.ToString("D4") + "</color> @<color=grey>" + time.ToLongTimeString() + "</color>";

		if (compact)
			message.text = text.Replace("\n", " ").Substring(0, Mathf.Min(64, text.Length));
		else if (stack)
			message.text = "<color=cyan>" + stackTrace + "</color>";
		else
			message.text = text;
	}
}
