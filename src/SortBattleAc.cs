/*
 * Orders a turn's LBattleAction entries. Higher mainAction values come first. For two skills, an
 * action whose skill row sets actionAtFirst comes before one that does not, and otherwise the
 * faster creature comes first. A pair it cannot decide, for example one with a missing actioner,
 * creature or skill row, compares equal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//实现IComparer接口指明比较的类型
public class SortBattleAc : IComparer<LBattleAction>
{  
    //实现IComparer接口并返回相应的结果
    public int Compare(LBattleAction x, LBattleAction y)
    {
        // The enum's numeric value is the priority. Returning 1 when x is lower puts x after y, so
        // the list comes out highest first.
        int worth1 = (int)x.mainAction;
        int worth2 = (int)y.mainAction;

        if (worth1 < worth2)
        {
            return 1;
        }

        if (worth1 == worth2)
        {
            // Only Skill actions get a tie-break; two equal actions of another kind compare as 0.
            if (x.mainAction == LBattleMainActionType.Skill)
            {
                // 在场双方精灵。
                if (x.actioner != null && y.actioner != null)
                {
                    LBattlePkm x_pkm = x.actioner.GetBattlePkmInTeam();
                    LBattlePkm y_pkm = y.actioner.GetBattlePkmInTeam();

                    if (x_pkm != null && y_pkm != null)
                    {
                        SkillDataManager manager = SkillDataManager.Instance;
                        // Skill ids that are not in SkillDataManager's table give null rows, and
                        // the pair then compares as 0.
                        SkillDataInDB x_skill = manager.GetSkillDataInDB(x.skillId);
                        SkillDataInDB y_skill = manager.GetSkillDataInDB(y.skillId);

                        // XML数据库里的技能。
                        if (x_skill != null && y_skill != null)
                        {
                            // If x has actionAtFirst and y does not, the result is -1, so x acts
                            // first whatever the speeds; both flagged falls back to speed.
                            if (x_skill.actionAtFirst)
                            {
                                if (y_skill.actionAtFirst)
                                {
                                    worth1 = x_pkm.speed;
                                    worth2 = y_pkm.speed;

                                    if (worth1 < worth2)
                                    {
                                        return 1;
                                    }
                                    if (worth1 > worth2)
                                    {
                                        return -1;
                                    }
                                }
                                else
                                {
                                    return -1;
                                }
                            }
                            else
                            {
                                if (y_skill.actionAtFirst)
                                {
                                    return 1;
                                }
                                else
                                {
                                    // Neither skill is flagged: speeds 80 against 95 return 1, so
                                    // y acts first, and equal speeds fall through to 0.
                                    worth1 = x_pkm.speed;
                                    worth2 = y_pkm.speed;

                                    if (worth1 < worth2)
                                    {
                                        return 1;
                                    }
                                    if (worth1 > worth2)
                                    {
                                        return -1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // All to zero if nothing special happened.
            return 0;
        }

        return -1;
    }
}
