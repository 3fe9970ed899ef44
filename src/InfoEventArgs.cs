using System;

/// <summary>
/// EventManager 事件参数: the values that go with a named event.
/// </summary>
public class InfoEventArgs : EventArgs
{
    public object[] datas;

    public InfoEventArgs(params object[] datas)
    {
        this.datas = datas;
    }
}
