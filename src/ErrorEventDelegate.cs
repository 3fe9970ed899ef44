/// <summary>
/// 错误提示框按钮点击后的回调
/// </summary>
public delegate void ErrorEventDelegate();
