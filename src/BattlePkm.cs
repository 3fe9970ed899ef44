using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A creature in battle: its battle stats, health, levels (ranks), state and skills, built from a
/// PokemonData. Every creature of the running battle is listed in a static list, looked up by side,
/// player and bag slot.
/// </summary>
public class BattlePkm
{
    private static readonly List<BattlePkm> all = new List<BattlePkm>();

    public const int Skill1160 = 1160;
    public const int HpItem3008Times = 1;

    public PokemonData data { get; private set; }
    /// <summary>True when data is the party entry DataManager.I.currData.pokemons[inBagIndex].</summary>
    public bool fromParty { get; private set; }
    public int hashId { get { return data.hashId; } }
    public int lv { get { return data.lv; } }
    public string pkmName { get; private set; }
    public string icon { get; private set; }
    public string image { get; private set; }
    public int attribute { get; private set; }
    public int attribute2 { get; private set; }

    public bool teamLeft { get; private set; }
    public int playerId { get; private set; }
    public int sceneIndex { get; private set; }
    public int inBagIndex { get; private set; }
    /// <summary>False while on the field.</summary>
    public bool inBag = true;

    public float health;
    public float maxHealth;
    public bool deaded { get { return health <= 0; } }

    public bool actionAble = true;
    public bool skillAble = true;
    /// <summary>1 when it used a skill first in this turn, 0 when after another skill.</summary>
    public int firstAttack = 0;
    /// <summary>The next damage is taken by a stand-in (equipment 4106).</summary>
    public bool invincibility = false;

    public AbnormalState abnormal { get; private set; }
    /// <summary>Turns left of sleep or frozen.</summary>
    public int abnormalTurns;
    public AbnormalState immuneState { get; private set; }

    public List<SkillData> skills { get; private set; }
    public ModifyRanks ranks { get; private set; }
    /// <summary>The buffs it carries (copies of the registered ones).</summary>
    public List<BattleBuff> buffs = new List<BattleBuff>();
    /// <summary>Scales the exp it gives when defeated.</summary>
    public float expScale = 1f;

    private PokemonAbility ability;
    private bool used1160 = false;
    private int usedHpItemTimes = 0;
    private int addAtkDefTimes = 0;

    private BattlePkm(PokemonData pd, bool left, bool party)
    {
        data = pd;
        fromParty = party;
        teamLeft = left;
        skills = new List<SkillData>();
        ranks = new ModifyRanks();
        PokemonDataInDB db = pd.GetDatabase();
        pkmName = db == null ? pd.hashId.ToString() : db.GetName();
        icon = db == null ? string.Empty : db.icon;
        image = db == null ? string.Empty : db.image;
        attribute = db == null ? 0 : db.battleAttribute;
        attribute2 = db == null ? 0 : db.attribute2;
        all.Add(this);
    }

    #region generate and look up
    /// <summary>
    /// The party's creatures (their PokemonData, so the battle's end writes back to them).
    /// </summary>
    public static List<BattlePkm> GeneratePokemons(List<PokemonData> pds, bool left)
    {
        List<BattlePkm> res = new List<BattlePkm>();
        if (pds != null)
            for (int i = 0, imax = pds.Count; i < imax; i++)
                res.Add(new BattlePkm(pds[i], left, true));
        return res;
    }

    /// <summary>
    /// Opponents by AI id (PokemonMgr's AI settings); an unknown id is skipped.
    /// </summary>
    public static List<BattlePkm> GenerateAIPokemons(List<int> aiIds, bool left)
    {
        List<BattlePkm> res = new List<BattlePkm>();
        if (aiIds == null)
            return res;
        for (int i = 0, imax = aiIds.Count; i < imax; i++)
        {
            PokemonAISetting ai = PokemonMgr.Instance.GetPokemonAISettings(aiIds[i]);
            if (ai == null)
            {
                Debug.LogError("[Error] AI setting not found, id = " + aiIds[i]);
                continue;
            }
            res.Add(new BattlePkm(PokemonData.Create(ai.pokemonId, ai.lv, ai.skillIds, ai.temper), left, false));
        }
        return res;
    }

    /// <summary>
    /// A fixed NPC team: the first fdataNum AI ids of the list (all of them when fdataNum is not
    /// less than the count or not positive).
    /// </summary>
    public static List<BattlePkm> GenerateAIPokemons2(List<int> aiIds, bool left, int fdataNum)
    {
        List<int> ids = new List<int>(aiIds ?? new List<int>());
        if (fdataNum > 0 && fdataNum < ids.Count)
            ids.RemoveRange(fdataNum, ids.Count - fdataNum);
        return GenerateAIPokemons(ids, left);
    }

    /// <summary>
    /// The player's side of a chaos battle: lent creatures by AI id, not the party.
    /// </summary>
    public static List<BattlePkm> GeneratePokemonChoasBattle(List<int> aiIds, bool left)
    {
        return GenerateAIPokemons(aiIds, left);
    }

    /// <summary>
    /// The party for a ladder battle: copies of the creatures (the party is not changed) with
    /// every stat scaled, named after the challenge.
    /// </summary>
    public static List<BattlePkm> GenerateCelestialMonsterPokemon(List<PokemonData> pds, bool left, float scale, string name)
    {
        List<BattlePkm> res = new List<BattlePkm>();
        if (pds == null)
            return res;
        for (int i = 0, imax = pds.Count; i < imax; i++)
        {
            BattlePkm bp = new BattlePkm(pds[i].Clone(), left, false);
            bp.statScale = scale;
            if (!string.IsNullOrEmpty(name))
                bp.pkmName = name + " " + bp.pkmName;
            res.Add(bp);
        }
        return res;
    }

    public static List<BattlePkm> GenerateCelestialMonsterAIPokemons(List<int> aiIds, bool left)
    {
        return GenerateAIPokemons(aiIds, left);
    }

    private float statScale = 1f;

    public static List<BattlePkm> GetAll()
    {
        return new List<BattlePkm>(all);
    }

    /// <summary>
    /// The creatures of a side; those in the bag and the fainted ones only when asked for.
    /// </summary>
    public static List<BattlePkm> GetAllPkms(bool left, bool includeInBag, bool includeDeaded)
    {
        List<BattlePkm> res = new List<BattlePkm>();
        for (int i = 0, imax = all.Count; i < imax; i++)
        {
            BattlePkm bp = all[i];
            if (bp.teamLeft != left)
                continue;
            if (bp.inBag && !includeInBag)
                continue;
            if (bp.deaded && !includeDeaded)
                continue;
            res.Add(bp);
        }
        return res;
    }

    public static int GetPkmSize(bool left, bool includeInBag, bool includeDeaded)
    {
        return GetAllPkms(left, includeInBag, includeDeaded).Count;
    }

    /// <summary>
    /// The living creature on the field of a side in a scene (wave); false when there is none.
    /// </summary>
    public static bool GetPkmInSceneNotDeaded(bool left, int sceneIndex, out BattlePkm target)
    {
        target = null;
        for (int i = 0, imax = all.Count; i < imax; i++)
        {
            BattlePkm bp = all[i];
            if (bp.teamLeft == left && bp.sceneIndex == sceneIndex && !bp.inBag && !bp.deaded)
            {
                target = bp;
                return true;
            }
        }
        return false;
    }

    public static BattlePkm GetPkmInTeam(int playerId, bool left, int inBagIndex)
    {
        for (int i = 0, imax = all.Count; i < imax; i++)
        {
            BattlePkm bp = all[i];
            if (bp.playerId == playerId && bp.teamLeft == left && bp.inBagIndex == inBagIndex)
                return bp;
        }
        return null;
    }

    /// <summary>
    /// The player's creatures for the screen's creature list, with each one's frame sprite: on the
    /// field, fainted or waiting.
    /// </summary>
    public static void GetSelfsUIInBag(out List<UIPkmInBag> icons, out List<string> frames)
    {
        icons = new List<UIPkmInBag>();
        frames = new List<string>();
        BattlePlayer self = MonoSingleton<BattleMgr>.Instance.GetCurrentPlayer(true);
        if (self == null)
            return;
        List<BattlePkm> owns = self.GetOwned();
        for (int i = 0, imax = owns.Count; i < imax; i++)
        {
            BattlePkm bp = owns[i];
            icons.Add(new UIPkmInBag
            {
                inBagIndex = bp.inBagIndex,
                icon = bp.icon,
                name = bp.pkmName,
                lv = bp.lv,
                health = bp.health,
                maxHealth = bp.maxHealth,
                deaded = bp.deaded,
                inBag = bp.inBag
            });
            frames.Add(bp.deaded ? "frame_dead" : (bp.inBag ? "frame_normal" : "frame_select"));
        }
    }
    #endregion

    #region set up
    /// <summary>
    /// Takes bag slot index: battle stats from the creature's stats at its level, health from its
    /// current health (the maximum when it has none recorded and is not from the party), skills
    /// copied, levels and state cleared.
    /// </summary>
    public void Init(int index)
    {
        inBagIndex = index;
        inBag = true;
        ability = data.GetAbility().Scale(statScale);
        maxHealth = Mathf.Max(1, ability.health);
        health = fromParty ? Mathf.Clamp(data.hp, 0, maxHealth) : maxHealth;
        skills = data.CloneSkillEquiped();
        ranks.Clear();
        abnormal = AbnormalState.None;
        abnormalTurns = 0;
        actionAble = true;
        skillAble = true;
        invincibility = false;
        buffs.Clear();
        used1160 = false;
        usedHpItemTimes = 0;
        addAtkDefTimes = 0;
    }

    /// <summary>
    /// A celestial monster (boss) is immune to every state.
    /// </summary>
    public void InitCelestialMonster(int index)
    {
        Init(index);
        immuneState = AbnormalState.All;
    }

    /// <summary>
    /// Sets the state the creature is immune to (All for every state); clear removes the immunity.
    /// </summary>
    public void ImmuneSetCharacteristic(AbnormalState state, bool clear)
    {
        immuneState = clear ? AbnormalState.None : state;
    }

    /// <summary>
    /// Space-time tower floors: the opponents (right side) take the floor's level when it gives
    /// one, their stats are multiplied by its factors, they start at full health and give exp
    /// scaled by its exp factor. The player's creatures are unchanged.
    /// </summary>
    public void ApplyTSBattleScale(TSBattleData d)
    {
        if (teamLeft || d == null)
            return;
        if (d.lv > 0 && d.lv != data.lv)
        {
            data.lv = d.lv;
            ability = data.GetAbility().Scale(statScale);
        }
        ability.health = Mathf.Max(1, Mathf.RoundToInt(ability.health * (d.hp > 0 ? d.hp : 1f)));
        ability.attack = Mathf.RoundToInt(ability.attack * (d.atk > 0 ? d.atk : 1f));
        ability.defence = Mathf.RoundToInt(ability.defence * (d.def > 0 ? d.def : 1f));
        ability.specificAttack = Mathf.RoundToInt(ability.specificAttack * (d.satk > 0 ? d.satk : 1f));
        ability.specificDefence = Mathf.RoundToInt(ability.specificDefence * (d.sdef > 0 ? d.sdef : 1f));
        ability.speed = Mathf.RoundToInt(ability.speed * (d.spe > 0 ? d.spe : 1f));
        maxHealth = ability.health;
        health = maxHealth;
        expScale = d.exp > 0 ? d.exp : 1f;
    }

    public void SetUpSceneIndex(int index)
    {
        sceneIndex = index;
    }

    public void SetUpPlayerId(int id)
    {
        playerId = id;
    }

    public void Release()
    {
        all.Remove(this);
    }

    /// <summary>
    /// Drops every creature of an ended battle.
    /// </summary>
    public static void ReleaseAll()
    {
        all.Clear();
    }

    /// <summary>
    /// Its view on the battle screen; null when it is not shown.
    /// </summary>
    public FightElvesControl GetControl()
    {
        return Panel_Fighting.Instance == null ? null : Panel_Fighting.Instance.GetPkmView(this);
    }

    public PkmPairTarget GetLeftPairTarget()
    {
        return new PkmPairTarget { teamLeft = teamLeft, playerId = playerId, inBagIndex = inBagIndex };
    }
    #endregion

    #region stats
    /// <summary>
    /// The battle stats without levels; changes made to it (equipment) last for the battle.
    /// </summary>
    public PokemonAbility GetPkmAbilty()
    {
        return ability;
    }

    private int Ranked(int value, int level)
    {
        return Mathf.Max(1, Mathf.RoundToInt(value * ModifyRanks.Scale(level)));
    }

    public int attack { get { return Ranked(ability.attack, ranks.ATK); } }
    public int defence { get { return Ranked(ability.defence, ranks.DEF); } }
    public int specificAttack { get { return Ranked(ability.specificAttack, ranks.SATK); } }
    public int specificDefence { get { return Ranked(ability.specificDefence, ranks.SDEF); } }

    /// <summary>
    /// Speed with its level; halved while in palsy.
    /// </summary>
    public int speed
    {
        get
        {
            int s = Ranked(ability.speed, ranks.SPE);
            return abnormal == AbnormalState.Palsy ? Mathf.Max(1, s / 2) : s;
        }
    }

    /// <summary>
    /// Raises (or lowers) a level by delta, within -6 and 6; see ModifyRanks for the index.
    /// </summary>
    public void ChangePropertyLevel(int index, int delta)
    {
        if (index < 0 || index >= ModifyRanks.Count || delta == 0)
            return;
        ranks[index] = Mathf.Clamp(ranks[index] + delta, -ModifyRanks.Max, ModifyRanks.Max);
    }

    public void ChangeRanks(ModifyRanks change)
    {
        if (change != null)
            ranks.Add(change);
    }

    /// <summary>
    /// Multiplies attack and defence (both kinds) by scale, at most maxTimes times in a battle.
    /// </summary>
    public void AddAttackAndDef(int maxTimes, float scale)
    {
        if (addAtkDefTimes >= maxTimes)
            return;
        addAtkDefTimes++;
        ability.attack = Mathf.RoundToInt(ability.attack * scale);
        ability.defence = Mathf.RoundToInt(ability.defence * scale);
        ability.specificAttack = Mathf.RoundToInt(ability.specificAttack * scale);
        ability.specificDefence = Mathf.RoundToInt(ability.specificDefence * scale);
    }
    #endregion

    #region health, state, skills
    /// <summary>
    /// Changes health within 0 and the maximum. The party's equipment may rescale it first; a loss
    /// while a stand-in is up is taken by the stand-in instead. Fainting clears the state and the
    /// buffs.
    /// </summary>
    public void ChangeHealth(int amount)
    {
        if (deaded && amount < 0)
            return;
        if (fromParty)
            MonoSingleton<BattleMgr>.Instance.equipmentBuff.ChangeHealth(this, ref amount);
        if (amount < 0 && invincibility)
        {
            invincibility = false;
            return;
        }
        health = Mathf.Clamp(health + amount, 0, maxHealth);
        if (deaded)
        {
            abnormal = AbnormalState.None;
            abnormalTurns = 0;
            EndAllBuffs();
        }
    }

    /// <summary>
    /// None cures. Another state takes hold only on a living creature without a state that is not
    /// immune to it; sleep and frozen last 1 to 3 turns. Returns whether the state changed.
    /// </summary>
    public bool ChangeAbnormal(AbnormalState state)
    {
        if (state == AbnormalState.None)
        {
            bool had = abnormal != AbnormalState.None;
            abnormal = AbnormalState.None;
            abnormalTurns = 0;
            return had;
        }
        if (state == AbnormalState.All || deaded || abnormal != AbnormalState.None)
            return false;
        if (immuneState == AbnormalState.All || immuneState == state)
            return false;
        abnormal = state;
        abnormalTurns = (state == AbnormalState.Sleep || state == AbnormalState.Frozen) ? Random.Range(1, 4) : 0;
        return true;
    }

    public bool HasPP()
    {
        for (int i = 0, imax = skills.Count; i < imax; i++)
            if (skills[i].times > 0)
                return true;
        return false;
    }

    public bool CheckAllPPIsFull()
    {
        for (int i = 0, imax = skills.Count; i < imax; i++)
            if (skills[i].times < skills[i].MaxTimes())
                return false;
        return true;
    }

    public SkillData GetSkill(int skillId)
    {
        for (int i = 0, imax = skills.Count; i < imax; i++)
            if (skills[i].hashId == skillId)
                return skills[i];
        return null;
    }

    /// <summary>
    /// Adds uses to every skill, up to the full count.
    /// </summary>
    public void AddPP(int amount)
    {
        for (int i = 0, imax = skills.Count; i < imax; i++)
            skills[i].times = Mathf.Min(skills[i].MaxTimes(), skills[i].times + amount);
    }

    /// <summary>
    /// The AI's choice: a random skill with uses left, preferring ones that do damage; with no uses
    /// left anywhere, the first skill (which then struggles).
    /// </summary>
    public SkillData SelectNextSkill()
    {
        List<SkillData> usable = new List<SkillData>();
        List<SkillData> damaging = new List<SkillData>();
        for (int i = 0, imax = skills.Count; i < imax; i++)
        {
            SkillData sd = skills[i];
            if (sd.times <= 0)
                continue;
            usable.Add(sd);
            SkillDataInDB db = sd.GetDatabase();
            if (db != null && db.power > 0 && db.damageType != DamageType.Buff)
                damaging.Add(sd);
        }
        List<SkillData> pool = damaging.Count > 0 && Random.value < 0.75f ? damaging : usable;
        if (pool.Count > 0)
            return pool[Random.Range(0, pool.Count)];
        return skills.Count > 0 ? skills[0] : new SkillData();
    }

    /// <summary>
    /// Skill 1160 (a god monster's last resort) is due once its health falls to 30%, once a battle.
    /// </summary>
    public bool needUseSkill_1160
    {
        get { return !used1160 && !deaded && health <= maxHealth * 0.3f; }
    }

    public void MarkSkillUsed(int skillId)
    {
        if (skillId == Skill1160)
            used1160 = true;
    }

    /// <summary>
    /// A trainer's creature drinks item 3008 once a battle when its health falls to a third.
    /// </summary>
    public bool needUseHpItem
    {
        get { return usedHpItemTimes < HpItem3008Times && !deaded && health <= maxHealth / 3f; }
    }

    public void AddUsedHpItemTimes()
    {
        usedHpItemTimes++;
    }

    /// <summary>
    /// Puts a copy of the registered buff on, put by caster's hit of dmg: the buffs that its row
    /// cancels (cures) or covers (those it takes the place of) end first. It acts at once when its
    /// row names no affect phase; such a buff without a life or phases is then done.
    /// </summary>
    public BattleBuff AddBuff(BattleBuff raw, BattlePkm caster, int dmg)
    {
        if (raw == null || deaded)
            return null;
        BattleBuff b = raw.Clone();
        b.owner = this;
        b.caster = caster;
        b.damage = dmg;
        foreach (BattleBuff old in buffs.ToArray())
            if (b.database.toCancel.Contains(old.hashId) || b.database.toCover.Contains(old.hashId))
                EndBuff(old);
        buffs.Add(b);
        BattleBuffDataInDB db = b.database;
        if (db.affectTrigger == BattlePhase.None)
        {
            b.Affect();
            if (db.lifeTime <= 0 && db.tickTrigger == BattlePhase.None && db.endTrigger == BattlePhase.None)
                EndBuff(b);
        }
        return b;
    }

    /// <summary>
    /// A phase of the battle: each buff acts at its affect phase, counts its life at its tick phase
    /// (ending after lifeTime ticks) and ends at its end phase.
    /// </summary>
    public void TriggerBuffs(BattlePhase phase)
    {
        foreach (BattleBuff b in buffs.ToArray())
        {
            if (b.ended || deaded)
                continue;
            BattleBuffDataInDB db = b.database;
            if (db.affectTrigger == phase)
                b.Affect();
            if (!b.ended && db.tickTrigger == phase && ++b.life >= db.lifeTime)
                EndBuff(b);
            if (!b.ended && db.endTrigger == phase)
                EndBuff(b);
        }
    }

    public void EndBuff(BattleBuff b)
    {
        if (b.ended)
            return;
        b.ended = true;
        buffs.Remove(b);
        b.End();
    }

    /// <summary>
    /// Ends the buff at once (every copy of it).
    /// </summary>
    public void ForceEndBuffs(int buffId)
    {
        foreach (BattleBuff b in buffs.ToArray())
            if (b.hashId == buffId)
                EndBuff(b);
    }

    public void EndAllBuffs()
    {
        foreach (BattleBuff b in buffs.ToArray())
            EndBuff(b);
    }

    /// <summary>The buffs it carries change the damage it is about to take.</summary>
    public void BuffsOnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        foreach (BattleBuff b in buffs.ToArray())
            if (!b.ended)
                b.OnHurt(attacker, db, ref dmg);
    }

    /// <summary>The buffs it carries change the damage it is about to deal.</summary>
    public void BuffsOnAttack(BattlePkm target, SkillDataInDB db, ref int dmg)
    {
        foreach (BattleBuff b in buffs.ToArray())
            if (!b.ended)
                b.OnAttack(target, db, ref dmg);
    }

    /// <summary>False while a buff keeps it on the field.</summary>
    public bool CanLeave()
    {
        for (int i = 0, imax = buffs.Count; i < imax; i++)
            if (buffs[i].KeepsOnField)
                return false;
        return true;
    }

    /// <summary>
    /// Back to the bag: the buffs end and the levels are lost.
    /// </summary>
    public void LeaveField()
    {
        inBag = true;
        EndAllBuffs();
        actionAble = true;
        skillAble = true;
        ranks.Clear();
    }
    #endregion
}
