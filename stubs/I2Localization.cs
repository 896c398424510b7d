// Stand-in for the I2 Localization plugin: terms come from the language source Resources/I2Languages
// (CSV: the term, then a column a language); the first language is the current one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static Dictionary<string, string> terms;

		/// <summary>The term's text in the current language; null for an unknown term.</summary>
		public static string GetTermTranslation(string Term)
		{
			if (terms == null)
				terms = Resources.Load<TextAsset>("I2Languages").text.Split('\n').Skip(1).Select(line => line.Trim().Split(','))
					.Where(cells => cells.Length > 1).ToDictionary(cells => cells[0], cells => cells[1]);
			return terms.GetValueOrDefault(Term);
		}
	}
}
