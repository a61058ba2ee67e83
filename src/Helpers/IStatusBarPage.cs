/*
 * Lets a page say whether its status bar should use the Light or the Dark style.
 */
namespace Core.Helpers
{
	public interface IStatusBarPage
	{
		StatusBarStyle StatusBarStyle { get; }
	}

	public enum StatusBarStyle
	{
		Light,
		Dark,
	}
}
