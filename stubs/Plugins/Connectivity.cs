// Replacement for Plugin.Connectivity: reports the machine's own network state.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();

        // Any interface that is up counts, loopback too: the portal stand-in is reached over it.
        public bool IsConnected =>
            NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up ||
                                                                i.NetworkInterfaceType == NetworkInterfaceType.Loopback);
    }
}
