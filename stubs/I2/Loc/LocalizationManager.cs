// Stand-in for the I2 Localization package: LocalizationManager, which holds the terms table and
// the current language. The table is the text asset Resources/I2Languages (src/Resources/
// I2Languages.csv), read through UnityEngine.Resources.Load<TextAsset> on first use. Its format:
//   - CSV: comma separated; a field in double quotes may hold commas and line breaks, and a doubled
//     quote inside it stands for one quote; line ends may be LF or CRLF; blank lines are skipped.
//   - The first line is the header: the first cell names the key column (e.g. "Key"), each other
//     cell names a language, optionally followed by its code in brackets: "English [en]". A
//     language whose header cell starts with '$' is disabled (left out by GetAllLanguages(true)).
//   - Each later line is one term: its key, then its text in each language, in header order.
//     Missing trailing cells count as empty; a repeated key keeps its first line; an empty
//     header cell (e.g. after a trailing comma) is not a language.

using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		/// <summary>
		/// Resources path (no extension) of the terms table.
		/// </summary>
		internal const string TermsResourcePath = "I2Languages";

		static readonly object s_lock = new object();
		static TermsTable s_table;
		static int s_current = -1;
		static readonly List<string> s_pendingErrors = new List<string>();
		static readonly List<string> s_pendingWarnings = new List<string>();

		/// <summary>
		/// Name of the language terms are shown in. At first it is the table's first enabled
		/// language (or its first language), or "" when the table has none. Setting a name not in
		/// the table (compared ignoring case) logs a warning and changes nothing.
		/// </summary>
		public static string CurrentLanguage
		{
			get
			{
				string name;
				lock (s_lock)
				{
					TermsTable table = EnsureLoaded();
					name = s_current >= 0 ? table.Languages[s_current].Name : string.Empty;
				}
				FlushLog();
				return name;
			}
			set
			{
				string kept = null;
				lock (s_lock)
				{
					TermsTable table = EnsureLoaded();
					int index = table.FindLanguage(value);
					if (index >= 0)
						s_current = index;
					else
						kept = s_current >= 0 ? table.Languages[s_current].Name : string.Empty;
				}
				FlushLog();
				if (kept != null)
					Debug.LogWarning("I2 Localization: unknown language '" + value + "'; keeping '" + kept + "'");
			}
		}

		/// <summary>
		/// Names of the table's languages in header order, as a new list. With SkipDisabled the
		/// disabled ones are left out.
		/// </summary>
		public static List<string> GetAllLanguages(bool SkipDisabled = true)
		{
			List<string> names = new List<string>();
			lock (s_lock)
			{
				TermsTable table = EnsureLoaded();
				for (int i = 0; i < table.Languages.Count; i++)
				{
					if (SkipDisabled && !table.Languages[i].Enabled)
						continue;
					names.Add(table.Languages[i].Name);
				}
			}
			FlushLog();
			return names;
		}

		/// <summary>
		/// Code given for the language in the header (e.g. "en"), or "" when the language is not in
		/// the table or has no code.
		/// </summary>
		public static string GetLanguageCode(string Language)
		{
			string code;
			lock (s_lock)
			{
				TermsTable table = EnsureLoaded();
				int index = table.FindLanguage(Language);
				code = index >= 0 ? table.Languages[index].Code : string.Empty;
			}
			FlushLog();
			return code;
		}

		/// <summary>
		/// Text of the term in the current language: null when the term (or the current language) is
		/// missing, the cell as written otherwise (possibly "").
		/// </summary>
		internal static string GetTranslation(string Term)
		{
			if (Term == null)
				return null;
			string text = null;
			lock (s_lock)
			{
				TermsTable table = EnsureLoaded();
				string[] texts;
				if (s_current >= 0 && table.Terms.TryGetValue(Term, out texts))
					text = texts[s_current];
			}
			FlushLog();
			return text;
		}

		/// <summary>
		/// Loads the table on first use (call under s_lock). Messages are queued and logged by
		/// FlushLog outside the lock, after the table is in place, so a log listener that looks a
		/// term up does not load it again.
		/// </summary>
		static TermsTable EnsureLoaded()
		{
			if (s_table != null)
				return s_table;

			TermsTable table;
			TextAsset asset = Resources.Load<TextAsset>(TermsResourcePath);
			if (asset == null)
			{
				s_pendingErrors.Add("I2 Localization: terms table 'Resources/" + TermsResourcePath + "' not found; no term will be translated");
				table = new TermsTable();
			}
			else
			{
				table = TermsTable.Parse(asset.text, s_pendingWarnings);
			}

			s_current = -1;
			for (int i = 0; i < table.Languages.Count && s_current < 0; i++)
				if (table.Languages[i].Enabled)
					s_current = i;
			if (s_current < 0 && table.Languages.Count > 0)
				s_current = 0;

			s_table = table;
			return table;
		}

		static void FlushLog()
		{
			string[] errors;
			string[] warnings;
			lock (s_lock)
			{
				if (s_pendingErrors.Count == 0 && s_pendingWarnings.Count == 0)
					return;
				errors = s_pendingErrors.ToArray();
				warnings = s_pendingWarnings.ToArray();
				s_pendingErrors.Clear();
				s_pendingWarnings.Clear();
			}
			for (int i = 0; i < errors.Length; i++)
				Debug.LogError(errors[i]);
			for (int i = 0; i < warnings.Length; i++)
				Debug.LogWarning(warnings[i]);
		}
	}

	internal sealed class LanguageInfo
	{
		public string Name;
		public string Code;
		public bool Enabled;
		public int Column;
	}

	internal sealed class TermsTable
	{
		public readonly List<LanguageInfo> Languages = new List<LanguageInfo>();
		public readonly Dictionary<string, string[]> Terms = new Dictionary<string, string[]>(StringComparer.Ordinal);

		public int FindLanguage(string name)
		{
			if (name == null)
				return -1;
			for (int i = 0; i < Languages.Count; i++)
				if (Languages[i].Name == name)
					return i;
			for (int i = 0; i < Languages.Count; i++)
				if (string.Equals(Languages[i].Name, name, StringComparison.OrdinalIgnoreCase))
					return i;
			return -1;
		}

		public static TermsTable Parse(string csv, List<string> warnings)
		{
			TermsTable table = new TermsTable();
			List<List<string>> rows = CsvReader.ReadRows(csv ?? string.Empty, warnings);
			if (rows.Count == 0)
			{
				warnings.Add("I2 Localization: terms table is empty");
				return table;
			}

			// Header cells left empty (e.g. after a trailing comma) are not languages.
			List<string> header = rows[0];
			for (int c = 1; c < header.Count; c++)
			{
				LanguageInfo language = ParseLanguage(header[c]);
				if (language.Name.Length == 0)
					continue;
				language.Column = c;
				table.Languages.Add(language);
			}

			for (int r = 1; r < rows.Count; r++)
			{
				List<string> row = rows[r];
				string key = row[0].Trim();
				if (key.Length == 0)
					continue;
				if (table.Terms.ContainsKey(key))
				{
					warnings.Add("I2 Localization: term '" + key + "' appears more than once; the first is kept");
					continue;
				}
				string[] texts = new string[table.Languages.Count];
				for (int l = 0; l < texts.Length; l++)
				{
					int column = table.Languages[l].Column;
					texts[l] = column < row.Count ? row[column] : string.Empty;
				}
				table.Terms.Add(key, texts);
			}
			return table;
		}

		/// <summary>
		/// "English [en]" gives name "English" and code "en"; "$English" is disabled; without
		/// brackets the code is "".
		/// </summary>
		static LanguageInfo ParseLanguage(string cell)
		{
			LanguageInfo info = new LanguageInfo();
			string text = cell.Trim();
			info.Enabled = true;
			if (text.StartsWith("$", StringComparison.Ordinal))
			{
				info.Enabled = false;
				text = text.Substring(1).Trim();
			}
			info.Code = string.Empty;
			int open = text.LastIndexOf('[');
			if (open >= 0 && text.EndsWith("]", StringComparison.Ordinal))
			{
				info.Code = text.Substring(open + 1, text.Length - open - 2).Trim();
				text = text.Substring(0, open).Trim();
			}
			info.Name = text;
			return info;
		}
	}

	internal static class CsvReader
	{
		/// <summary>
		/// Splits CSV text into rows of fields. Quoted fields may hold commas, line breaks and
		/// doubled quotes; blank lines are dropped; a leading byte order mark is ignored.
		/// </summary>
		public static List<List<string>> ReadRows(string text, List<string> warnings)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool inQuotes = false;
			bool fieldWasQuoted = false;
			int i = 0;
			if (text.Length > 0 && text[0] == '\uFEFF')
				i = 1;

			for (; i < text.Length; i++)
			{
				char ch = text[i];
				if (inQuotes)
				{
					if (ch == '"')
					{
						if (i + 1 < text.Length && text[i + 1] == '"')
						{
							field.Append('"');
							i++;
						}
						else
						{
							inQuotes = false;
						}
					}
					else
					{
						field.Append(ch);
					}
				}
				else if (ch == '"')
				{
					// A quote opens a quoted section; text around it (as in a"b"c) is kept as is.
					inQuotes = true;
					fieldWasQuoted = true;
				}
				else if (ch == ',')
				{
					row.Add(field.ToString());
					field.Clear();
					fieldWasQuoted = false;
				}
				else if (ch == '\r' || ch == '\n')
				{
					if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					EndRow(rows, ref row, field, fieldWasQuoted);
					fieldWasQuoted = false;
				}
				else
				{
					field.Append(ch);
				}
			}
			if (inQuotes)
				warnings.Add("I2 Localization: terms table ends inside a quoted field");
			EndRow(rows, ref row, field, fieldWasQuoted);
			return rows;
		}

		static void EndRow(List<List<string>> rows, ref List<string> row, StringBuilder field, bool fieldWasQuoted)
		{
			row.Add(field.ToString());
			field.Clear();
			bool blank = row.Count == 1 && row[0].Length == 0 && !fieldWasQuoted;
			if (!blank)
				rows.Add(row);
			row = new List<string>();
		}
	}
}
