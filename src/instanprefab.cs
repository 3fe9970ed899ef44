/// <summary>
/// 实例化出来的界面的根, shown with the friend panel (Panel_Chat.FriendPanelOpen).
/// </summary>
public class instanprefab : MonoSingleton<instanprefab>
{
    public void ShowUI(bool show)
    {
        gameObject.SetActive(show);
    }
}
