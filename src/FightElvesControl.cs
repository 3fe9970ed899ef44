/*
 * Shows one battle creature's name, level and health, and plays its strike motion. Awake gives
 * every label or slider left unset in the Inspector a new child object that carries a fresh
 * component. Bind then attaches a BattlePkm and calls Refresh. Nothing here updates the view on
 * its own, so Refresh must be called again whenever health changes.
 */
using UnityEngine;

/// <summary>
/// A creature's view on the battle screen: name, level, and health bar.
/// </summary>
public class FightElvesControl : MonoBehaviour
{
    public UILabel labName;
    public UILabel labLv;
    public UILabel labHp;
    public UISlider hpBar;

    public BattlePkm pkm { get; private set; }

    void Awake()
    {
        // Filling each unset widget here means Refresh never reads a null label or slider.
        if (labName == null) labName = Child<UILabel>("labName");
        if (labLv == null) labLv = Child<UILabel>("labLv");
        if (labHp == null) labHp = Child<UILabel>("labHp");
        if (hpBar == null) hpBar = Child<UISlider>("hpBar");
    }

    private T Child<T>(string name) where T : Component
    {
        GameObject go = NGUITools.AddChild(gameObject);
        go.name = name;
        return go.AddComponent<T>();
    }

    public void Bind(BattlePkm bp)
    {
        pkm = bp;
        // A left-team creature at bag index 2 is named L_2, so each view carries its side and
        // slot.
        gameObject.name = (bp.teamLeft ? "L_" : "R_") + bp.inBagIndex;
        // Activating here makes a reused view that was hidden earlier show again.
        gameObject.SetActive(true);
        Refresh();
    }

    public void Refresh()
    {
        // Before Bind there is nothing to show, so the method returns without touching the
        // widgets.
        if (pkm == null)
            return;
        labName.text = pkm.pkmName;
        labLv.text = pkm.lv.ToString();
        // Both numbers round up, so 12.3 health of 40 shows as 13/40, and 0.2 left shows as 1
        // rather than 0.
        labHp.text = Mathf.CeilToInt(pkm.health) + "/" + Mathf.CeilToInt(pkm.maxHealth);
        // A zero maxHealth would divide to NaN or infinity, so the bar reads empty instead.
        hpBar.value = pkm.maxHealth > 0 ? pkm.health / pkm.maxHealth : 0f;
    }

    /// <summary>
    /// The strike motion: a quick move toward the target and back.
    /// </summary>
    public void PlayAtkAnim(FightElvesControl target)
    {
        Vector3 home = transform.localPosition;
        // The strike reaches 30% of the way to the target; a null target gives a tween that stays
        // in place.
        Vector3 toward = target == null ? home : Vector3.Lerp(home, target.transform.localPosition, 0.3f);
        TweenPosition tp = TweenPosition.Begin(gameObject, 0.13f, toward);
        // The return tween starts only when the forward one finishes, each taking 0.13 s. Home is
        // taken before either starts, so the creature comes back to where it stood before the
        // attack.
        tp.SetOnFinished(() => TweenPosition.Begin(gameObject, 0.13f, home));
    }
}
