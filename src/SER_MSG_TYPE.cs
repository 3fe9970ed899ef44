/// <summary>
/// 服务器消息类型: the leading int of a SERMSG request and of an RT_SER_MSG push.
/// </summary>
public enum SER_MSG_TYPE
{
    SM_CHAT_WORLD = 0,
    SM_CHAT_LINE = 1,
    SM_MAIL_SYSTEM = 2
}
