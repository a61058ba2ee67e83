/*
 * Contract for starting a phone call to a number, with a bool outcome.
 */
namespace Core
{
	public interface IDialerService
	{
		bool MakeCall (string number);
    }
}
