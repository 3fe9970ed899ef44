/// <summary>
/// 公共定义
/// </summary>
public class Common
{
    /// <summary>
    /// EventManager 的事件名
    /// </summary>
    public static class EventKey
    {
        //局域网房间创建完成
        public const string FinishInit = "FinishInit";
        //局域网连接完成
        public const string FinishConnect = "FinishConnect";
    }
}
