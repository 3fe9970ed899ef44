using UnityEngine;

/// <summary>
/// 格斗场兑换的一行: the award's icon and amount and its price; the button spends the price (item
/// 3166, or 3167 for the awards 4153 and 4113) and gives the award.
/// </summary>
public class FC_Exchange_Element : MonoBehaviour
{
    [SerializeField]
    private UITexture icon;
    [SerializeField]
    private UILabel lab_Num;
    [SerializeField]
    private UILabel lab_Need;
    [SerializeField]
    private GameObject btn_Exchange;

    private int m_AwardId;
    private int m_AwardNum;
    private int group = 10086;

    /// <summary>
    /// 价格
    /// </summary>
    public int NeedAmount { get; private set; }

    void Awake()
    {
        UIEventListener.Get(btn_Exchange).onClick = go => Exchange();
    }

    public void SetTexture(string name)
    {
        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(name, group, tex =>
        {
            icon.mainTexture = tex;
        });
    }

    public void SetInfomation(int awardId, int num, int need)
    {
        m_AwardId = awardId;
        m_AwardNum = num;
        NeedAmount = need;
        lab_Num.text = "x" + num;
        lab_Need.text = need.ToString();
    }

    /// <summary>
    /// 价格颜色: white when the medals held pay it, red when they don't.
    /// </summary>
    public void SetColor(bool enough)
    {
        lab_Need.color = enough ? Color.white : Color.red;
    }

    private void Exchange()
    {
        int priceItem = m_AwardId == 4153 || m_AwardId == 4113 ? 3167 : 3166;
        //价格不够时不兑换 (the price shows red)
        if (!DataManager.I.currData.UpdateItemAmount(priceItem, -NeedAmount))
        {
            return;
        }
        MonoSingleton<MissionManager>.Instance.GetAward(m_AwardId).TryGet(m_AwardNum);
        Panel_FC_Exchange.Instance.ChangeShowAmount();
    }
}
