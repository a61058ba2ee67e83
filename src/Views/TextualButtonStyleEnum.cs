/*
 * Four colour styles for textual buttons, plus None.
 */
using Xamarin.Forms;
using Core.Helpers;

namespace Core.Views
{
	public enum TextualButtonStyleEnum
	{
		Blue,
		White,
		Gray,
		LightGray,
		None,
	}
}
