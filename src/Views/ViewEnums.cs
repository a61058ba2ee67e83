/*
 * Options for text entry and buttons: capitalization, button text orientation, return key type and
 * text template.
 */
namespace Core.Views
{
	public enum AutoCapitalizationType
	{
		None,
		Words,
		Sentences,
		AllCharacters,
	}

	public enum ButtonTextOrientation
	{
		RightBottom,
		None,
	}

	public enum ReturnKeyType
	{
		Next,
		Done,
	}

	public enum TextTemplateEnum
	{
		Phone,
		None,
	}
}
