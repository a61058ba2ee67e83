/*
 * Adds a bindable boolean flag to the Forms search bar, defaulting to false and kept in the
 * property system rather than a field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Core.Views
{
	public class ExtendedSearchBar : SearchBar
	{
		public ExtendedSearchBar ()
		{
		}

		public static readonly BindableProperty IsNumericProperty = BindableProperty.Create<ExtendedSearchBar, bool> (p => p.IsNumeric, false, defaultBindingMode: BindingMode.OneWay);

		public bool IsNumeric 
		{
			// Reads through the property store, so bound values show here.
			get { return (bool)this.GetValue (IsNumericProperty); }
			set { SetValue (IsNumericProperty, value); }
		}
	}
}
