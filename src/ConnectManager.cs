using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 局域网房间的主机: creates the room on the Network class and answers UDPSearch's searches with the
/// room's information while it is hosted.
/// </summary>
public class ConnectManager : MonoBehaviour
{
    private static ConnectManager m_Instance;

    //房间监听端口
    public int listenPort = 25000;

    private string m_RoomName = string.Empty;
    private string m_RoomDescribe = string.Empty;
    private bool m_bUsePW;
    private UdpClient m_Answer;

    public static ConnectManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("ConnectManager").AddComponent<ConnectManager>();
            }
            return m_Instance;
        }
    }

    void OnDestroy()
    {
        Close();
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    /// <summary>
    /// 设置房间名字和描述, sent to whoever searches.
    /// </summary>
    public void SetGameRoomMsg(string roomName, string describe)
    {
        m_RoomName = roomName;
        m_RoomDescribe = describe;
    }

    /// <summary>
    /// 创建房间: an empty password makes an open room. FinishInit is raised once the room is up.
    /// </summary>
    public void InitializeServer(string password, int maxNum, bool useNat)
    {
        Close();
        Network.incomingPassword = password;
        m_bUsePW = !string.IsNullOrEmpty(password);
        if (Network.InitializeServer(maxNum, listenPort, useNat) != NetworkConnectionError.NoError)
        {
            Debug.LogError("[ConnectManager] 创建房间失败, port " + listenPort);
            return;
        }
        //several rooms of one machine share the search port
        m_Answer = new UdpClient();
        m_Answer.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        m_Answer.Client.Bind(new IPEndPoint(IPAddress.Any, UDPSearch.SEARCH_PORT));
        UdpClient answer = m_Answer;
        new Thread(() => AnswerLoop(answer)) { IsBackground = true }.Start();
        EventManager.DispatchEvent(Common.EventKey.FinishInit, this, new InfoEventArgs(Network.player));
    }

    private void Close()
    {
        if (m_Answer != null)
        {
            m_Answer.Close();
            m_Answer = null;
            Network.Disconnect();
        }
    }

    //应答搜索: the room in UDPSearch.ROOM_FORMAT
    private void AnswerLoop(UdpClient answer)
    {
        string host = DataManager.I.currData == null ? string.Empty : DataManager.I.currData.playerName;
        try
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                List<object> ask = ByteTool.SplitData("s", answer.Receive(ref from));
                if (ask == null || (string)ask[0] != UDPSearch.SEARCH_MSG)
                {
                    continue;
                }
                byte[] room = ByteTool.CombinData(UDPSearch.ROOM_FORMAT, Network.player.ipAddress, Network.player.port, m_RoomName, m_RoomDescribe,
                    m_bUsePW ? 1 : 0, Network.maxConnections, Network.connections.Length + 1, host);
                answer.Send(room, room.Length, from);
            }
        }
        catch (Exception)
        {
            //房间关闭
        }
    }
}
