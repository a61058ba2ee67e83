/*
 * TableView with optional Header and Footer views. Setting either one makes the table its parent,
 * and each size allocation lays it out at the top, at full width and at its requested height.
 */
using Xamarin.Forms;

namespace Core
{
	public class ExtendedTableView : TableView
	{
		public ExtendedTableView()
		{
		}
		
		public static readonly BindableProperty HeaderProperty =
			BindableProperty.Create<ExtendedTableView, View>(p => p.Header, default(View), propertyChanged: HandlePropertyChanged);

		public static readonly BindableProperty FooterProperty =
			BindableProperty.Create<ExtendedTableView, View>(p => p.Footer, default(View), propertyChanged: HandlePropertyChanged);

		public View Header
		{
			get { return (View)GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}

		public View Footer
		{
			get { return (View)GetValue(FooterProperty); }
			set { SetValue(FooterProperty, value); }
		}

		/// <summary>
		/// Shared change handler for both properties. Only the new view is reparented, and a
		/// replaced view keeps this table as its parent.
		/// </summary>
		public static void HandlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (ExtendedTableView)bindable;

			if (newValue != null)
				((View)newValue).Parent = view;
		}


		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			if (Header != null)
			{
				var headerRequest = Header.GetSizeRequest(width, height);
				// At width 320, a header that requests 44 gets the rectangle (0, 0, 320, 44). The
				// footer below uses the same origin.
				Header.Layout(new Rectangle(0, 0, width, headerRequest.Request.Height));
			}

			if (Footer != null)
			{
				var footerRequest = Footer.GetSizeRequest(width, height);
				Footer.Layout(new Rectangle(0, 0, width, footerRequest.Request.Height));
			}
		}
	}
}
