/*
 * One clickable store slot that sets its icon sprite, shows or hides a selection highlight, and
 * reports clicks to the UIStoreMenu singleton.
 */
using UnityEngine;
using DG.Tweening;

public class UIStoreItem : MonoBehaviour
{
    [SerializeField]
    UISprite spIcon;

    [SerializeField]
    UISprite spSelected;

    
    public void SetIcon(string spName)
    {
        spIcon.spriteName = spName;
    }

    public void SetSelected(bool state)
    {
        spSelected.alpha = state ? 1 : 0;
    }

    void OnClick()
    {
        UISingleton<UIStoreMenu>.Instance.ClickItem(this);
    }

}
