/// <summary>
/// 游戏逻辑消息类型: the leading int of a GLOGIC request.
/// </summary>
public enum GL_DAT_TYPE
{
    DT_CHANGELINE = 0
}
