/*
 * Stores one owned item's id, amount, grade, level, experience and per-slot ability values, and
 * looks up its definition, type and icon through ItemManager. RandomNum chooses which of six
 * ability slots an item boosts, and ChangeEquipAbility then raises those slots by an amount that
 * depends on level, so indexList must be set before ChangeEquipAbility runs. Both methods index
 * abilityList up to 5, so it needs six entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemData
{
    public int hashId;

    public int amount;

    public int grade;

    public int lv;

    public int exp;

    public List<int> abilityList;

    public List<int> indexList;

    public PokemonData GetEquipTarget()
    {
        return DataManager.I.currData.TryGetEquipTarget(this);
    }

    public Item Get()
    {
        return MonoSingleton<ItemManager>.Instance.GetItem(this.hashId);
    }

    public ItemType GetItemType()
    {
        return this.Get().database.itemType;
    }

    public string GetItemIconName()
    {
        return this.Get().database.icon;
    }

    /// <summary>
    /// Adds a random 6 to 10 at level 0, 4 at levels 1-5, 5 at levels 6-10, and 6 to the first and
    /// 5 to the second slot at levels 11-12; other levels get no slot bonus here.
    /// </summary>
    public void ChangeEquipAbility()
    {
        if (this.lv == 0)
        {
            this.abilityList[this.indexList[0]] += UnityEngine.Random.Range(6, 11);
            if (this.indexList.Count == 2)
            {
                this.abilityList[this.indexList[1]] += UnityEngine.Random.Range(6, 11);
            }
        }
        else if (this.lv >= 1 && this.lv <= 5)
        {
            this.abilityList[this.indexList[0]] += 4;
            if (this.indexList.Count == 2)
            {
                this.abilityList[this.indexList[1]] += 4;
            }
        }
        else if (this.lv >= 6 && this.lv <= 10)
        {
            this.abilityList[this.indexList[0]] += 5;
            if (this.indexList.Count == 2)
            {
                this.abilityList[this.indexList[1]] += 5;
            }
        }
        else if (this.lv >= 11 && this.lv <= 12)
        {
            this.abilityList[this.indexList[0]] += 6;
            if (this.indexList.Count == 2)
            {
                this.abilityList[this.indexList[1]] += 5;
            }
        }
        // Even levels above zero add 3 to one random slot; with one chosen slot, a 0-4 draw
        // stepped past it reaches any other slot, e.g. chosen 2 and draw 3 give slot 4.
        if (this.lv > 0 && this.lv % 2 == 0)
        {
            int slot = UnityEngine.Random.Range(0, 5);
            if (this.indexList.Count == 1 && slot >= this.indexList[0])
            {
                slot++;
            }
            this.abilityList[slot] += 3;
        }
    }

    /// <summary>
    /// Appends the next attempt number to the save's dazaoTimes; when it equals randomTimes, drawn
    /// once from 1 to 4 while still zero, two distinct slots are picked, sorted and true is
    /// returned, otherwise one slot and false.
    /// </summary>
    public bool RandomNum()
    {
        if (DataManager.I.currData.randomTimes == 0)
        {
            DataManager.I.currData.randomTimes = UnityEngine.Random.Range(1, 5);
        }
        int attempt = DataManager.I.currData.dazaoTimes.Count + 1;
        DataManager.I.currData.dazaoTimes.Add(attempt);
        this.indexList = new List<int>();
        if (attempt == DataManager.I.currData.randomTimes)
        {
            int first = UnityEngine.Random.Range(0, 6);
            this.indexList.Add(first);
            int second = UnityEngine.Random.Range(0, 5);
            if (second >= first)
            {
                second++;
            }
            this.indexList.Add(second);
            if (this.indexList[0] > this.indexList[1])
            {
                int value = this.indexList[0];
                this.indexList[0] = this.indexList[1];
                this.indexList[1] = value;
            }
            return true;
        }
        int slot = UnityEngine.Random.Range(0, 6);
        this.indexList.Add(slot);
        return false;
    }
}
