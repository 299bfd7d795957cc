// Stand-in for the I2 Localization package: the terms table and the current language. The table
// is the text asset Resources/I2Languages, a CSV file read on first use: its header names the key
// column, then each language, with its code in brackets ("English [en]"); each later line is a
// term's key, then its text in each language.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static List<string> s_languages;
		static List<string> s_codes;
		static Dictionary<string, List<string>> s_terms;
		static int s_current;

		static void Load()
		{
			if (s_terms != null)
			{
				return;
			}
			s_languages = new List<string>();
			s_codes = new List<string>();
			s_terms = new Dictionary<string, List<string>>();
			TextAsset table = Resources.Load<TextAsset>("I2Languages");
			if (table == null)
			{
				Debug.LogError("I2 Localization: the terms table Resources/I2Languages is missing");
				return;
			}
			List<List<string>> rows = ReadCsv(table.text);
			for (int i = 1; rows.Count > 0 && i < rows[0].Count; i++)
			{
				string language = rows[0][i].Trim();
				int open = language.IndexOf('[');
				s_languages.Add(open < 0 ? language : language.Substring(0, open).Trim());
				s_codes.Add(open < 0 ? string.Empty : language.Substring(open + 1).TrimEnd(']', ' '));
			}
			for (int r = 1; r < rows.Count; r++)
			{
				s_terms[rows[r][0]] = rows[r].GetRange(1, rows[r].Count - 1);
			}
		}

		/// <summary>
		/// Fields split at commas; a quoted field may hold commas, line breaks and doubled quotes.
		/// Blank lines are skipped.
		/// </summary>
		static List<List<string>> ReadCsv(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i <= text.Length; i++)
			{
				char c = i < text.Length ? text[i] : '\n';
				if (quoted)
				{
					if (c != '"')
					{
						field.Append(c);
					}
					else if (i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append(c);
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',' || c == '\n')
				{
					row.Add(field.ToString().TrimEnd('\r').TrimStart('\uFEFF'));
					field.Clear();
					if (c == '\n')
					{
						if (row.Count > 1 || row[0].Length > 0)
						{
							rows.Add(row);
						}
						row = new List<string>();
					}
				}
				else
				{
					field.Append(c);
				}
			}
			return rows;
		}

		public static string CurrentLanguage
		{
			get
			{
				Load();
				return s_current < s_languages.Count ? s_languages[s_current] : string.Empty;
			}
			set
			{
				Load();
				int index = s_languages.IndexOf(value);
				if (index >= 0)
				{
					s_current = index;
				}
			}
		}

		public static List<string> GetAllLanguages(bool SkipDisabled = true)
		{
			Load();
			return new List<string>(s_languages);
		}

		public static string GetLanguageCode(string Language)
		{
			Load();
			int index = s_languages.IndexOf(Language);
			return index >= 0 ? s_codes[index] : string.Empty;
		}

		/// <summary>
		/// The term's text in the current language; null when the table does not hold the term.
		/// </summary>
		internal static string GetTranslation(string Term)
		{
			Load();
			List<string> texts;
			if (Term == null || !s_terms.TryGetValue(Term, out texts))
			{
				return null;
			}
			return s_current < texts.Count ? texts[s_current] : string.Empty;
		}
	}
}
