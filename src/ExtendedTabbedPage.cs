/*
 * TabbedPage with a bindable SelectedBackgroundColor, transparent by default, that bindings and
 * styles can set like any other bindable property.
 */
using Xamarin.Forms;

namespace Core
{
	public class ExtendedTabbedPage : TabbedPage
	{
		public static readonly BindableProperty SelectedBackgroundColorProperty =
			BindableProperty.Create<ExtendedTabbedPage, Color>(p => p.SelectedBackgroundColor, Color.Transparent);

		public Color SelectedBackgroundColor
		{
			get { return (Color)GetValue(SelectedBackgroundColorProperty); }
			set { SetValue(SelectedBackgroundColorProperty, value); }
		}

		public ExtendedTabbedPage()
		{
		}
	}
}
