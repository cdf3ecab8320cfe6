// Stand-in for I2 Localization (I2.Loc): terms are read from the game's terms file,
// Resources/Localization.csv beside the program: a Key column, then one column per language code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static string[] s_Codes;
		static Dictionary<string, string[]> s_Terms;

		public static string CurrentLanguageCode { get; set; } = "en-US";

		/// <summary>Null for an unknown term or language, as I2 gives.</summary>
		public static string GetTermTranslation(string Term)
		{
			if (s_Terms == null)
			{
				string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv"));
				s_Codes = lines[0].Split(',');
				s_Terms = lines.Skip(1).Where(l => l.Length > 0).Select(l => l.Split(',')).ToDictionary(f => f[0]);
			}
			int column = Array.IndexOf(s_Codes, CurrentLanguageCode);
			return column > 0 && s_Terms.TryGetValue(Term, out string[] row) && column < row.Length ? row[column] : null;
		}
	}
}
