/*
 * Contract for getting a string identifier unique to the device.
 */
namespace Core.Services
{
	public interface IDeviceId
	{
		string GetUniqueDeviceId ();
	}
}
