/// <summary>
/// Immutable record of a player's ID, port and IP address, set once through the constructor.
/// </summary>
class ConnectNode
{
    public ConnectNode(int id, int port, string ip)
    {
        playerID = id;
        playerPort = port;
        playerIP = ip;
    }

    public int playerID
    {
        get;
        private set;
    }

    public int playerPort
    {
        get;
        private set;
    }

    public string playerIP
    {
        get;
        private set;
    }
}
