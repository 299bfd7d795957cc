/*
 * Edits a date and time as seven numeric text fields, and stores it in the inherited stringValue
 * as the DateTime tick count written as decimal text. HasChange builds a DateTime from the fields.
 * It reports a change only when that date is valid and its ticks differ from stringValue, and
 * HandleChanged then rebuilds the date and stores its ticks. SetChanged goes the other way and
 * splits stored ticks back into the fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObjectEditorDateVariable : ObjectEditorVariable
{
	[SerializeField] private InputField year;
	[SerializeField] private InputField month;
	[SerializeField] private InputField day;
	[SerializeField] private InputField hour;
	[SerializeField] private InputField minute;
	[SerializeField] private InputField second;
	[SerializeField] private InputField millisecond;

	protected override void HandleChanged()
	{
		// Unparsable or empty fields become 0; HasChange has already checked that they make a date.
		int y = 0;
		int.TryParse(year.text, out y);
		int mo = 0;
		int.TryParse(month.text, out mo);
		int d = 0;
		int.TryParse(day.text, out d);
		int h = 0;
		int.TryParse(hour.text, out h);
		int mi = 0;
		int.TryParse(minute.text, out mi);
		int s = 0;
		int.TryParse(second.text, out s);
		int ms = 0;
		int.TryParse(millisecond.text, out ms);
		// Ticks count 100-nanosecond intervals from midnight on 1 January of year 1, so the stored
		// text is a single long integer.
		DateTime date = new DateTime(y,mo,d,h,mi,s,ms);
		stringValue = date.Ticks.ToString();
	}

	protected override bool HasChange()
	{
		int y = 0;
		int.TryParse(year.text, out y);
		int mo = 0;
		int.TryParse(month.text, out mo);
		int d = 0;
		int.TryParse(day.text, out d);
		int h = 0;
		int.TryParse(hour.text, out h);
		int mi = 0;
		int.TryParse(minute.text, out mi);
		int s = 0;
		int.TryParse(second.text, out s);
		int ms = 0;
		int.TryParse(millisecond.text, out ms);
		DateTime date;
		try
		{
			date = new DateTime(y,mo,d,h,mi,s,ms);
		}
		catch (ArgumentOutOfRangeException)
		{
			// A half-typed date, such as month or day 0, is no change yet.
			return false;
		}
		return stringValue != date.Ticks.ToString();
	}

	protected override void SetChanged(string value)
	{
		long t = 0;
		// Empty or unparsable text leaves t at 0, which fills the fields with year 1, month 1, day
		// 1 and zero for the hour, minute, second and millisecond.
		long.TryParse(value, out t);

		DateTime date = new DateTime(t);

		year.text = date.Year.ToString();
		month.text = date.Month.ToString();
		day.text = date.Day.ToString();

		hour.text = date.Hour.ToString();

		minute.text = date.Minute.ToString();
		second.text = date.Second.ToString();
		millisecond.text = date.Millisecond.ToString();
	}

	public void SetNow()
	{
		// Only the fields are filled here; stringValue stays as it was until HandleInput compares
		// the fields against it and stores them.
		DateTime date = GameSystem.GetVillageDateTime();

		year.text = date.Year.ToString();
		month.text = date.Month.ToString();
		day.text = date.Day.ToString();

		hour.text = date.Hour.ToString();

		minute.text = date.Minute.ToString();
		second.text = date.Second.ToString();
		millisecond.text = date.Millisecond.ToString();
	}
}
