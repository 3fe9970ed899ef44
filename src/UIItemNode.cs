/*
 * Shows one usable item as a row with its icon, name, count and description. Clicking the use
 * button passes the whole node to UILanSystem's UseItem.
 */
using UnityEngine;

// 单行按钮节点
public class UIItemNode : MonoBehaviour
{
    [SerializeField]
    private GameObject btnUse;
    [SerializeField]
    private UITexture texIcon;
    [SerializeField]
    private UILabel labNum;
    [SerializeField]
    private UILabel labName;
    [SerializeField]
    private UILabel labDesc;

    /// <summary>
    /// Set only by UpdatePanel, so it stays 0 until the first update.
    /// </summary>
    public int id { get; private set; }

    private void Awake()
    {
        UIEventListener.Get(btnUse).onClick = ClickBtnUse;
    }

    private void OnDestroy()
    {
        // Drops the icon texture reference when the row goes away.
        texIcon.mainTexture = null;
    }

    // 更新界面
    public void UpdatePanel(int id, Texture icon, string name, int num, string desc)
    {
        this.id = id;
        texIcon.mainTexture = icon;
        labName.text = name;
        labNum.text = num.ToString();
        labDesc.text = desc;
    }

    // 点击使用道具
    private void ClickBtnUse(GameObject go)
    {
        UISingleton<UILanSystem>.Instance.UseItem(this);
    }
}
