/*
 * Contract for handling an automatic login from a login and passcode pair.
 */
namespace Core.Services
{
	public interface ILinkHandler
	{
		void HandleAutoLogin (string login, string passcode);
	}
}
