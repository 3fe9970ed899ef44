/// <summary>
/// 游戏逻辑消息类型: the leading int of a GLOGIC request.
/// </summary>
public enum GL_DAT_TYPE
{
    DT_CHANGELINE = 0,
    //出借妖怪: the player's offer, the friends' and the system's offers
    DT_PUSH_ASSIST_PKM = 1,
    DT_GET_FRIEND_ASSIST_PKM = 2,
    DT_GET_SYSTEM_ASSIST_PKM = 3,
    //向出借者发送好友请求
    DT_ADD_FRIEND = 4,
    //云存档: the account's one save on the server, sent and fetched
    DT_UPLOAD_SAVE = 5,
    DT_DOWNLOAD_SAVE = 6
}
