/*
 * Converts an int or bool to a visibility flag, treating anything else as visible.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Core.Views
{
	public class VisibilityConverter : IValueConverter
	{
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				bool visible = true;
				// A null value makes GetType throw, so the catch returns true. For example, 0
				// gives false, 3 gives true and "x" gives true.
				if (value.GetType() == typeof(int))
				{
					visible = (int)value != 0;
				}
				else if (value.GetType() == typeof(bool))
				{
					visible = (bool)value;
				}
				return visible;
			}
			catch
			{
				return true;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return 1.0d;
		}
	}
}
