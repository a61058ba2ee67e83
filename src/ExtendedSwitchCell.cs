/*
 * SwitchCell with a bindable TextColor property that defaults to black and can be set from XAML or
 * bindings.
 */
using Xamarin.Forms;

namespace Core
{
	public class ExtendedSwitchCell : SwitchCell
	{
		public static readonly BindableProperty TextColorProperty =
			BindableProperty.Create<ExtendedSwitchCell, Color>(p => p.TextColor, Color.Black);

		public ExtendedSwitchCell() : base()
		{
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}
	}
}
