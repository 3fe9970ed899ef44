using UnityEngine;

/// <summary>
/// 聊天表中的一条信息: the sender's icon, name and text, or a line tip.
/// </summary>
public class Chat_item : MonoBehaviour
{
    [SerializeField]
    private UISprite m_Icon;
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_InfoLabel;
    [SerializeField]
    private UISprite m_Bg;

    /// <summary>
    /// 发送者的id, empty for a line tip
    /// </summary>
    public string usrId { get; private set; }
    /// <summary>
    /// 显示时所在的频道
    /// </summary>
    public InfoType infoType { get; private set; }

    /// <summary>
    /// 进入线路的提示: the line number shown in the line format, without sender.
    /// </summary>
    public void GetChatRoomTips(int roomId)
    {
        usrId = string.Empty;
        infoType = InfoType.Current;
        m_Icon.gameObject.SetActive(false);
        m_NameLabel.text = string.Empty;
        m_InfoLabel.text = string.Format(Localization.Get("k2067"), roomId);
    }

    /// <summary>
    /// 游戏中玩家的聊天信息
    /// </summary>
    public void GetChatInGameInfo(string usrid, string msg, string textureName, string name, InfoType type)
    {
        usrId = usrid;
        infoType = type;
        m_Icon.gameObject.SetActive(true);
        m_Icon.spriteName = textureName;
        m_NameLabel.text = name;
        m_InfoLabel.text = msg;
    }

    /// <summary>
    /// 背景的高度, used to lay out the table
    /// </summary>
    public int GetItemBgHeight()
    {
        return m_Bg.height;
    }
}
