using System;
using System.Collections.Generic;

/// <summary>
/// 租借精灵: asks the server for the creatures that friends and the system lend and hands the
/// reply to the open rent panel in the form it parses ("0" for none, else records split by '$'),
/// which then shows its first page; done runs after that.
/// </summary>
public class PokemonRentMgr
{
    private static PokemonRentMgr m_Instance;

    public static PokemonRentMgr Instance
    {
        get { return m_Instance ?? (m_Instance = new PokemonRentMgr()); }
    }

    /// <summary>isWait: the wait ring turns until the server answers.</summary>
    public void GetPushAssistPkmInfoForFriends(bool isWait, Action done)
    {
        GetAssistPkmInfo(GL_DAT_TYPE.DT_GET_FRIEND_ASSIST_PKM, isWait, done);
    }

    public void GetSystemsAssistPkmInfo(Action done)
    {
        GetAssistPkmInfo(GL_DAT_TYPE.DT_GET_SYSTEM_ASSIST_PKM, false, done);
    }

    private void GetAssistPkmInfo(GL_DAT_TYPE type, bool isWait, Action done)
    {
        if (isWait && Panel_NetWait.Instance != null)
        {
            Panel_NetWait.Instance.StartRotate();
        }
        RemoteCommunicationMar.Instance.SendGameLogicMsg(null, type, dat =>
        {
            if (isWait && Panel_NetWait.Instance != null)
            {
                Panel_NetWait.Instance.StopRotate();
            }
            // No answer or an error status: nothing on offer.
            List<object> d = dat == null ? null : ByteTool.SplitData("4s", dat);
            string info = d == null || (uint)d[0] != 0 ? "0" : (string)d[1];
            Panel_PokemonRentOtherPlayer panel = Panel_PokemonRentOtherPlayer.Instance;
            if (panel != null)
            {
                if (type == GL_DAT_TYPE.DT_GET_FRIEND_ASSIST_PKM)
                {
                    panel.GetFriendInfoFromServer(info);
                }
                else
                {
                    panel.GetSystemInfoFromServer(info);
                }
                panel.UpdatePanel(1);
            }
            if (done != null)
            {
                done();
            }
        });
    }
}
