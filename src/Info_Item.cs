using System;
using UnityEngine;

/// <summary>
/// 底部滚动条中的一条信息: "name: text"; a click runs the given action.
/// </summary>
public class Info_Item : MonoBehaviour
{
    [SerializeField]
    private UILabel m_InfoLabel;

    /// <summary>
    /// 信息所属的频道
    /// </summary>
    public InfoType infoType { get; private set; }

    public void BottomInfoShow(InfoType type, string name, string str, Action onClick)
    {
        infoType = type;
        m_InfoLabel.text = name + ": " + str;
        UIEventListener.Get(gameObject).onClick = go =>
        {
            if (onClick != null)
            {
                onClick();
            }
        };
    }
}
