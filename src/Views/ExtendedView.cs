using Xamarin.Forms;

namespace Core.Views
{
	/// <summary>
	/// Base for views that platform drawing code extends; ExtendedStackLayout's properties name it
	/// as their owner.
	/// </summary>
	public class ExtendedView : ContentView
	{
	}
}
