/// <summary>
/// The skills whose Buff_ToAbnormalState puts a creature into a state; each one's number is the
/// skill's and the buff's id.
/// </summary>
public enum SetAbnormaStateSkill
{
    skill_1004 = 1004,
    skill_1026 = 1026,
    skill_1076 = 1076,
    skill_1090 = 1090,
    skill_1164 = 1164,
    skill_1207 = 1207,
    skill_1281 = 1281,
    skill_1326 = 1326,
    skill_1327 = 1327,
    skill_1342 = 1342
}
