using UnityEngine;

/// <summary>
/// A function entry in the NPC dialog menu: shows the function's name and icon and opens it on a
/// click.
/// </summary>
public class UIDialogFunc : MonoBehaviour
{
    [SerializeField]
    private UILabel labName;

    [SerializeField]
    private UISprite spIcon;

    private int funcId;

    public void UpdatePanel(FunctionUISettings settings)
    {
        funcId = settings.hashId;
        labName.text = Localization.Get(settings.nameKey);
        spIcon.spriteName = settings.icon;
        UIEventListener.Get(labName.gameObject).onClick = go =>
        {
            MonoSingleton<UIDialogMenu>.Instance.ClickFunctionItem(funcId);
        };
    }
}
