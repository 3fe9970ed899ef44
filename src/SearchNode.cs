/// <summary>
/// 局域网搜索到的房间
/// </summary>
public class SearchNode
{
    /// <summary>
    /// Network address and port of the room found on the local network.
    /// </summary>
    public string IP;
    public int port;
    public string roomName;
    public string roomDescribe;
    public bool bUsePW;
    public int maxNum;
    public int currNum;
    public string extraMsg;
}
