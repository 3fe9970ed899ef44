/*
 * Shows one mission title in the list. Its background sprite marks it as selected, picked up, or
 * unlocked, and a click passes it to UIMissionMenu.
 */
using UnityEngine;

public class UIMissionItem : MonoBehaviour
{
    public int missionId { get; private set; }
    public bool selected { get; private set; }

    [SerializeField]
    private UILabel labTitle;
    [SerializeField]
    private UISprite spBg;

    public const string SELECTED = "mission_selected";
    public const string PICKUPED = "mission_pickuped";
    public const string UNLOCKED = "mission_unlocked";
    /// <summary>
    /// 设置选中状态
    /// </summary>
    /// <param name="state"></param>
    public void SetSelect(bool state)
    {
        selected = state;
        UpdateBgColor();
    }

    private void UpdateBgColor()
    {
        if (selected)
        {
            spBg.spriteName = SELECTED;
        }
        else
        {
            // Without a MissionManager the background sprite is left as it was.
            if (MonoSingleton<MissionManager>.Instance == null)
            {
                return;
            }
            Mission mission = MonoSingleton<MissionManager>.Instance.GetMission(missionId);
            if (mission == null)
            {
                spBg.spriteName = UNLOCKED;
            }
            else
            {
                // Picked up applies to any state at or past PickUped; an unknown mission shows as
                // unlocked.
                spBg.spriteName = mission.state >= Mission.State.PickUped ? PICKUPED : UNLOCKED;
            }
        }
    }
    public void UpdatePanel(Mission mission)
    {
        labTitle.text = mission.GetTitleWithState(new Color(95f / 255f, 164f / 255f, 195f / 255));
        // missionId is set before UpdateBgColor because the background lookup uses it.
        missionId = mission.hashId;
        UpdateBgColor();
    }
    private void OnClick()
    {
        // Called through NGUI's click message.
        UISingleton<UIMissionMenu>.Instance.ClickMissionTitle(this);
    }
}
