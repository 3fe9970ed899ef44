// Stand-in for the engine's old networking types as src/ calls them (the LAN room). Not the engine's code.
namespace UnityEngine
{
    /// <summary>One peer of the old Network class: its address and port.</summary>
    public struct NetworkPlayer
    {
        public NetworkPlayer(string ipAddress, int port) { this.ipAddress = ipAddress; this.port = port; }
        public string ipAddress { get; private set; }
        public int port { get; private set; }
        public override string ToString() { return ipAddress + ":" + port; }
    }
}
