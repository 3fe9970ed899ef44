using System.Collections.Generic;

/// <summary>
/// 网络版公共数据: the online session's line, chat gate, shielded players and the local save model.
/// </summary>
public class NetVerUtil
{
    private static NetVerUtil m_Instance;

    public static NetVerUtil Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new NetVerUtil();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// 屏蔽的玩家, by user id: their chat is dropped.
    /// </summary>
    public Dictionary<string, bool> shieldDic = new Dictionary<string, bool>();

    /// <summary>
    /// 本地存档的模型, made by Panel_NetVerSaveOrLoad when the game is saved.
    /// </summary>
    public Panel_NetVerSaveOrLoad.SaveInfoModel localSaveModel;

    /// <summary>
    /// 当前线路 (from 0), as the sign-in answered.
    /// </summary>
    public uint currLineNum
    {
        get { return RemoteCommunicationMar.Instance == null ? 0 : RemoteCommunicationMar.Instance.GetCurrLineNum(); }
    }

    /// <summary>
    /// 线路总数, as the sign-in answered; 0 before a sign-in.
    /// </summary>
    public uint maxLineNum
    {
        get { return RemoteCommunicationMar.Instance == null ? 0 : RemoteCommunicationMar.Instance.GetMaxLineNum(); }
    }

    /// <summary>
    /// 是否可以向服务器发送消息: connected and signed in (the sign-in gave the line count).
    /// </summary>
    public bool isSendInfoToServer
    {
        get { return TCPManager.Instance.IsConnected && maxLineNum > 0; }
    }
}
