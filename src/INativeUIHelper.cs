/*
 * Contract with one call, UpdateNativeUIComponents, that updates the native UI components.
 */
namespace Core
{
	public interface INativeUIHelper
	{
		void UpdateNativeUIComponents ();
	}
}
