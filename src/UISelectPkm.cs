/*
 * Shows one party slot in the select menu: icon, name, level, HP text and bar, status and type
 * icons, and a selection highlight. A null entry shows dashes and hides every icon. Clicks go to
 * the UISelectMenu singleton, which owns the selection.
 */
using UnityEngine;

public class UISelectPkm : MonoBehaviour
{
    [SerializeField]
    UISprite spIcon;
    [SerializeField]
    UILabel labName;
    [SerializeField]
    UILabel labLv;
    [SerializeField]
    UILabel labHp;
    [SerializeField]
    UISprite spAbnormal;
    [SerializeField]
    UISprite spAttribute;
    [SerializeField]
    UISprite spHpBar;

    [SerializeField]
    UISprite spSelected;

    /// <summary>
    /// Replaced in Awake with the bar's editor colour, so UpdatePanel can switch back to it after
    /// showing red.
    /// </summary>
    Color barColor = Color.red;

    public void UpdatePanel(PokemonData data)
    {
        if (data == null)
        {
            spIcon.spriteName = string.Empty;
            labName.text = "-";
            labLv.text = "-";
            labHp.text = "-/-";
            spAbnormal.alpha = 0;
            spAttribute.alpha = 0;
            spHpBar.fillAmount = 0;
            spSelected.alpha = 0;
        }
        else
        {
            PokemonDataInDB database = data.GetDatabase();
            spIcon.spriteName = database.icon;
            labName.text = database.GetName();
            labLv.text = data.lv.ToString();
            int maxHealth = data.GetMaxHealth();
            int health = data.hp;
            labHp.text = string.Format("{0}/{1}", health, maxHealth);
            spAbnormal.alpha = 1;
            // Each listed status gets its own sprite. With no listed status, a member at 0 HP gets
            // a separate sprite and the others hide the icon.
            switch (data.abnormal)
            {
                case AbnormalState.Burn: spAbnormal.spriteName = "1 shaoshang"; break;
                case AbnormalState.Frozen: spAbnormal.spriteName = "1 bingdong"; break;
                case AbnormalState.Palsy: spAbnormal.spriteName = "1 mabi"; break;
                case AbnormalState.Poisoning: spAbnormal.spriteName = "1 zhongdu"; break;
                case AbnormalState.Sleep: spAbnormal.spriteName = "1 shuimian"; break;
                default:
                    if (health == 0)
                    {
                        spAbnormal.spriteName = "1 binsi";
                    }
                    else
                    {
                        spAbnormal.alpha = 0;
                    }
                    break;
            }
            spAttribute.spriteName = BattleAttributeUtil.GetIconName(database.battleAttribute);
            spAttribute.alpha = 1;
            // For example, 30 of 100 HP gives a fill of 0.3, below 0.4, so the bar turns red; 50
            // of 100 gives 0.5 and the saved colour.
            spHpBar.fillAmount = 1.0f * health / maxHealth;
            spHpBar.color = spHpBar.fillAmount < 0.4f ? Color.red : barColor;
            // Every update clears the highlight, matching the menu resetting selected to -1 when
            // it opens.
            spSelected.alpha = 0;
        }
    }

    public void SetSelectState(bool selected)
    {
        spSelected.alpha = selected ? 1 : 0;
    }

    /// <summary>
    /// Only the icon is cleared; the labels and other sprites keep their values.
    /// </summary>
    public void Release()
    {
        spIcon.spriteName = string.Empty;
    }

    void Awake()
    {
        barColor = spHpBar.color;
    }

    void OnClick()
    {
        UISingleton<UISelectMenu>.Instance.ClickPkm(this);
    }

    void OnDestroy()
    {
        Release();
    }
}
