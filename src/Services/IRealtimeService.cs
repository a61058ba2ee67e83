using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Core.Services
{
	/// <summary>
	/// Contract for an asynchronous login on a remote device from scanned data with an optional uid
	/// and dealership id, and for alerting the user through a two-string callback.
	/// </summary>
	public interface IRealtimeService
	{
		Task LoginOnRemoteDeviceAsync(string scannedData, string uid = "", string dealershipId = "");
		Task AlertUserAsync(Action<string, string> messageAction);
	}

}
