/*
 * Draws a one-unit-high gray line that stretches across its parent's width and centres vertically
 * in its slot.
 */
using Xamarin.Forms;

namespace Core.Views
{
	public class Separator : ContentView
	{
		public Separator()
		{
			this.HeightRequest = 1;
			this.VerticalOptions = LayoutOptions.Center;
			this.HorizontalOptions = LayoutOptions.FillAndExpand;
			this.BackgroundColor = Color.FromHex("#DBDBDB");
		}
	}
}
