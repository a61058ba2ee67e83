/*
 * Navigation page that tells view models when pages come and go. A removed page's ViewModel gets
 * HandleClose, and the page left on top gets Refresh. The back button is offered first to the
 * current page's CoreViewModel.
 */
using Xamarin.Forms;
using Xam.Forms.Labs.Mvvm;
using System.Linq;

namespace Core
{
	public class ExtendedNavigationPage : NavigationPage
	{
		public bool IgnoreBackButton { get; set; }
		public ExtendedNavigationPage(Page root) : base(root)
		{
		}
		public ExtendedNavigationPage() : base()
		{
		}

		protected override void OnChildRemoved(Element child, int oldLogicalIndex)
		{
			base.OnChildRemoved(child, oldLogicalIndex);
			if (child is Page)
			{
				var page = (Page)child;
				if (page.BindingContext != null && page.BindingContext is ViewModel)
					((ViewModel)page.BindingContext).HandleClose();
			}
			// After a removal the new top page refreshes, and CoreViewModel.Refresh by default
			// logs a page view.
			if (Navigation.NavigationStack.Count > 0)
			{
				var page = Navigation.NavigationStack.Last();
				if (page.BindingContext != null && page.BindingContext is CoreViewModel)
				{
					((CoreViewModel)page.BindingContext).Refresh();
				}
			}
		}

		protected override bool OnBackButtonPressed()
		{

			// A view model that returns true from HandleBackPressed consumes the press. Otherwise,
			// or when the binding context is not a CoreViewModel, default back navigation runs.
			if (CurrentPage != null && CurrentPage.BindingContext != null && (CurrentPage.BindingContext as CoreViewModel)?.HandleBackPressed(CurrentPage) == true)
				return true;
			return base.OnBackButtonPressed();
		}
	}
}
