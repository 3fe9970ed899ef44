using UnityEngine;

/// <summary>
/// One skill row of the new-skill panel: the skill's name and its uses left of the full count.
/// item_Panel is the row itself, a clickable sprite; selectSprite marks the chosen row.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class ItemSkillInDB : MonoBehaviour
{
    public SkillData GetSkill;

    public GameObject item_Panel { get { return gameObject; } }

    public UISprite selectSprite;

    public UILabel lab_name;

    public UILabel lab_pp;

    public void SetSkill()
    {
        SkillDataInDB db = GetSkill.GetDatabase();
        lab_name.text = db != null ? db.GetName() : GetSkill.hashId.ToString();
        lab_pp.text = GetSkill.times + "/" + GetSkill.MaxTimes();
    }
}
