/*
 * Lets a page state, through a read-only flag, whether its navigation bar should be hidden.
 */
namespace Core
{
	public interface IExtendedPage
	{
		bool HideNavigationBar { get;  }
	}
}
