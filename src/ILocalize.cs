/*
 * Contract for reading the current CultureInfo and for setting the locale.
 */
using System.Globalization;

namespace Core
{
	public interface ILocalize
	{
		CultureInfo GetCurrentCultureInfo ();
		void SetLocale ();
	}
}
