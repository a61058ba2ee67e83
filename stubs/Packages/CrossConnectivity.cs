// Stand-in for Xam.Plugin.Connectivity (not served here): IsConnected reports whether this machine
// has a network interface up. A test may set Current to try the offline path.
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; set; } = new MachineConnectivity();

        class MachineConnectivity : IConnectivity
        {
            public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
