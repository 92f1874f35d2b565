// Stand-in for I2 Localization (I2.Loc.LocalizationManager): terms per language from the game's Resources/Localization.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private const string DefaultLanguage = "English";

		// The chosen language, kept in PlayerPrefs as I2 does; null until read from there.
		private static string s_language;
		// language -> term -> text, read from the terms file on first use.
		private static Dictionary<string, Dictionary<string, string>> s_terms;

		static LocalizationManager()
		{
			EngineHost.onReset += () => s_language = null;
		}

		/// <summary>
		/// Starts in the language saved under "I2 Language", else English. A language that the terms
		/// file has no column for is ignored, as I2 does.
		/// </summary>
		public static string CurrentLanguage
		{
			get
			{
				if (s_language == null)
				{
					string saved = PlayerPrefs.GetString("I2 Language", DefaultLanguage);
					s_language = Terms.ContainsKey(saved) ? saved : DefaultLanguage;
				}
				return s_language;
			}
			set
			{
				if (value != null && Terms.ContainsKey(value))
				{
					s_language = value;
					PlayerPrefs.SetString("I2 Language", value);
				}
			}
		}

		/// <summary>The term in the current language, or null when the term is missing.</summary>
		public static string GetTermTranslation(string Term)
		{
			Dictionary<string, string> terms;
			string text;
			if (Terms.TryGetValue(CurrentLanguage, out terms) && terms.TryGetValue(Term, out text))
			{
				return text;
			}
			return null;
		}

		/// <summary>Fonts are art, so the asset is the blank placeholder named after it.</summary>
		public static UnityEngine.Object FindAsset(string value)
		{
			return Resources.Load<Font>(value);
		}

		private static Dictionary<string, Dictionary<string, string>> Terms
		{
			get
			{
				if (s_terms == null)
				{
					s_terms = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv"));
				}
				return s_terms;
			}
		}

		// First row: Key, then one column per language.
		private static Dictionary<string, Dictionary<string, string>> Load(string path)
		{
			Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>();
			string[] lines = File.ReadAllLines(path, Encoding.UTF8);
			List<string> header = SplitRow(lines[0]);
			for (int c = 1; c < header.Count; c++)
			{
				result[header[c]] = new Dictionary<string, string>();
			}
			for (int r = 1; r < lines.Length; r++)
			{
				if (lines[r].Trim().Length == 0)
				{
					continue;
				}
				List<string> row = SplitRow(lines[r]);
				for (int c = 1; c < header.Count && c < row.Count; c++)
				{
					result[header[c]][row[0]] = row[c];
				}
			}
			return result;
		}

		// Comma-separated cells; a cell in double quotes may hold commas, and "" is a quote.
		private static List<string> SplitRow(string line)
		{
			List<string> cells = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char ch = line[i];
				if (quoted)
				{
					if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
					{
						cell.Append('"');
						i++;
					}
					else if (ch == '"')
					{
						quoted = false;
					}
					else
					{
						cell.Append(ch);
					}
				}
				else if (ch == '"')
				{
					quoted = true;
				}
				else if (ch == ',')
				{
					cells.Add(cell.ToString());
					cell.Clear();
				}
				else
				{
					cell.Append(ch);
				}
			}
			cells.Add(cell.ToString());
			return cells;
		}
	}
}
