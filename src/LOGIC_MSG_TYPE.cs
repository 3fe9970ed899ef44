/// <summary>
/// 逻辑推送消息类型: the leading int of an RT_LOGIC_MSG push.
/// </summary>
public enum LOGIC_MSG_TYPE
{
    SM_FRIEND_MODULE = 0,
    SM_CHAT_MODULE = 1,
    SM_OFF_LINE_COMBIN_DATA = 2
}
