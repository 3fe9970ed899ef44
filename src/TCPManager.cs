using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// TCP管理器. On the socket every message is a 4-byte little-endian length and then the frame.
/// A frame sent is the caller's (CombinData "sbb": id, usrID, data); a frame received is
/// CombinData "sb" (id, data): a reply when the id waits for one, else a push, raised as the
/// EventManager event of that name with datas[0] = data. Callbacks and events run on the main
/// thread, from Update.
/// </summary>
public class TCPManager : MonoBehaviour
{
    //连接超时 (毫秒)
    private const int CONNECT_TIME_OUT = 5000;
    //回复超时 (秒)
    private const double REPLY_TIME_OUT = 15;
    //一条消息的最大长度
    private const int MAX_MSG_LEN = 16 * 1024 * 1024;

    private class Pending
    {
        public Action<byte[]> cb;
        public double deadline;
    }

    private static TCPManager m_Instance;

    private TcpClient m_Client;
    private volatile NetworkStream m_Stream;
    //接收线程收到的消息; null marks a lost connection
    private readonly ConcurrentQueue<byte[]> m_Received = new ConcurrentQueue<byte[]>();
    //等待回复的消息, by id (main thread only)
    private readonly Dictionary<string, Pending> m_Pending = new Dictionary<string, Pending>();
    //下一帧要执行的回调 (main thread only)
    private readonly List<Action> m_Later = new List<Action>();
    private readonly Stopwatch m_Clock = Stopwatch.StartNew();
    private uint m_Nwid;

    public static TCPManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("TCPManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<TCPManager>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// 是否已连接服务器
    /// </summary>
    public bool IsConnected
    {
        get { return m_Client != null && m_Client.Connected; }
    }

    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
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
    /// Connects (closing any earlier connection) and starts reading; false when the server can't
    /// be reached within the connect time-out.
    /// </summary>
    public bool ConnectToServer(string ip, int port)
    {
        Close();
        TcpClient client = new TcpClient();
        try
        {
            if (!client.ConnectAsync(ip, port).Wait(CONNECT_TIME_OUT))
            {
                throw new TimeoutException("connect time-out");
            }
        }
        catch (Exception e)
        {
            client.Close();
            UnityEngine.Debug.LogError("[TCPManager] 连接服务器失败 " + ip + ":" + port + " : " + e.GetBaseException().Message);
            return false;
        }
        client.NoDelay = true;
        m_Client = client;
        m_Stream = client.GetStream();
        NetworkStream stream = m_Stream;
        Thread reader = new Thread(() => ReadLoop(stream));
        reader.IsBackground = true;
        reader.Start();
        return true;
    }

    /// <summary>
    /// 下一个消息编号, appended by callers to a message prefix to make the reply id.
    /// </summary>
    public uint get_next_nwid()
    {
        return ++m_Nwid;
    }

    /// <summary>
    /// Sends frame and calls cb with the data of the reply that carries id, or with null when the
    /// connection fails or no reply comes in time.
    /// </summary>
    public void SendMsg(string id, byte[] frame, Action<byte[]> cb)
    {
        Pending old;
        if (m_Pending.TryGetValue(id, out old))
        {
            m_Pending.Remove(id);
            Later(old.cb, null);
        }
        if (m_Stream == null)
        {
            UnityEngine.Debug.LogWarning("[TCPManager] 未连接服务器, " + id + " 未发送");
            Later(cb, null);
            return;
        }
        m_Pending[id] = new Pending { cb = cb, deadline = m_Clock.Elapsed.TotalSeconds + REPLY_TIME_OUT };
        try
        {
            byte[] msg = new byte[4 + frame.Length];
            ByteTool.PushInt32ToByteArr(msg, 0, frame.Length);
            ByteTool.CopyTo(msg, 4, frame, 0, frame.Length);
            m_Stream.Write(msg, 0, msg.Length);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("[TCPManager] 发送失败 " + id + " : " + e.Message);
            Close();
        }
    }

    void Update()
    {
        byte[] dat;
        while (m_Received.TryDequeue(out dat))
        {
            if (dat == null)
            {
                Close();
                continue;
            }
            List<object> parts = ByteTool.SplitData("sb", dat);
            if (parts == null)
            {
                continue;
            }
            string id = (string)parts[0];
            Pending p;
            // A failing handler is logged, as the engine logs an exception in Update; the other
            // messages still go out.
            try
            {
                if (m_Pending.TryGetValue(id, out p))
                {
                    m_Pending.Remove(id);
                    if (p.cb != null)
                    {
                        p.cb((byte[])parts[1]);
                    }
                }
                else
                {
                    EventManager.DispatchEvent(id, this, new InfoEventArgs(parts[1]));
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[TCPManager] " + id + " : " + e);
            }
        }
        double now = m_Clock.Elapsed.TotalSeconds;
        foreach (KeyValuePair<string, Pending> kv in new List<KeyValuePair<string, Pending>>(m_Pending))
        {
            if (kv.Value.deadline < now)
            {
                UnityEngine.Debug.LogWarning("[TCPManager] 等待回复超时 " + kv.Key);
                m_Pending.Remove(kv.Key);
                Later(kv.Value.cb, null);
            }
        }
        List<Action> later = new List<Action>(m_Later);
        m_Later.Clear();
        foreach (Action a in later)
        {
            a();
        }
    }

    /// <summary>
    /// Closes the connection; every waiting send gets null.
    /// </summary>
    public void Close()
    {
        if (m_Client != null)
        {
            TcpClient client = m_Client;
            m_Client = null;
            m_Stream = null;
            client.Close();
        }
        foreach (Pending p in m_Pending.Values)
        {
            Later(p.cb, null);
        }
        m_Pending.Clear();
    }

    private void Later(Action<byte[]> cb, byte[] dat)
    {
        if (cb != null)
        {
            m_Later.Add(() => cb(dat));
        }
    }

    //接收线程: reads length-prefixed messages until the connection ends
    private void ReadLoop(NetworkStream stream)
    {
        try
        {
            byte[] head = new byte[4];
            while (true)
            {
                stream.ReadExactly(head, 0, 4);
                int len = BitConverter.ToInt32(head, 0);
                if (len < 0 || len > MAX_MSG_LEN)
                {
                    throw new IOException("bad message length " + len);
                }
                byte[] body = new byte[len];
                stream.ReadExactly(body, 0, len);
                m_Received.Enqueue(body);
            }
        }
        catch (Exception e)
        {
            if (stream == m_Stream)
            {
                UnityEngine.Debug.LogWarning("[TCPManager] 连接断开: " + e.Message);
                m_Received.Enqueue(null);
            }
        }
    }
}
