/*
 * Orders a turn's BattleAction entries from highest to lowest mainAction. Two skill actions are
 * split first by their skill rows' actionAtFirst flag and then by the speed of the acting
 * creatures. Missing actioners, creatures or skill rows leave a pair equal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SortBattleAction : IComparer<BattleAction>
{
    public int Compare(BattleAction x, BattleAction y)
    {
        // A lower numeric value makes x sort after y, and a higher one falls through to the final
        // -1.
        int worth1 = (int)x.mainAction;
        int worth2 = (int)y.mainAction;

        if (worth1 < worth2)
        {
            return 1;
        }

        if (worth1 == worth2)
        {
            // The tie-break applies only when both actions share the Skill kind; other equal kinds
            // return 0.
            if (x.mainAction == MainAction.Skill)
            {
                // 在场双方精灵。
                if (x.actioner != null && y.actioner != null)
                {
                    // Each side's creature comes from GetBattlePokemon, and if either is null the
                    // pair stays equal.
                    BattlePkm x_pkm = x.actioner.GetBattlePokemon();
                    BattlePkm y_pkm = y.actioner.GetBattlePokemon();

                    if (x_pkm != null && y_pkm != null)
                    {
                        SkillDataManager manager = SkillDataManager.Instance;
                        SkillDataInDB x_skill = manager.GetSkillDataInDB(x.skillId);
                        SkillDataInDB y_skill = manager.GetSkillDataInDB(y.skillId);

                        // XML数据库里的技能。
                        if (x_skill != null && y_skill != null)
                        {
                            // A flagged skill beats an unflagged one in either direction (-1 or
                            // 1); when both are flagged, speed decides.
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
                                    // For two unflagged skills the higher speed goes first: 120
                                    // against 60 returns -1, so x acts first; equal speeds give 0.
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
