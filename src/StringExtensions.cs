/*
 * String helpers that treat null and blank input as empty: a presence check, a true/yes boolean
 * parse and digit extraction.
 */
using System;
using System.Linq;
namespace Core
{
	public static class StringExtensions
	{
		public static bool HasValue(this string value)
		{
			return !string.IsNullOrEmpty(value);
		}


		public static bool AsBool(this string str)
		{
			if (string.IsNullOrWhiteSpace(str))
				return false;
			// The match is exact and case-insensitive: "TRUE" and "Yes" give true, while "1", "y"
			// or " true " give false.
			return ("true".Equals(str, StringComparison.OrdinalIgnoreCase) || "yes".Equals(str, StringComparison.OrdinalIgnoreCase));
		}



		public static string GetNumbers(this string input)
		{
			if (string.IsNullOrWhiteSpace(input))
				return string.Empty;
			// "a1-2b3" gives "123".
			return new string(input.Where(c => char.IsDigit(c)).ToArray());
		}

		public static bool IsNullOrWhiteSpace(this string input)
		{
			return string.IsNullOrWhiteSpace(input);
		}
	}
}
