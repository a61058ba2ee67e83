/*
 * Contract for showing a loading indicator with a message, which defaults to "Loading...", and for
 * hiding it.
 */
using Core.Helpers;
namespace Core
{
	public interface ILoadingService
	{
		void Show (string message = "Loading...");

		void Hide ();
	}
}
