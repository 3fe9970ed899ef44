/*
 * Holds one layer's rewards as parallel lists: awardIds[j] pairs with entry j of amounts0,
 * amounts1 or amounts2. Odds gives the percent chances of the first two sets, and the third takes
 * the rest. GetAwardInfo rolls one set and returns its positive entries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TSAwardData
{
    public int layer;
    public List<int> awardIds;
    public List<int> amounts0;
    public List<int> amounts1;
    public List<int> amounts2;
    public List<int> odds;

    public TSAwardData()
    {
        awardIds = new List<int>();
        amounts0 = new List<int>();
        amounts1 = new List<int>();
        amounts2 = new List<int>();
        odds = new List<int>();
    }

    // 最后一个过滤后是空的话，返回false。
    public bool GetAwardInfo(out List<int> ids, out List<int> amounts)
    {
        ids = new List<int>();
        amounts = new List<int>();

        // Odds are percentages: 30 and 50 give limits 0.3 and 0.8, so a roll of 0.65 picks
        // amounts1 and a roll of 0.9 picks amounts2.
        float limit0 = odds[0] * 0.01f;
        float limit1 = odds[1] * 0.01f + limit0;
        float roll = Random.value;
        List<int> targetAmounts = null;
        if (roll < limit0)
        {
            // 两只精灵。
            targetAmounts = amounts0;
        }
        else if (roll < limit1)
        {
            // 两只道具。
            targetAmounts = amounts1;
        }
        else
        {
            // 一只精灵和一只道具。
            targetAmounts = amounts2;
        }

        for (int j = 0, j2 = targetAmounts.Count; j < j2; j++)
        {
            int amount = targetAmounts[j];

            // A zero or negative amount means no reward at that position, so neither output list
            // gets an entry.
            if (amount <= 0)
            {
                continue;
            }

            ids.Add(awardIds[j]);
            amounts.Add(amount);
        }

        if (ids.Count == 0)
        {
            return false;
        }

        return true;
    }
}
