using UnityEngine;

/// <summary>
/// 他人妖怪的一个技能: its name and uses left of the most, or blanks for an empty slot.
/// </summary>
public class OtherPlayerPkmSkillItem : MonoBehaviour
{
    [SerializeField]
    private UILabel lab_name;
    [SerializeField]
    private UILabel lab_times;

    public void UpdatePanel(SkillData sd)
    {
        if (sd == null)
        {
            lab_name.text = "-";
            lab_times.text = "-";
            return;
        }
        lab_name.text = sd.GetDatabase().GetName();
        lab_times.text = sd.times + "/" + sd.MaxTimes();
    }
}
