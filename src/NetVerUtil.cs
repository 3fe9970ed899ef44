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
    /// 当前线路 (from 0), as the sign-in answered, then the last line change.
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

    /// <summary>
    /// 助战后向出借者 usrId 发送好友请求: ok gets usrId when the server takes it, fail the server's
    /// status; with no answer noAnswer runs, or fail gets UNDEFINED_ERROR when there is none.
    /// </summary>
    public void AddFriendAfterAssist(System.Action<string> ok, System.Action<int> fail, System.Action noAnswer, string usrId)
    {
        RemoteCommunicationMar.Instance.SendGameLogicMsg(ByteTool.CombinData("s", usrId), GL_DAT_TYPE.DT_ADD_FRIEND, dat =>
        {
            uint st = (uint)SIGNIN_CODE.UNDEFINED_ERROR;
            if (dat == null && noAnswer != null)
            {
                noAnswer();
                return;
            }
            if (dat != null)
            {
                ByteTool.PullUInt32FromByteArr(dat, 0, out st);
            }
            if (st == 0)
            {
                ok(usrId);
            }
            else
            {
                fail((int)st);
            }
        });
    }
}
