/*
 * Collects Unity log messages in memory, newest first, and shows them on a pool of reusable rows
 * inside a floating window. OnAwake subscribes HandleLog to Application.logMessageReceived and
 * OnDestroy removes it. UpdateConsoleLogs grows or shrinks the row pool to maxEntries and fills
 * row i from stored message i. A running counter numbers every message, including those dropped
 * while the freeze toggle is on, so gaps in the shown numbers mark frozen stretches. lockInput
 * lets code write the max-entry field without its change handler treating that as an edit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Perception;

public class ConsoleLogs : FloatingWindow
{
	[SerializeField]
	private GameObject consoleEntryPrefab;
	[SerializeField]
	private Transform consoleLogHolder;
	[SerializeField]
	private Toggle consoleFreeze;
	[SerializeField]
	private InputField maxEntryField;
	[SerializeField]
	private Scrollbar verticalScroll;

	/// <summary>
	/// Sequence number for the next message; it grows on every received log, whether shown or not.
	/// </summary>
	private int currentLog;
	private bool lockInput;
	/// <summary>
	/// Stored messages with index 0 the newest; row i in logEntries shows entries[i].
	/// </summary>
	private List<ConsoleMessage> entries = new List<ConsoleMessage>();
	/// <summary>
	/// Pool of row components, which UpdateConsoleLogs keeps at maxEntries long.
	/// </summary>
	private List<LogEntry> logEntries = new List<LogEntry>();
	private int maxEntries = 64;

	protected override void OnAwake()
	{
		// Setting the field's text fires its change event, and the lock makes
		// HandleMaxEntryChanged ignore that call.
		lockInput = true;

		maxEntryField.text = maxEntries.ToString();

		lockInput = false;

		//Register for events
		Application.logMessageReceived += HandleLog;
	}

	private void OnDestroy()
	{
		//Unregister
		Application.logMessageReceived -= HandleLog;
	}

	protected override void HandleOpening()
	{
		UpdateConsoleLogs();
	}

	public void ClearLogs()
	{
		entries.Clear();
		UpdateConsoleLogs();
	}

	public void HandleScrollUp()
	{
		// The scrollbar value is clamped to 0–1, so each tap moves a twentieth of the range.
		verticalScroll.value += .05f;
	}

	public void HandleScrollDown()
	{
		verticalScroll.value -= .05f;
	}

	public void HandleMaxEntryChanged(string text)
	{
		if (lockInput)
			return;

		lockInput = true;

		int max = 0;

		// On text that doesn't parse, such as an empty field, the field is rewritten with the last
		// good value and nothing else changes.
		if (!Int32.TryParse(text, out max))
		{
			//Revert
			maxEntryField.text = maxEntries.ToString();
			lockInput = false;
			return;
		}

		maxEntries = max;

		UpdateConsoleLogs();

		lockInput = false;
	}

	private void HandleLog(string message, string stackTrace, LogType type)
	{
		// While frozen, the message is dropped but the counter still advances.
		if (consoleFreeze.isOn)
		{
			currentLog++;
			return;
		}

		ConsoleMessage entry = new ConsoleMessage(message, stackTrace, type, DateTime.Now, currentLog);
		entries.Insert(0, entry);

		// Each row keeps its own expand and stack state, so that state is shifted down one row
		// along with the messages. Row i takes row i-1's state and row 0 resets to compact, which
		// keeps each message's view with it.
		for (int i = logEntries.Count - 1; i > 0; i--)
		{
			logEntries[i].Set(logEntries[i - 1].Compact, logEntries[i - 1].Stack);
		}
		if (logEntries.Count > 0)
			logEntries[0].Set(true, false);

		// Only one message is dropped per call, which keeps the list at maxEntries if it was no
		// longer than that before this insert.
		if (entries.Count > maxEntries)
		{
			entries.RemoveAt(entries.Count - 1);
		}

		// While the window is hidden, the rows go stale; HandleOpening refreshes them when it
		// opens.
		if (Showing)
			UpdateConsoleLogs();

		currentLog++;
	}

	private void UpdateConsoleLogs()
	{
		//Adjust count of log entries if necessary
		// Counted by logEntries, not the holder's children: a destroyed row stays a child until the
		// end of the frame.
		if (maxEntries < logEntries.Count)
		{
			for (int i = logEntries.Count - 1; i >= maxEntries; i--)
			{
				Destroy(logEntries[i].gameObject);
				logEntries.RemoveAt(i);
			}
		}
		else if (maxEntries > logEntries.Count)
		{
			for (int i = logEntries.Count; i < maxEntries; i++)
			{
				GameObject el = Instantiate(consoleEntryPrefab);
				el.transform.SetParent(consoleLogHolder, false);
				el.SetActive(true);
				logEntries.Add(el.GetComponent<LogEntry>());
			}
		}

		// Rows beyond the stored messages are hidden. With 64 rows and 3 messages, rows 0–2 show
		// messages and rows 3–63 are hidden.
		for (int i = 0; i < maxEntries; i++)
		{
			if (i >= logEntries.Count)
				break;

			if (i >= entries.Count)
			{
				logEntries[i].gameObject.SetActive(false);
			}
			else
			{
				logEntries[i].gameObject.SetActive(true);
				logEntries[i].GetComponent<LogEntry>().SetText(entries[i].message, entries[i].stackTrace, entries[i].time, entries[i].type, entries[i].n);
			}
		}

		consoleLogHolder.GetComponent<RectTransform>().hasChanged = true;
	}

	/// <summary>
	/// Snapshot of one log call; n is the sequence number taken from currentLog.
	/// </summary>
	private struct ConsoleMessage
	{
		public readonly string message;
		public readonly string stackTrace;
		public readonly LogType type;
		public readonly DateTime time;
		public readonly int n;

		public ConsoleMessage(string message, string stackTrace, LogType type, DateTime time, int n)
		{
			this.message = message;
			this.stackTrace = stackTrace;
			this.type = type;
			this.time = time;
			this.n = n;
		}
	}
}
