// Stand-in for the engine's old networking types as src/ calls them (the LAN room). Not the engine's code.
namespace UnityEngine
{
    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -1 }

    /// <summary>The old Network class as the LAN room calls it: a host that listens on this machine.</summary>
    public static class Network
    {
        static System.Net.Sockets.TcpListener listener;
        public static string incomingPassword = "";
        public static int maxConnections { get; private set; }
        public static NetworkPlayer player { get; private set; }
        /// <summary>The players connected to this host (none join in the stand-in).</summary>
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            Disconnect();
            try
            {
                listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, listenPort);
                listener.Start();
            }
            catch (System.Net.Sockets.SocketException) { listener = null; return NetworkConnectionError.CreateSocketOrThreadFailure; }
            maxConnections = connections;
            player = new NetworkPlayer("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect()
        {
            if (listener != null) listener.Stop();
            listener = null;
        }
    }

    /// <summary>One peer of the old Network class: its address and port.</summary>
    public struct NetworkPlayer
    {
        public NetworkPlayer(string ipAddress, int port) { this.ipAddress = ipAddress; this.port = port; }
        public string ipAddress { get; private set; }
        public int port { get; private set; }
        public override string ToString() { return ipAddress + ":" + port; }
    }
}
