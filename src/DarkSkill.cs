/// <summary>
/// The dark skills of Buff_skillChageHp; each one's number is the skill's and the buff's id.
/// </summary>
public enum DarkSkill
{
    skill1334 = 1334,
    skill1335 = 1335
}
