/*
 * Contract for choosing a Xamarin.Forms DataTemplate from a view and its bound data item.
 */
using Xamarin.Forms;

namespace Core.Helpers
{
	public interface IDataTemplateSelector
	{
		DataTemplate SelectTemplate (object view, object dataItem);
	}
}
