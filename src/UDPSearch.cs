/*
 * Finds LAN game rooms. SearchOfGame broadcasts a search message to the search port from one UDP
 * socket, made on the first call, and a background thread receives the answers on it. Each answer
 * that splits in the room format becomes a SearchNode queued across threads, and Update drains the
 * queue into rooms on the main thread. Destroying the component closes the socket, which ends the
 * receive thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 局域网房间搜索: asks the LAN on the search port and keeps the rooms that answer (ConnectManager).
/// </summary>
public class UDPSearch : MonoBehaviour
{
    //搜索端口和搜索消息
    public const int SEARCH_PORT = 23466;
    public const string SEARCH_MSG = "SEARCHROOM";
    //房间应答的格式: IP, port, name, describe, password flag, max and current players, host name
    public const string ROOM_FORMAT = "sissiiis";

    private static UDPSearch m_Instance;

    //搜索到的房间
    public List<CacheRoom> rooms = new List<CacheRoom>();

    private readonly ConcurrentQueue<SearchNode> m_Found = new ConcurrentQueue<SearchNode>();
    private UdpClient m_Udp;

    public static UDPSearch Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("UDPSearch").AddComponent<UDPSearch>();
            }
            return m_Instance;
        }
    }

    void OnDestroy()
    {
        if (m_Udp != null)
        {
            m_Udp.Close();
        }
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    void Update()
    {
        SearchNode node;
        while (m_Found.TryDequeue(out node))
        {
            //同一房间 (IP and port) replaces its earlier answer
            int i = rooms.FindIndex(r => r == node);
            // A room heard again keeps its place in rooms, so the list stays in the order rooms
            // first answered.
            if (i >= 0)
            {
                rooms[i] = new CacheRoom(node);
            }
            else
            {
                rooms.Add(new CacheRoom(node));
            }
        }
    }

    /// <summary>
    /// 搜索房间: the answers come in over the next frames.
    /// </summary>
    public void SearchOfGame()
    {
        if (m_Udp == null)
        {
            // Port 0 lets the system pick a free local port, and answers come back to it.
            m_Udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            m_Udp.EnableBroadcast = true;
            // The thread is handed this socket, so it keeps reading the one it was started with.
            UdpClient udp = m_Udp;
            new Thread(() => ReceiveLoop(udp)) { IsBackground = true }.Start();
        }
        byte[] ask = ByteTool.CombinData("s", SEARCH_MSG);
        m_Udp.Send(ask, ask.Length, new IPEndPoint(IPAddress.Broadcast, SEARCH_PORT));
    }

    private void ReceiveLoop(UdpClient udp)
    {
        try
        {
            // The loop ends only through the exception, as when OnDestroy closes the socket during
            // Receive.
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                // The room's IP is read from the answer itself, not from the sender address in
                // from.
                List<object> d = ByteTool.SplitData(ROOM_FORMAT, udp.Receive(ref from));
                // A null split is dropped, and the loop waits for the next datagram.
                if (d != null)
                {
                    m_Found.Enqueue(new SearchNode { IP = (string)d[0], port = (int)d[1], roomName = (string)d[2], roomDescribe = (string)d[3],
                        bUsePW = (int)d[4] == 1, maxNum = (int)d[5], currNum = (int)d[6], extraMsg = (string)d[7] });
                }
            }
        }
        catch (Exception)
        {
            //搜索关闭
        }
    }
}
