/*
 * Writes a marker line to the log, then shows each entry of Logger.Logs as a small word-wrapped
 * label, in the order that Logs enumerates them.
 */
using Core.Logging;
using Xamarin.Forms;

namespace Core
{
	public partial class LoggingPage : ContentPage
	{
		public LoggingPage()
		{
			InitializeComponent();
			Logger.Write("-----------123----------");
			foreach (string item in Logger.Logs)
			{
				var newlbl = new Label()
				{
					Text = item,
					FontSize = 8,
					LineBreakMode = LineBreakMode.WordWrap
				};
				main.Children.Add(newlbl);
			}
		}

	}
}
