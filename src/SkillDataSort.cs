/*
 * Sorts skills by hashId, lowest first, when passed to a sort.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillDataSort : IComparer<SkillData>
{
    public int Compare(SkillData x, SkillData y)
    {
		return x.hashId.CompareTo(y.hashId);
    }
}
