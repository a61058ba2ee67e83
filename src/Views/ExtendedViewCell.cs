using Xamarin.Forms;

namespace Core.Views
{
	/// <summary>
	/// A cell whose selection and disclosure indicator the platform drawing code reads; both are
	/// on by default.
	/// </summary>
	public class ExtendedViewCell : ViewCell
	{
		public static readonly BindableProperty CanSelectProperty =
			BindableProperty.Create(nameof(CanSelect), typeof(bool), typeof(ExtendedViewCell), true);

		public static readonly BindableProperty ShowDisclosureProperty =
			BindableProperty.Create(nameof(ShowDisclosure), typeof(bool), typeof(ExtendedViewCell), true);

		public bool CanSelect
		{
			get { return (bool)GetValue(CanSelectProperty); }
			set { SetValue(CanSelectProperty, value); }
		}

		public bool ShowDisclosure
		{
			get { return (bool)GetValue(ShowDisclosureProperty); }
			set { SetValue(ShowDisclosureProperty, value); }
		}
	}
}
