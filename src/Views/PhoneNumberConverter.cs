/*
 * Formats a phone string for one-way display bindings, and ConvertBack always yields null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace Core.Views
{
	public class PhoneNumberConverter : IValueConverter
	{
		public static string PhoneNumber(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return value;
			}
			// Example: "1 (555) 123-4567" becomes "15551234567" and then "5551234567", which gives
			// "(555) 123-4567"; every leading 1 is trimmed.
			value = new Regex(@"\D").Replace(value, string.Empty);
			value = value.TrimStart('1');
			if (value.Length == 7) return System.Convert.ToInt64(value).ToString("000-0000");
			if (value.Length == 8) return System.Convert.ToInt64(value).ToString("(000) 000-00");
			if (value.Length == 9) return System.Convert.ToInt64(value).ToString("(000) 000-000");
			if (value.Length == 10) return System.Convert.ToInt64(value).ToString("(000) 000-0000");
			// Digit counts outside 7 to 11 fall through and come back as bare digits.
			if (value.Length == 11) return System.Convert.ToInt64(value).ToString("+0 (000) 000-0000");
			return value;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null binding value displays as an empty string.
			if (value == null)
				return "";

			return PhoneNumber((string)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
