/// <summary>
/// 聊天频道. The server's chat channel (SER_MSG_TYPE) plus one: world 0 -> World, line 1 -> Current.
/// </summary>
public enum InfoType
{
    None = 0,
    World = 1,
    Current = 2,
    Sys = 3
}
