/*
 * Represents one side of a battle: its creatures, its identity and how it picks an action each
 * turn. Static factories build the player from saved game data, NPC data or lists of ids, call
 * Init on each creature in order and fill allPkms. The battle code supplies a callback through
 * StartAction, SkipAction or ForceEnterAction. For the SELF mode the choice comes from
 * Panel_Fighting button handlers wired by SetUpUIBtnsEvent. Other modes choose at once by AI
 * rules. Either way every choice becomes a BattleAction passed to the stored callback, and the
 * actioner field names the creature acting for this player.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家
/// </summary>
public class BattlePlayer
{
    /// <summary>
    /// 玩家类型
    /// </summary>
    public PlayerMode mode { get; private set; }
    /// <summary>
    /// 玩家的id，按出场顺序从0开始
    /// </summary>
    public int playerId { get; private set; }
    /// <summary>
    /// 当前场景，从0开始，随着波数增加而增加
    /// </summary>
    public int sceneIndex { get; private set; }
    /// <summary>
    /// 是否在左边
    /// </summary>
    public bool teamLeft { get; private set; }
    /// <summary>
    /// 可使用的物品
    /// </summary>
    public List<int> awardIds { get; private set; }
    /// <summary>
    /// 可使用物品的数量
    /// </summary>
    public List<int> awardAmounts { get; private set; }
    /// <summary>
    /// NPC初始化时存储key值
    /// </summary>
    public string npcKey { get; private set; }
    /// <summary>
    /// 形象图标
    /// </summary>
    public string icon { get; private set; }
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string playerName { get; private set; }

    /// <summary>
    /// While true, the next creature button click completes a forced switch through
    /// forceEnterActionEnd instead of a normal Switch action; ForceEnterAction sets it and
    /// StartAction clears it for SELF players.
    /// </summary>
    private bool forceSelect = false;
    /// <summary>
    /// The creature acting this turn, set by InitCurrent or ResetActioner; the click handlers and
    /// StartAction read it without a null check, so one of those must have succeeded first.
    /// </summary>
    private BattlePkm actioner = null;
    private System.Action applyActionEnd = null;
    /// <summary>
    /// Receives every action sent through SendAction; StartAction and SkipAction replace it each
    /// turn, and while it is null actions are silently dropped.
    /// </summary>
    private System.Action<BattleAction> startActionEnd = null;
    private System.Action<BattleAction> forceEnterActionEnd = null;
    /// <summary>
    /// First-in, first-out pool of FightElvesControl objects for this player, kept free of
    /// duplicates by PushCachePkm.
    /// </summary>
    private List<FightElvesControl> cachePkms = new List<FightElvesControl>();
    /// <summary>
    /// Pending forced skill: while set and its inBagIndex matches the actioner's, StartAction sends
    /// its skillId instead of letting the player or AI choose, counting lifeTime down once per
    /// turn.
    /// </summary>
    private ForceSkill forceSkill = null;

    /// <summary>
    /// 所有的精灵
    /// </summary>
    private List<BattlePkm> allPkms = new List<BattlePkm>();

    /// <summary>
    /// 能否使用精灵球
    /// </summary>
    public bool canCatchBtn = false;

    private bool leftWinner = false;

    /// <summary>
    /// 离开地图状态放生技能ID
    /// </summary>
    public int leaveSKILLID = 0;

    /// <summary>
    /// 为所有的精灵设定在第几个场上
    /// </summary>
    public static void SetUpAllPkmSceneIndex(List<BattlePlayer> players)
    {
        // Each player's own sceneIndex, set earlier through SetUpSceneIndex, is copied to all of
        // its creatures.
        for (int i = 0, imax = players.Count; i < imax; i++)
            players[i].SetUpPkmSceneIndex();
    }

    /// <summary>
    /// 生成自己玩家
    /// </summary>
    public static BattlePlayer GenerateSelfPlayer()
    {
        // Team comes from the saved creatures in the current GameData, and the self player is
        // always placed on the left.
        GameData gd = DataManager.I.currData;

        BattlePlayer bp = new BattlePlayer();
        bp.playerName = gd.playerName;
        bp.icon = gd.GetPlayerIconName();
        bp.mode = PlayerMode.SELF;
        bp.teamLeft = true;

        // Each creature gets Init with its position in the generated list, so the list order
        // becomes the team order used elsewhere by index.
        List<BattlePkm> bps = BattlePkm.GeneratePokemons(gd.GetPokemons(), true);
        for (int i = 0, imax = bps.Count; i < imax; i++)
        {
            BattlePkm bpm = bps[i];
            bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        return bp;
    }

    /// <summary>
    /// 生成自己玩家
    /// </summary>
    private static BattlePlayer GenerateSelfPlayer(List<int> aiIds)
    {
        // Same setup as the public self-player factory, except that the team is built from an id
        // list with GenerateAIPokemons instead of from saved data.
        GameData gd = DataManager.I.currData;

        BattlePlayer bp = new BattlePlayer();
        bp.playerName = gd.playerName;
        bp.icon = gd.GetPlayerIconName();
        bp.mode = PlayerMode.SELF;
        bp.teamLeft = true;

        List<BattlePkm> bps = BattlePkm.GenerateAIPokemons(aiIds, true);
        for (int i = 0, imax = bps.Count; i < imax; i++)
        {
            BattlePkm bpm = bps[i];
            bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        return bp;
    }

    /// <summary>
    /// 生成对战精灵宠物自己玩家
    /// </summary>
    public static BattlePlayer GeneratePokemonChoasBattleSelfPlayer(List<int> aiIds)
    {
        GameData gd = DataManager.I.currData;

        BattlePlayer bp = new BattlePlayer();
        bp.playerName = gd.playerName;
        bp.icon = gd.GetPlayerIconName();
        bp.mode = PlayerMode.SELF;
        bp.teamLeft = true;

        // Only the team source differs from the other self factories: GeneratePokemonChoasBattle
        // is called with the given ids.
        List<BattlePkm> bps = BattlePkm.GeneratePokemonChoasBattle(aiIds, true);
        for (int i = 0, imax = bps.Count; i < imax; i++)
        {
            BattlePkm bpm = bps[i];
            bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        return bp;
    }

    /// <summary>
    /// 生成天梯对战自己玩家
    /// </summary>
    public static BattlePlayer GenerateCelestialMonsterChallangeSelfPlayer(float scale, string name)
    {
        GameData gd = DataManager.I.currData;

        BattlePlayer bp = new BattlePlayer();
        bp.playerName = gd.playerName;
        bp.icon = gd.GetPlayerIconName();
        bp.mode = PlayerMode.SELF;
        bp.teamLeft = true;

        // The saved creatures are rebuilt through GenerateCelestialMonsterPokemon with the given
        // scale and name, unlike the plain self factory.
        List<BattlePkm> bps = BattlePkm.GenerateCelestialMonsterPokemon(gd.GetPokemons(),true, scale,name);
        for (int i = 0, imax = bps.Count; i < imax; i++)
        {
            BattlePkm bpm = bps[i];
            bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        return bp;
    }

    /// <summary>
    /// 生成NPC玩家
    /// </summary>
    public static BattlePlayer GenerateNPCPlayer(string key, bool left=false)
    {
        // The NPC must exist in the current area; otherwise an error is logged and null is
        // returned, so callers have to handle a null player.
        var npcData = RoleManager.Instance.GetNPCDataInCurrArea(key);
        if (npcData == null)
        {
            Debug.LogError("[Error] 地图上找不到NPC？ key = " + key);
            return null;
        }

        BattlePlayer bp = new BattlePlayer();
        // The icon name is formed as "icon_" followed by the NPC's type.
        bp.icon = "icon_"+npcData.type;
        bp.playerName = npcData.GetNPCName();
        bp.mode = PlayerMode.NPC;
        bp.teamLeft = left;
        bp.npcKey = key;
        // awardIds and awardAmounts are parallel lists: entry i of each comes from the same
        // awardDatas element, so both always have the same length.
        bp.awardIds = new List<int>();
        bp.awardAmounts = new List<int>();
        for (int i = 0, imax = npcData.awardDatas.Count; i < imax; i++)
        {
            bp.awardIds.Add(npcData.awardDatas[i].mID);
            bp.awardAmounts.Add(npcData.awardDatas[i].number);
        }
        // The team comes from the NPC's own elvesIDs, while the overload below takes the team ids
        // from the caller and keeps everything else the same.
        List<BattlePkm> bps = BattlePkm.GenerateAIPokemons(npcData.elvesIDs, left);
        for(int i=0,imax=bps.Count;i<imax;i++)
        {
            BattlePkm bpm = bps[i];
            bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        return bp;
    }

    /// <summary>
    /// 生成NPC玩家随机打的特殊精灵(拥有专属技能的精灵)
    /// </summary>
    public static BattlePlayer GenerateNPCPlayer(string key, List<int> PkmBattleID, bool left = false)
    {
        var npcData = RoleManager.Instance.GetNPCDataInCurrArea(key);
        if (npcData == null)
        {
            Debug.LogError("[Error] 地图上找不到NPC？ key = " + key);
            return null;
        }

        BattlePlayer bp = new BattlePlayer();
        bp.icon = "icon_" + npcData.type;
        bp.playerName = npcData.GetNPCName();
        bp.mode = PlayerMode.NPC;
        bp.teamLeft = left;
        bp.npcKey = key;
        bp.awardIds = new List<int>();
        bp.awardAmounts = new List<int>();
        for (int i = 0, imax = npcData.awardDatas.Count; i < imax; i++)
        {
            bp.awardIds.Add(npcData.awardDatas[i].mID);
            bp.awardAmounts.Add(npcData.awardDatas[i].number);
        }
        // Only the team source differs from the first NPC factory: the caller's PkmBattleID list
        // replaces npcData.elvesIDs.
        List<BattlePkm> bps = BattlePkm.GenerateAIPokemons(PkmBattleID, left);
        for (int i = 0, imax = bps.Count; i < imax; i++)
        {
            BattlePkm bpm = bps[i];
            bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        return bp;
    }

    /// <summary>
    /// 生成NPC玩家固定打的特殊精灵(拥有专属技能的精灵)
    /// </summary>
    public static BattlePlayer GenerateNPCPlayer2(string key, List<int> PkmBattleID, int fdataNum,bool left = false) {
        var npcData = RoleManager.Instance.GetNPCDataInCurrArea(key);
        if (npcData == null) {
            Debug.LogError("[Error] 地图上找不到NPC？ key = " + key);
            return null;
        }

        BattlePlayer bp = new BattlePlayer();
        bp.icon = "icon_" + npcData.type;
        bp.playerName = npcData.GetNPCName();
        bp.mode = PlayerMode.NPC;
        bp.teamLeft = left;
        bp.npcKey = key;
        bp.awardIds = new List<int>();
        bp.awardAmounts = new List<int>();
        for (int i = 0, imax = npcData.awardDatas.Count; i < imax; i++) {
            bp.awardIds.Add(npcData.awardDatas[i].mID);
            bp.awardAmounts.Add(npcData.awardDatas[i].number);
        }
        // fdataNum is passed straight to GenerateAIPokemons2 together with the ids and side.
        List<BattlePkm> bps = BattlePkm.GenerateAIPokemons2(PkmBattleID, left,fdataNum);
        for (int i = 0, imax = bps.Count; i < imax; i++) {
            BattlePkm bpm = bps[i];
            bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        return bp;
    }

    /// <summary>
    /// 生成AI玩家
    /// </summary>
    public static BattlePlayer GenerateAIPlayer(List<int> aiIds, bool isRare=false, bool left=false)
    {
        BattlePlayer bp = new BattlePlayer();
        // This factory needs at least one generated creature, because the player's icon and name
        // are read from bps[0] after the loop.
        List<BattlePkm> bps = BattlePkm.GenerateAIPokemons(aiIds, left);

        for (int i = 0, imax = bps.Count; i < imax; i++)
        {
            BattlePkm bpm = bps[i];
            // For rare encounters each creature is first initialised and then given an immune
            // state chosen by PokemonMgr for the current game area; the order matters, since Init
            // runs before the immunity is applied.
            if (isRare)
            {
                var gameArea = TransferManager.Instance.currGameArea;
                var pkmMgr = PokemonMgr.Instance;

                bpm.Init(i);
                bpm.ImmuneSetCharacteristic(pkmMgr.SetImmuneState(gameArea), false);
            }
            else
                bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        // An AI player has no trainer of its own, so it takes the look and name of its first
        // creature.
        bp.icon = bps[0].icon;
        bp.mode = PlayerMode.AI;
        bp.teamLeft = left;
        bp.playerName = bps[0].pkmName;

        return bp;
    }

    /// <summary>
    /// Builds an AI player for the celestial monster battle: creatures come from
    /// GenerateCelestialMonsterAIPokemons and get InitCelestialMonster instead of Init. It borrows
    /// the first creature's icon and name, so at least one creature is required.
    /// </summary>
    public static BattlePlayer GenerateCelestialMonsterPlayer(List<int> aiIds, bool left = false)
    {
        BattlePlayer bp = new BattlePlayer();
        List<BattlePkm> bps = BattlePkm.GenerateCelestialMonsterAIPokemons(aiIds, left);

        for (int i = 0, imax = bps.Count; i < imax; i++)
        {
            BattlePkm bpm = bps[i];
            bpm.InitCelestialMonster(i);
            bp.allPkms.Add(bpm);
        }
        bp.icon = bps[0].icon;
        bp.mode = PlayerMode.AI;
        bp.teamLeft = left;
        bp.playerName = bps[0].pkmName;

        return bp;
    }

    /// <summary>
    /// 生成剧情Boss玩家
    /// </summary>
    public static BattlePlayer GenerateStoryPlayer(string key, List<int> aiIds, bool left = false)
    {
        // An unknown key logs an error and yields null before any creatures are generated.
        var npcData = RoleManager.Instance.GetNPCDataInCurrArea(key);
        if (npcData == null)
        {
            Debug.LogError("[Error] 地图上找不到NPC？ key = " + key);
            return null;
        }

        BattlePlayer bp = new BattlePlayer();
        List<BattlePkm> bps = BattlePkm.GenerateAIPokemons(aiIds, left); 
        for (int i = 0, imax = bps.Count; i < imax; i++)
        {
            BattlePkm bpm = bps[i];
            bpm.Init(i);
            bp.allPkms.Add(bpm);
        }
        bp.icon = "icon_" + npcData.type;
        bp.mode = PlayerMode.NPC;
        bp.teamLeft = left;
        bp.npcKey = key;
        // Story bosses carry empty award lists instead of copying the NPC's awardDatas.
        bp.awardIds = new List<int>();
        bp.awardAmounts = new List<int>();
        bp.playerName = npcData.GetNPCName();
        return bp;
    }

    /// <summary>
    /// Adds obj to the end of the cache pool, ignoring it if the same object is already pooled.
    /// </summary>
    public void PushCachePkm(FightElvesControl obj)
    {
        if (!cachePkms.Contains(obj))
            cachePkms.Add(obj);
    }

    /// <summary>
    /// Takes the oldest pooled object, or returns null when the pool is empty.
    /// </summary>
    public FightElvesControl PopCachePkm()
    {
        if (cachePkms.Count > 0)
        {
            var temp = cachePkms[0];
            cachePkms.RemoveAt(0);
            return temp;
        }
        return null;
    }

    /// <summary>
    /// Drops every callback, the actioner and any forced skill, then releases each creature and
    /// empties the team; the player is not usable for battle afterwards until a new team is added.
    /// </summary>
    public void Release()
    {
        cachePkms.Clear();
        forceSkill = null;
        actioner = null;
        applyActionEnd = null;
        startActionEnd = null;
        forceEnterActionEnd = null;
        for (int i = 0, imax = allPkms.Count; i < imax; i++)
            allPkms[i].Release();
        allPkms.Clear();
    }

    public void SetUpSceneIndex(int sceneIndex)
    {
        this.sceneIndex = sceneIndex;
    }

    /// <summary>
    /// Pushes this player's current sceneIndex to every creature; SetUpAllPkmSceneIndex is the only
    /// caller shown.
    /// </summary>
    private void SetUpPkmSceneIndex()
    {
        for (int i = 0, imax = allPkms.Count; i < imax; i++)
            allPkms[i].SetUpSceneIndex(sceneIndex);
    }

    /// <summary>
    /// Also passes the id to every creature, so it should run after the team is built or later
    /// creatures keep their old player id.
    /// </summary>
    public void SetUpPlayerId(int id)
    {
        playerId = id;
        for (int i = 0, imax = allPkms.Count; i < imax; i++)
            allPkms[i].SetUpPlayerId(id);
    }

    /// <summary>
    /// 强制技能
    /// </summary>
    public void SetForceSkill(int skillId, int inBagIndex, int lifeTime, int buffId)
    {
        // A new forced skill replaces any previous one without ending the previous buff;
        // CleanForceSkill is what ends a buff.
        forceSkill = new ForceSkill()
        {
            skillId = skillId,
            inBagIndex = inBagIndex,
            lifeTime = lifeTime,
            buffId = buffId
        };
    }

    /// <summary>
    /// 获得强制技能的buffId
    /// </summary>
    public int GetForceSkillBuffId()
    {
        // Returns -1 when there is no forced skill.
        if (forceSkill == null)
            return -1;
        return forceSkill.buffId;
    }

    /// <summary>
    /// 清除强制技能
    /// </summary>
    private bool CleanForceSkill()
    {
        // Ends the forced buff only on the first creature whose inBagIndex matches, then clears
        // the forced skill in every case. Returns whether there was a forced skill to clear.
        if (forceSkill != null)
        {
            for (int i = 0, imax = allPkms.Count; i < imax; i++)
            {
                BattlePkm bpm = allPkms[i];
                if (bpm.inBagIndex == forceSkill.inBagIndex)
                {
                    bpm.ForceEndBuffs(forceSkill.buffId);
                    break;
                }
            }
            forceSkill = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 监听UI上的按钮事件
    /// </summary>
    public void SetUpUIBtnsEvent(Panel_Fighting ui)
    {
        // Routes the fighting panel's five button callbacks to this player's handlers; StartAction
        // may later swap runawayClick for a different handler.
        ui.skillClick = ClickSkillBtn;
        ui.elvesClick = ClickElvesBtn;
        ui.recoverClick = ClickRecoverBtn;
        ui.catchClick = ClickCatchBtn;
        ui.runawayClick = ClickRunawayBtn;
    }

    private void ClickRunawayBtn()
    {
        // A creature that is not allowed to act turns any button press into a Pass action; this
        // check appears in every click handler.
        if (!actioner.actionAble)
        {
            SendPassBattleAction();
            return;
        }

        SendAction(new BattleAction()
        {
            player = this,
            mainAction = MainAction.Escape,
        });
    }

    private void ClickCatchBtn(int itemId)
    {
        if (!actioner.actionAble)
        {
            SendPassBattleAction();
            return;
        }

        SendAction(new BattleAction()
        {
            player = this,
            mainAction = MainAction.Capture,
            itemId = itemId
        });
    }

    /// <summary>
    /// Returns -1 when the item is refused, after logging why, and 0 when an action was sent,
    /// including a Pass. Every check reads the creature at Panel_Fighting.PkmIndex in allPkms, so
    /// that index must be valid for this player's team.
    /// </summary>
    private int ClickRecoverBtn(int itemId)
    {
        if (!actioner.actionAble)
        {
            SendPassBattleAction();
            return 0;
        }

        // Ordinary healing items are refused for a defeated creature, while item ids 3609 and 3616
        // follow the opposite rule in the next check and are refused while the creature is alive.
        if (itemId != 3609 && itemId != 3616 && Item.CheckItemType(itemId, ItemManager.AddHpItem) && allPkms[Panel_Fighting.PkmIndex].deaded)
        {
            BattleMsg.Log(string.Format(Localization.Get("k900088"), allPkms[Panel_Fighting.PkmIndex].pkmName), null);
            return -1;
        }
        if (itemId == 3609 || itemId == 3616)
        {
            if (Item.CheckItemType(itemId, ItemManager.AddHpItem) && !allPkms[Panel_Fighting.PkmIndex].deaded)
            {
                BattleMsg.Log(string.Format(Localization.Get("k900089"), allPkms[Panel_Fighting.PkmIndex].pkmName), null);
                return -1;
            }
        }
        if (Item.CheckItemType(itemId, ItemManager.AddHpItem) && allPkms[Panel_Fighting.PkmIndex].health == allPkms[Panel_Fighting.PkmIndex].maxHealth)
        {//使用加血道具 但是精灵血量满的
            BattleMsg.Log(Localization.Get("k5117"), null);
            return -1;
        }

        if (Item.CheckItemType(itemId, ItemManager.AddPPItem) && allPkms[Panel_Fighting.PkmIndex].CheckAllPPIsFull())
        {//使用加PP道具 但是精灵PP满的
            BattleMsg.Log(Localization.Get("k5119"), null);
            return -1;
        }

        // For abnormal-state items the item's target state decides: None is always refused, All
        // needs the creature to have some abnormal state, and any other value must match the
        // creature's current state exactly.
        if (Item.CheckItemType(itemId, ItemManager.removeAbnormalItem))
        {
            RemoveAbnormal removeitem = ItemManager.Instance.GetItem(itemId) as RemoveAbnormal;
            AbnormalState removeState = removeitem.GetTORemove();
            switch (removeState)
            {
                case AbnormalState.None:
                    BattleMsg.Log(string.Format(Localization.Get("k5120") + itemId), null);
                    return -1;
                case AbnormalState.All:
                    if (allPkms[Panel_Fighting.PkmIndex].abnormal == AbnormalState.None)
                    {
                        BattleMsg.Log(string.Format(Localization.Get("k5121")), null); //"当前精灵没有状态无需使用"
                        return -1;
                    }
                    break;
                default:
                    if (allPkms[Panel_Fighting.PkmIndex].abnormal != removeState)
                    {
                        BattleMsg.Log(string.Format(Localization.Get("k5122")), null); //"所选道具与受负面影响不符"
                        return -1;
                    }
                    break;
            }
        }
        // The item is aimed at the creature chosen in the panel, not necessarily at the current
        // actioner.
        SendAction(new BattleAction()
        {
            player = this,
            mainAction = MainAction.Item,
            itemId = itemId,
            actioner = allPkms[Panel_Fighting.PkmIndex].GetLeftPairTarget()

        });

        return 0;
    }

    private void ClickSkillBtn(int skillId, bool sceneLeft, int sceneIndex)
    {
        if (!actioner.actionAble)//禁用行动
        {
            // A left-side creature that cannot act gets actionAble restored when
            // SkillMissHitDeal.Instance.haxiBOOL is set, and the flag is cleared, but this click
            // still sends a Pass; the restored state only matters from the next turn on.
            if (actioner.teamLeft && SkillMissHitDeal.Instance.haxiBOOL)
            {
                actioner.actionAble = true;
                string txt = string.Format(Localization.Get("k5066"), actioner.pkmName);
                BattleMsg.Log(true, txt, null);
                SkillMissHitDeal.Instance.haxiBOOL = false;
            }
            SendPassBattleAction();
            return;
        }

        BattlePkm target = null;
        // The target is looked up by side and scene slot; if no living creature is there, target
        // stays null and the skill action is sent with a null target.
        BattlePkm.GetPkmInSceneNotDeaded(sceneLeft, sceneIndex, out target);//目标精灵
        SendAction(GenerateSkillAction(target, skillId));
    }

    private void ClickElvesBtn(int inBagIndex)
    {
        // The creature is found by player id, side and bag slot; a missing creature logs a warning
        // and sends a Pass instead.
        BattlePkm bpm = BattlePkm.GetPkmInTeam(playerId, teamLeft, inBagIndex);

        if (bpm != null)
        {
            // During a forced switch the choice is completed even if the current actioner cannot
            // act, because a forced switch does not depend on actionAble.
            if (forceSelect)
            {
                ForceEnterActionEnd(GenerateEnterAction(bpm));
                return;
            }

            if (!actioner.actionAble)
            {
                SendPassBattleAction();
                return;
            }
            SendAction(new BattleAction()
            {
                player = this,
                mainAction = MainAction.Switch,
                actioner = actioner.GetLeftPairTarget(),
                target = bpm.GetLeftPairTarget()
            });
        }
        else
        {
            Debug.LogWarning(string.Format("[Error] inBagIndex = {0}", inBagIndex));
            SendAction(GeneratePassAction());
        }
    }

    /// <summary>
    /// 失败了吗
    /// </summary>
    public bool IsLoser()
    {
        // A player with no creatures counts as a loser; otherwise the player loses only when every
        // owned creature is defeated.
        List<BattlePkm> owneds = GetOwned();
        int imax = owneds.Count;
        if (imax > 0)
        {
            for (int i = 0; i < imax; i++)
            {
                if (!owneds[i].deaded)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 拥有的所有精灵
    /// </summary>
    public List<BattlePkm> GetOwned()
    {
        // Returns a new list each call, so callers can change it without touching allPkms; the
        // creature objects themselves are shared.
        List<BattlePkm> cs = new List<BattlePkm>();
        cs.AddRange(allPkms);
        return cs;
    }

    /// <summary>
    /// 当前可活动精灵
    /// </summary>
    public List<BattlePkm> GetCurrent()
    {
        List<BattlePkm> cs = new List<BattlePkm>();
        List<BattlePkm> owns = GetOwned();
        for (int i = 0, imax = owns.Count; i < imax; i++)
        {
            BattlePkm bp = owns[i];
            // A creature counts as current only when it is out of the bag and not defeated.
            if (!bp.inBag && !bp.deaded)
                cs.Add(bp);
        }
        return cs;
    }

    /// <summary>
    /// Picks the first creature in team order that is not defeated as the actioner and returns an
    /// Enter action for it. Returns false with ac null when every creature is defeated or the team
    /// is empty.
    /// </summary>
    public bool InitCurrent(out BattleAction ac)
    {
        ac = null;
        actioner = null;
        List<BattlePkm> owns = GetOwned();
        for (int i = 0, imax = owns.Count; i < imax; i++)
        {
            BattlePkm bp = owns[i];
            if (!bp.deaded)
            {
                actioner = bp;
                break;
            }
        }

        if (actioner == null)
        {
            return false;
        }

        ac = new BattleAction();
        ac.mainAction = MainAction.Enter;
        ac.player = this;
        ac.actioner = actioner.GetLeftPairTarget();
        return true;
    }

    /// <summary>
    /// Safe to call with no actioner: the Pass action then carries a null actioner.
    /// </summary>
    private BattleAction GeneratePassAction()
    {
        return new BattleAction()
        {
            player = this,
            mainAction = MainAction.Pass,
            actioner = actioner == null ? null : actioner.GetLeftPairTarget()
        };
    }

    private BattleAction GenerateEnterAction(BattlePkm actioner)
    {
        return new BattleAction()
        {
            player = this,
            mainAction = MainAction.Enter,
            actioner = actioner.GetLeftPairTarget()
        };
    }

    /// <summary>
    /// mainAction is not set here, so the action keeps whatever default BattleAction gives it. The
    /// actioner must already be set.
    /// </summary>
    private BattleAction GenerateSkillAction(BattlePkm target, int skillId)
    {
        return new BattleAction()
        {
            player = this,
            actioner = actioner.GetLeftPairTarget(),
            target = target == null ? null : target.GetLeftPairTarget(),
            skillId = skillId
        };
    }

    /// <summary>
    /// Makes the first creature out on the field and not defeated the actioner; returns false and
    /// leaves the old actioner in place when there is none.
    /// </summary>
    public bool ResetActioner()
    {
        var currs = GetCurrent();
        if (currs.Count != 0)
        {
            actioner = currs[0];
            return true;
        }
        return false;
    }

    public void StartAction(System.Action<BattleAction> callback)
    {
        startActionEnd = callback;
        StartAction();
    }

    /// <summary>
    /// Stores the callback, passes this turn at once and ends any forced skill along with its buff.
    /// </summary>
    public void SkipAction(System.Action<BattleAction> callback)
    {
        startActionEnd = callback;
        SendAction(GeneratePassAction());
        CleanForceSkill();
    }

    private void StartAction()
    {
        // A forced skill only applies to the creature it was set on; if another creature is
        // acting, its buff is ended and the forced skill cleared before anything else.
        if (forceSkill != null && forceSkill.inBagIndex != actioner.inBagIndex)
            CleanForceSkill();

        switch (mode)
        {
            case PlayerMode.SELF:
                {
                    if (forceSkill != null)
                    {
                        // Example: lifeTime 2 sends the forced skill and drops to 1; the next turn
                        // sends it again, drops to 0 and clears it. A forced skill found with
                        // lifeTime 0 is cleared and the turn falls through to the normal menu.
                        if (forceSkill.lifeTime > 0)
                        {
                            forceSkill.lifeTime--;
                            SendAction(GenerateSkillAction(null, forceSkill.skillId));
                            if (forceSkill.lifeTime == 0)
                                forceSkill = null;
                            return;
                        }
                        forceSkill = null;
                    }

                    // Past this point the SELF player chooses through the panel: all lists are
                    // refreshed, button states are set, and the choice arrives later through a
                    // click handler.
                    forceSelect = false;
                    var ui = Panel_Fighting.Instance;
                    List<ItemData> catchItems = null;
                    List<string> catchIcons = null;
                    Item.GetItemsInBattle(true, out catchItems, out catchIcons);
                    ui.UpdateCatchList(catchItems, catchIcons);

                    List<ItemData> recoverItems = null;
                    List<string> recoverIcons = null;
                    Item.GetItemsInBattle(false, out recoverItems, out recoverIcons);
                    ui.UpdateRecoverList(recoverItems, recoverIcons);

                    List<UIPkmInBag> bagIcons = null;
                    List<string> bagFrames = null;
                    BattlePkm.GetSelfsUIInBag(out bagIcons, out bagFrames);
                    ui.UpdateElvesList(bagIcons, bagFrames);

                     // The panel receives Clone() results of the actioner's skills instead of the
                     // actioner's own list entries.
                     List<SkillData> skillCopies = new List<SkillData>();
                    for (int i = 0, imax = actioner.skills.Count; i < imax; i++)
                    {
                         skillCopies.Add(actioner.skills[i].Clone());
                    }

                    List<BattlePkm> bps = BattlePkm.GetAllPkms(false, false,false);

                    // Attribute ids are passed to the skill list only when GetAllPkms returns
                    // exactly one creature; otherwise null is passed.
                    if (bps.Count != 1)
                    {
                        ui.UpdateSkillList(actioner, skillCopies, null);
                    }
                    else
                    {
                        List<int> attrIdList = new List<int>();
                        attrIdList.Add(bps[0].attribute);
                        attrIdList.Add(bps[0].attribute2);
                        ui.UpdateSkillList(actioner, skillCopies, attrIdList);
                    }

                    // notTrainer is true only in FieldMonster battles; it controls whether
                    // catching and running away are offered and whether the no-PP escape rule
                    // below applies.
                    bool notTrainer = MonoSingleton<BattleMgr>.Instance.mode == BattleMode.FieldMonster;

                    if (canCatchBtn)
                    {
                        ui.SetSelectBtnState(FSelectType.Catch, true, false);
                    }
                    else
                    {
                        ui.SetSelectBtnState(FSelectType.Catch, notTrainer, false);
                    }

                    // When EquipmentBuff.isCanClickFightBtn is false, Fight is disabled for this
                    // one turn and the flag is set back to true, so the next turn offers Fight
                    // again.
                    if (EquipmentBuff.isCanClickFightBtn)
                    {
                        ui.SetSelectBtnState(FSelectType.Recover, true, false);
                        ui.SetSelectBtnState(FSelectType.Runaway, notTrainer, false);
                        ui.SetSelectBtnState(FSelectType.Elves, true, false);
                        ui.SetSelectBtnState(FSelectType.Fight, true, true);


                    }
                    else
                    {
                        ui.SetSelectBtnState(FSelectType.Recover, true, true);
                        ui.SetSelectBtnState(FSelectType.Runaway, notTrainer, false);
                        ui.SetSelectBtnState(FSelectType.Elves, true, false);
                        ui.SetSelectBtnState(FSelectType.Fight, false, false);
                        EquipmentBuff.isCanClickFightBtn = true;
                    }

                    var gameMode = MonoSingleton<BattleMgr>.Instance.mode;
                    if (gameMode == BattleMode.Story|| gameMode == BattleMode.NPC || gameMode == BattleMode.GodMonster || gameMode == BattleMode.CopyBoss)
                    {
                        ui.SetSelectBtnState(FSelectType.Runaway, true, true); //剧情战斗，不允许逃跑，精灵耗尽后才能逃跑
                    }
                    // In battles other than FieldMonster, the player can get stuck when no living
                    // creature has PP and no PP medicine with amount above 0 is among the recovery
                    // items. In that case the run-away button is turned on and rewired to defeat
                    // the whole team and pass.
                    if (!notTrainer)
                    {
                        bool noPP = true;
                        // The array is captured by the lambda below, so a later click acts on the
                        // team as it was when this turn started.
                        BattlePkm[] bpms = allPkms.ToArray();
                        for (int i = 0, imax = bpms.Length; i < imax; i++)
                        {
                            if (!bpms[i].deaded && bpms[i].HasPP())
                            {
                                noPP = false;
                                break;
                            }
                        }

                        if (noPP)
                        {
                            for (int i = 0, imax = recoverItems.Count; i < imax; i++)
                            {
                                ItemData idata = recoverItems[i];
                                if (idata.amount > 0 && idata.Get() is PPMedicine)
                                {
                                    noPP = false;
                                    break;
                                }
                            }
                        }
                        if (noPP)
                        {
                            ui.runawayClick = () =>
                            {
                                for (int i = 0, imax = bpms.Length; i < imax; i++)
                                {
                                    BattlePkm bpm = bpms[i];
                                    // Health is lowered by each creature's full maxHealth, so
                                    // every creature ends up at or below zero health; the battle
                                    // code then sees the player as lost.
                                    bpm.ChangeHealth(-(int)bpm.maxHealth);
                                }
                                SendAction(new BattleAction()
                                {
                                    player = this,
                                    mainAction = MainAction.Pass,
                                    actioner = actioner == null ? null : actioner.GetLeftPairTarget()
                                });
                            };
                            // This comes after the story-mode override above, so in a stuck story
                            // battle running away is allowed with this handler. ui.runawayClick
                            // stays replaced until SetUpUIBtnsEvent assigns it again.
                            ui.SetSelectBtnState(FSelectType.Runaway, true, false);
                        }
                    }
                    ui.ShowSelectPanel(true);
                    break;
                }
            default:
                {
                    // passStart only decides whether CleanForceSkill runs at the end; it is set
                    // when the actioner cannot act, cannot use skills, or GetPkmSize for the other
                    // side returns 0.
                    bool passStart = false;
                    if (!actioner.actionAble
                        || !actioner.skillAble
                        || BattlePkm.GetPkmSize(!teamLeft, false, false) == 0)
                        passStart = true;

                    if (forceSkill != null)
                    {
                        // Same countdown as the SELF branch, except that a forced skill found with
                        // lifeTime 0 is dropped and an AI-chosen skill is sent in the same turn.
                        if (forceSkill.lifeTime > 0)
                        {
                            forceSkill.lifeTime--;
                            SendAction(GenerateSkillAction(null, forceSkill.skillId));
                            if (forceSkill.lifeTime == 0)
                                forceSkill = null;
                        }
                        else
                        {
                            forceSkill = null;
                            SendAction(GenerateSkillAction(null, actioner.SelectNextSkill().hashId));
                        }
                    }
                    else
                    {
                        // Without a forced skill the battle mode can replace the AI's skill choice
                        // with a special move; passStart is then always set, but CleanForceSkill
                        // has nothing to clear.
                        bool useAISkill = true;
                        switch (MonoSingleton<BattleMgr>.Instance.mode)
                        {
                            case BattleMode.GodMonster:
                                {
                                    // When the creature needs it, skill 1160 is sent instead of an
                                    // AI skill. This check and the stat boost below are
                                    // independent, so both can happen in one turn.
                                    if (actioner.needUseSkill_1160)
                                    {
                                        ApplySkill_1160();
                                        useAISkill = false;
                                    }
                                    if (actioner.hashId == 10207)//元素靶子
                                    {
                                        actioner.AddAttackAndDef(5, 1.05f);
                                    }
                                    break;
                                }
                            case BattleMode.FieldMonster:
                                {
                                    // Only rare field encounters try to flee; a failed attempt
                                    // falls through to a normal AI skill.
                                    if (MapManager.Instance.rare && RareElvesRunAway())
                                    {
                                        useAISkill = false;
                                    }
                                    break;
                                }
                            default:
                                {
                                    // In other modes an AI creature flagged by needUseHpItem uses
                                    // a healing item instead of a skill.
                                    if (actioner.needUseHpItem)
                                    {
                                        ApplyUseItem_3008();
                                        useAISkill = false;
                                    }
                                    break;
                                }
                        }
                        if (useAISkill)
                        {
                            SendAction(GenerateSkillAction(null, actioner.SelectNextSkill().hashId));
                        }
                        passStart = true;
                    }
                    if (passStart)
                        CleanForceSkill();
                    break;
                }
        }
    }

    /// <summary>
    /// The flee chance is the area rate for the current turn count plus BattleDataMgr.runAWayNum,
    /// compared with Random.value, which lies between 0 and 1. Example: a total of 0.3 flees in
    /// about 30% of turns, and a total of 1 or more always flees.
    /// </summary>
    private bool RareElvesRunAway()
    {
        bool result = false;
        var gameArea = TransferManager.Instance.currGameArea;
        var pkmMgr = PokemonMgr.Instance;

        float escapeRate = pkmMgr.ElvesRunWayRate(gameArea, MonoSingleton<BattleMgr>.Instance.turns) + BattleDataMgr.runAWayNum;//回合数 sn2555 VIP特权 
        if (escapeRate >= Random.value)
        {
            SendAction(new BattleAction()
            {
                player = this,
                mainAction = MainAction.Escape,
                actioner = actioner.GetLeftPairTarget()
            });
            // A successful escape clears the map's rare flag, so no later turn attempts it again.
            MapManager.Instance.rare = false;
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    //血枯必杀
    private void ApplySkill_1160()
    {
        // Sends skill 1160 with no explicit target and shows the dying message on the panel.
        SendAction(GenerateSkillAction(null, 1160));
        Panel_Fighting.Instance.ShowDieingMessage();
    }

    /// <summary>
    /// The use counter on the creature is raised before the item action is sent, whether or not the
    /// item later takes effect.
    /// </summary>
    private void ApplyUseItem_3008()
    {
        //标记自己
        actioner.AddUsedHpItemTimes();

        SendAction(new BattleAction()
        {
            player = this,
            mainAction = MainAction.Item,
            itemId = 3008, // 小血瓶
            actioner = actioner.GetLeftPairTarget()
        });
    }

    private void SendPassBattleAction()
    {
        SendAction(GeneratePassAction());
    }

    /// <summary>
    /// Delivers the action to whatever callback StartAction or SkipAction set last; forced switches
    /// go through ForceEnterActionEnd instead.
    /// </summary>
    private void SendAction(BattleAction ba)
    {
        if (startActionEnd != null)
            startActionEnd(ba);
    }

    /// <summary>
    /// Stores a separate callback for a switch the player must make, for example after the active
    /// creature falls. SELF players get a panel with only the creature list enabled, and the choice
    /// returns through ClickElvesBtn while forceSelect is set.
    /// </summary>
    public void ForceEnterAction(System.Action<BattleAction> callback)
    {
        forceEnterActionEnd = callback;

        switch (mode)
        {
            case PlayerMode.SELF:
                {
                    forceSelect = true;
                    var ui = Panel_Fighting.Instance;
                    BattleMsg.Log(true, Localization.Get("k5123"), null);

                    List<UIPkmInBag> bagIcons = null;
                    List<string> bagFrames = null;
                    BattlePkm.GetSelfsUIInBag(out bagIcons, out bagFrames);
                    ui.UpdateElvesList(bagIcons, bagFrames);


                    ui.SetSelectBtnState(FSelectType.Catch, false, false);
                    ui.SetSelectBtnState(FSelectType.Fight, false, false);
                    ui.SetSelectBtnState(FSelectType.Recover, false, false);
                    ui.SetSelectBtnState(FSelectType.Runaway, false, false);
                    ui.SetSelectBtnState(FSelectType.Elves, true, true);
                    ui.ShowSelectPanel(true);
                    break;
                }
            default:
                {
                    // Non-SELF players enter the first creature in team order that is in the bag
                    // and not defeated; if none exists, a warning is logged and a Pass is sent so
                    // the battle can continue.
                    bool has = false;
                    List<BattlePkm> owns = GetOwned();
                    for (int i = 0, imax = owns.Count; i < imax; i++)
                    {
                        BattlePkm bp = owns[i];
                        if (bp.inBag && !bp.deaded)
                        {
                            ForceEnterActionEnd(GenerateEnterAction(bp));
                            has = true;
                            break;
                        }
                    }
                    if (!has)
                    {
                        Debug.LogWarning("[Error] 全部精灵阵亡？");
                        ForceEnterActionEnd(GeneratePassAction());
                    }
                }
                break;
        }
    }

    private void ForceEnterActionEnd(BattleAction ba)
    {
        if (forceEnterActionEnd != null)
        {
            forceEnterActionEnd(ba);
        }
    }

    private void ApplyActionEnd()
    {
        if (applyActionEnd != null)
            applyActionEnd();
    }

    /// <summary>
    /// 需要提示切换精灵
    /// </summary>
    public bool NeedEnterAction()
    {
        // True only when nothing is active on the field and at least one creature still waits
        // alive in the bag. If a creature is still active, the answer is false regardless of the
        // bag.
        List<BattlePkm> cus = GetCurrent();
        int imax = cus.Count;
        if (imax == 0)
        {
            List<BattlePkm> owns = GetOwned();
            imax = owns.Count;
            for (int i = 0; i < imax; i++)
            {
                BattlePkm bp = owns[i];
                if (bp.inBag && !bp.deaded)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 血量球状态
    /// 1:存活 2:阵亡 3:空位置
    /// </summary>
    public int[] GetPokemonBallStates()
    {
        // Slots follow team order. Example: three creatures with the second defeated give 1, 2, 1,
        // and every later slot gets 3. Creatures beyond GameData.MaxPokemonInBag are not reported.
        int[] states = new int[GameData.MaxPokemonInBag];
        List<BattlePkm> bps = GetOwned();
        int i = 0;
        int imax = bps.Count;
        for (; i < GameData.MaxPokemonInBag; i++)
            states[i] = i < imax ? (bps[i].deaded ? 2 : 1) : 3;
        return states;
    }
}
