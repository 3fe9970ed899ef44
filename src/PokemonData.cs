using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A creature the player owns (or one built for a battle): its kind, level, experience, health,
/// skills, effort values (struggling), individual values, nature (temper) and equipment.
/// </summary>
[Serializable]
public class PokemonData
{
    public const int MaxLevel = 100;
    public const int MaxSkills = 4;
    /// <summary>Natures: temper / 5 is the raised stat and temper % 5 the lowered one, counted
    /// from Attack; the same stat for both means no change.</summary>
    public const int TemperCount = 25;

    public int hashId;
    public int lv = 1;
    /// <summary>Total experience; level n needs n^3.</summary>
    public int exp;
    /// <summary>Intimacy (feeding) experience.</summary>
    public int fExp;
    public int hp;
    /// <summary>The ailment it carries outside battle.</summary>
    public AbnormalState abnormal;
    public int temper;
    public List<SkillData> skillEquiped = new List<SkillData>();
    public PokemonAbility struggling = new PokemonAbility();
    public PokemonAbility individual = new PokemonAbility();
    /// <summary>Ordinary equipment.</summary>
    public ItemData equipItem;
    /// <summary>Exclusive equipment: its item id and the bag entry (which holds the grade).</summary>
    public int itemId_equip;
    public ItemData itemData_equip;

    /// <summary>
    /// A new creature of the kind at the level: full health, the kind's skills at that level (or
    /// the given ones) at full uses, random individual values and nature (or the given nature).
    /// </summary>
    public static PokemonData Create(int hashId, int lv, List<int> skillIds = null, int temper = -1)
    {
        PokemonData pd = new PokemonData();
        pd.hashId = hashId;
        pd.lv = Mathf.Clamp(lv, 1, MaxLevel);
        pd.exp = GetLevelExp(pd.lv);
        pd.temper = temper >= 0 ? temper % TemperCount : UnityEngine.Random.Range(0, TemperCount);
        for (int i = 0; i < 6; i++)
            pd.individual.SetAbilityParam(i, UnityEngine.Random.Range(0, PokemonAbility.IndividualMax + 1));
        PokemonDataInDB db = pd.GetDatabase();
        if ((skillIds == null || skillIds.Count == 0) && db != null)
            skillIds = db.GetSkillsAtLevel(pd.lv);
        if (skillIds != null)
        {
            for (int i = 0; i < skillIds.Count && i < MaxSkills; i++)
            {
                SkillData sd = new SkillData { hashId = skillIds[i] };
                sd.times = sd.MaxTimes();
                pd.skillEquiped.Add(sd);
            }
        }
        pd.hp = pd.GetMaxHealth();
        return pd;
    }

    public PokemonDataInDB GetDatabase()
    {
        return PokemonMgr.Instance.GetPokemonDataInDB(hashId);
    }

    public string GetName()
    {
        PokemonDataInDB db = GetDatabase();
        return db == null ? hashId.ToString() : db.GetName();
    }

    /// <summary>
    /// The stats at this level: health (2 base + iv + ev/4) * lv/100 + lv + 10, the others
    /// ((2 base + iv + ev/4) * lv/100 + 5) scaled by the nature (1.1 raised, 0.9 lowered).
    /// Individual values count up to 31 + celeMaxSize.
    /// </summary>
    public PokemonAbility GetAbility()
    {
        PokemonDataInDB db = GetDatabase();
        PokemonAbility race = db == null ? new PokemonAbility() : db.race;
        PokemonAbility res = new PokemonAbility();
        int ivMax = PokemonAbility.IndividualMax + (individual == null ? 0 : individual.celeMaxSize);
        for (int i = 0; i < 6; i++)
        {
            int iv = individual == null ? 0 : Mathf.Clamp(individual.GetAbilityParam(i), 0, ivMax);
            int ev = struggling == null ? 0 : Mathf.Clamp(struggling.GetAbilityParam(i), 0, PokemonAbility.StrugglingMax);
            int core = (2 * race.GetAbilityParam(i) + iv + ev / 4) * lv / 100;
            if (i == (int)Abilities.Health)
                res.SetAbilityParam(i, core + lv + 10);
            else
                res.SetAbilityParam(i, Mathf.FloorToInt((core + 5) * GetTemperScale((Abilities)i)));
        }
        return res;
    }

    public int GetMaxHealth()
    {
        return GetAbility().health;
    }

    /// <summary>
    /// The stat the nature raises; Health when it changes nothing.
    /// </summary>
    public Abilities GetTemperUp()
    {
        int up = temper / 5, down = temper % 5;
        return up == down ? Abilities.Health : (Abilities)(up + 1);
    }

    /// <summary>
    /// The stat the nature lowers; Health when it changes nothing.
    /// </summary>
    public Abilities GetTemperDown()
    {
        int up = temper / 5, down = temper % 5;
        return up == down ? Abilities.Health : (Abilities)(down + 1);
    }

    public float GetTemperScale(Abilities ab)
    {
        if (ab == Abilities.Health)
            return 1f;
        if (GetTemperUp() == ab)
            return 1.1f;
        if (GetTemperDown() == ab)
            return 0.9f;
        return 1f;
    }

    /// <summary>
    /// The nature's name (text key temper{n}) and description (temper{n}_desc).
    /// </summary>
    public string GetTemperName()
    {
        return GetTemperName(temper);
    }

    public string GetTemper()
    {
        return GetTemperName(temper);
    }

    public string GetTemperDesc()
    {
        return GetTemperDesc(temper);
    }

    /// <summary>
    /// The nature that suits the kind best (its table row).
    /// </summary>
    public string GetRecommendTemperName()
    {
        PokemonDataInDB db = GetDatabase();
        return GetTemperName(db == null ? 0 : db.recommendTemper);
    }

    public string GetRecommendTemperDesc()
    {
        PokemonDataInDB db = GetDatabase();
        return GetTemperDesc(db == null ? 0 : db.recommendTemper);
    }

    public static string GetTemperName(int t)
    {
        return Localization.Get("temper" + t);
    }

    public static string GetTemperDesc(int t)
    {
        return Localization.Get("temper" + t + "_desc");
    }

    /// <summary>
    /// Total experience to reach the level.
    /// </summary>
    public static int GetLevelExp(int level)
    {
        return level <= 1 ? 0 : level * level * level;
    }

    /// <summary>Exp gained in the current level and needed for the next, "gained/needed".</summary>
    public string GetExpBarString()
    {
        return (exp - GetLevelExp(lv)) + "/" + (GetLevelExp(lv + 1) - GetLevelExp(lv));
    }

    /// <summary>The part of the current level done, 0 to 1 (1 at the top level).</summary>
    public float GetExpRate()
    {
        return lv >= MaxLevel ? 1f : (float)(exp - GetLevelExp(lv)) / (GetLevelExp(lv + 1) - GetLevelExp(lv));
    }

    /// <summary>Intimacy exp per intimacy level (no table gives a curve: a level each 100).</summary>
    public const int FeedLevelExp = 100;

    public void CalFeedExp(int amount)
    {
        fExp += amount;
    }

    public int GetCurrentFeedLevel()
    {
        return fExp / FeedLevelExp;
    }

    public string GetFeedRatioString()
    {
        return fExp % FeedLevelExp + "/" + FeedLevelExp;
    }

    public float GetFeedRatio()
    {
        return (float)(fExp % FeedLevelExp) / FeedLevelExp;
    }

    /// <summary>
    /// Adds experience and raises the level while it reaches the next one (up to 100); health grows
    /// with the maximum. Returns the number of levels gained.
    /// </summary>
    public int AddExp(int amount)
    {
        if (amount <= 0 || lv >= MaxLevel)
            return 0;
        int oldLv = lv;
        int oldMax = GetMaxHealth();
        exp += amount;
        while (lv < MaxLevel && exp >= GetLevelExp(lv + 1))
            lv++;
        if (lv >= MaxLevel)
            exp = Mathf.Min(exp, GetLevelExp(MaxLevel));
        if (lv != oldLv && hp > 0)
            hp = Mathf.Min(GetMaxHealth(), hp + GetMaxHealth() - oldMax);
        return lv - oldLv;
    }

    public bool HasPP()
    {
        for (int i = 0, imax = skillEquiped.Count; i < imax; i++)
            if (skillEquiped[i].times > 0)
                return true;
        return false;
    }

    /// <summary>
    /// Full health and every skill at full uses.
    /// </summary>
    public void ResetHpAndPP()
    {
        hp = GetMaxHealth();
        ResetPP();
    }

    /// <summary>
    /// Every skill at full uses.
    /// </summary>
    public void ResetPP()
    {
        for (int i = 0, imax = skillEquiped.Count; i < imax; i++)
            skillEquiped[i].times = skillEquiped[i].MaxTimes();
    }

    public List<SkillData> CloneSkillEquiped()
    {
        List<SkillData> res = new List<SkillData>();
        for (int i = 0, imax = skillEquiped.Count; i < imax; i++)
            res.Add(skillEquiped[i].Clone());
        return res;
    }

    public PokemonData Clone()
    {
        PokemonData pd = (PokemonData)MemberwiseClone();
        pd.skillEquiped = CloneSkillEquiped();
        pd.struggling = struggling == null ? null : struggling.Clone();
        if (struggling != null)
            pd.struggling.celeMaxSize = struggling.celeMaxSize;
        pd.individual = individual == null ? null : individual.Clone();
        if (individual != null)
            pd.individual.celeMaxSize = individual.celeMaxSize;
        return pd;
    }

    /// <summary>
    /// Puts the new skill (at full uses) in the place of the equipped skill oldId; false when that
    /// skill is not equipped.
    /// </summary>
    public bool SwapSkill(int oldId, int newId)
    {
        int i = skillEquiped.FindIndex(s => s.hashId == oldId);
        if (i < 0)
            return false;
        SkillData sd = new SkillData { hashId = newId };
        sd.times = sd.MaxTimes();
        skillEquiped[i] = sd;
        return true;
    }

    #region equipment
    public bool HasEquipItem()
    {
        return equipItem != null;
    }

    public Item GetEquipItem()
    {
        return equipItem == null ? null : equipItem.Get();
    }

    public void EquipItem(ItemData data)
    {
        equipItem = data;
    }

    public ItemData UnEquipItem()
    {
        ItemData old = equipItem;
        equipItem = null;
        return old;
    }

    public bool HasEquipItem_equip()
    {
        return itemId_equip > 0 && itemData_equip != null;
    }

    public ItemData GetEquipItemData_equip()
    {
        return HasEquipItem_equip() ? itemData_equip : null;
    }

    public Item GetEquipItem_equip()
    {
        return HasEquipItem_equip() ? itemData_equip.Get() : null;
    }

    /// <summary>
    /// Equips an exclusive equipment item; false when there is nothing to equip.
    /// </summary>
    public bool EquipItem_equip(ItemData data)
    {
        if (data == null || data.hashId <= 0)
            return false;
        itemId_equip = data.hashId;
        itemData_equip = data;
        return true;
    }

    /// <summary>
    /// Takes the exclusive equipment off and returns it (null when none was equipped).
    /// </summary>
    public ItemData UnEquipItem_equip()
    {
        ItemData old = itemData_equip;
        itemId_equip = 0;
        itemData_equip = null;
        return old;
    }

    /// <summary>
    /// True when the item is this creature's ordinary or exclusive equipment.
    /// </summary>
    public bool IsEquipping(ItemData data)
    {
        return data != null && (equipItem == data || itemData_equip == data);
    }
    #endregion
}
