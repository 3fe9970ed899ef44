using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One save: the player, the party and storage, the bag, currencies, quest progress and the load
/// state of every NPC and map object. Only the fields are written to the save file (JCUtils).
/// </summary>
[Serializable]
public class GameData
{
    public const int MaxPokemonInBag = 6;

    // 存档信息
    public string fileName = string.Empty;
    public string date = string.Empty;
    public string version = string.Empty;

    // 玩家
    public string playerName = string.Empty;
    public string rivalName = string.Empty;
    public PlayerType mType;
    public MapAreaType mapType;
    public GameAreaType areaType;
    public int x;
    public int y;
    public RoleDir dir = RoleDir.down;
    public HenchmanLoadData henchman;
    public AreaRestrict areaRestrict = new AreaRestrict();
    public FastTravelPoint quickRetuenPos;
    public int noEncountCount;

    // 货币 (GameDataUtil keeps their shadow copies)
    public int gold;
    public int diamond;
    public int gamecenterTicket;

    // 精灵与背包
    public List<PokemonData> pokemons = new List<PokemonData>();
    public List<PokemonData> store = new List<PokemonData>();
    public List<ItemData> items = new List<ItemData>();
    public List<ItemData> equipItems = new List<ItemData>();
    public int exp2;
    public int randomTimes;
    public List<int> dazaoTimes = new List<int>();
    /// <summary>The farm plots' state (FruitLandMgr).</summary>
    public List<FruitLandData> fruitLands = new List<FruitLandData>();

    // 任务
    public List<MissionData> missions = new List<MissionData>();
    public int missionTargetId = -1;

    // NPC与地图物件
    public List<NPCLoadData> taskNpcLoadData = new List<NPCLoadData>();
    public List<NPCLoadData> allNpcLoadData = new List<NPCLoadData>();
    public List<ItemLoadData> itemLoadData = new List<ItemLoadData>();
    public List<NPCSavData> npcAreaPoints = new List<NPCSavData>();
    public FightClubData FightClub = new FightClubData();

    // 光环道具 (RoleBfx): the rank effects running on the map and the steps they have left
    public List<RankTypeCount> listRTC = new List<RankTypeCount>();
    public RankTypeCount Yatk = RankTypeCount.Reset;
    public RankTypeCount Ydef = RankTypeCount.Reset;
    public RankTypeCount Yexp = RankTypeCount.Reset;
    public int atkItemCount;
    public int defItemCount;
    public int expCount;

    // 玩法记录
    public TSLayerData tsLayerData = new TSLayerData { maxLayer = 1 };
    public int currentFloor_windCity;
    public bool isPassWindCity;
    public bool isCanClickTiaoheJiqi;
    public bool isHasSilkworm;
    public bool isUseCeleStone;
    public bool GiftReset;
    public List<int> GiftID = new List<int>();
    public string CurrdataClick = string.Empty;
    public string CurrdataTime = string.Empty;

    // 租借精灵 (not saved: the party is put back before the rental ends)
    [NonSerialized] public bool isUsePkmRentToFighting;
    [NonSerialized] public int pkmRentIndex;
    [NonSerialized] public Dictionary<int, int> changePkmIndex = new Dictionary<int, int>();
    [NonSerialized] private List<PokemonData> bagBeforeRent;

    #region 存档流程
    /// <summary>
    /// A new game: empty lists, the current version, no quest waiting.
    /// </summary>
    public void AfterCreate()
    {
        version = Application.version;
        missionTargetId = -1;
        dir = RoleDir.down;
    }

    /// <summary>
    /// Collects what lives in the running game into the fields and stamps the date.
    /// </summary>
    public void BeforeSave()
    {
        date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        version = Application.version;
        PlayerControl player = PlayerControl.Instance;
        if (player != null)
        {
            x = player.tX;
            y = player.tY;
            dir = player.roleDir;
            henchman = null;
            NPCBase h = player.henchman;
            if (h != null)
            {
                henchman = new HenchmanLoadData { key = h.nameKey, mapArea = h.fixedData.mapArea, gameArea = h.fixedData.gameArea, x = h.tX, y = h.tY, dir = h.roleDir };
            }
        }
        if (RoleManager.Instance != null)
        {
            npcAreaPoints = RoleManager.Instance.GetAreaNPCPoints(mapType, areaType);
        }
        if (MonoSingleton<MissionManager>.HasInstance)
        {
            MonoSingleton<MissionManager>.Instance.GetData(out missions, out missionTargetId);
        }
        // A rented creature never goes into the file: the own party is written instead.
        SwapRentedParty();
    }

    /// <summary>
    /// Undoes what BeforeSave changed for the file only (the party in use during a rental).
    /// </summary>
    public void AfterSave()
    {
        SwapRentedParty();
    }

    // During a rental: the party in use and the own party kept in bagBeforeRent change places.
    private void SwapRentedParty()
    {
        if (isUsePkmRentToFighting && bagBeforeRent != null)
        {
            List<PokemonData> inUse = pokemons;
            pokemons = bagBeforeRent;
            bagBeforeRent = inUse;
        }
    }

    /// <summary>
    /// Brings a loaded save up to this version (the version steps in order), then hands its quest
    /// progress to the mission manager and asks for the saved NPC positions.
    /// </summary>
    public void AfterLoad()
    {
        foreach (KeyValuePair<string, Action> step in UpgradeSteps())
        {
            if (IsOlder(step.Key))
            {
                step.Value();
            }
        }
        version = Application.version;

        if (MonoSingleton<MissionManager>.HasInstance)
        {
            MonoSingleton<MissionManager>.Instance.SetData(missions, missionTargetId);
        }
        if (RoleManager.Instance != null)
        {
            RoleManager.Instance.npcLoadSave = true;
        }
    }
    // The data changes of each version, in order.
    private List<KeyValuePair<string, Action>> UpgradeSteps()
    {
        return new List<KeyValuePair<string, Action>>
        {
            new KeyValuePair<string, Action>("2.1.0", () =>
            {
                Mission_M_53_2.Upgrade_2_1_0();
                Mission_S_29_1.Upgrade_2_1_0();
            }),
            new KeyValuePair<string, Action>("2.1.4", Mission_M_54_1.Upgrade_2_1_4),
            new KeyValuePair<string, Action>("2.2.0", Mission_M_54_2.Upgrade_2_2_0),
            new KeyValuePair<string, Action>("2.2.1", Mission_M_54_2.Upgrade_2_2_1),
            new KeyValuePair<string, Action>("2.3.0", Mission_M_64_1.Upgrade_2_3_0),
            new KeyValuePair<string, Action>("2.3.2", Mission_M_65_1.Upgrade_2_3_2),
            new KeyValuePair<string, Action>("2.3.3", Mission_M_64_1.Upgrade_2_3_3),
            new KeyValuePair<string, Action>("2.4.6", Mission_M_52_2.Upgrade_2_4_6),
            new KeyValuePair<string, Action>("2.5.0", Mission_M_62_1.Upgrade_2_5_0),
            new KeyValuePair<string, Action>("2.5.1", DataManager.Upgrade_2_5_1),
            new KeyValuePair<string, Action>("2.6.1", () => DataManager.Upgrade_2_6_1(this)),
            new KeyValuePair<string, Action>("2.7.0", () => Mission_M_61_1.FixBugs_2_7_0(this)),
            new KeyValuePair<string, Action>("2.8.0", () => DataManager.Upgrade_2_8_0(this)),
        };
    }

    /// <summary>
    /// True when the save was written by a version before v (a save with no version is older than
    /// every step).
    /// </summary>
    private bool IsOlder(string v)
    {
        Version saved;
        if (!Version.TryParse(version, out saved))
        {
            return true;
        }
        return saved < new Version(v);
    }
    #endregion

    #region NPC与物件加载信息
    public NPCLoadData GetTaskNPCLoadData(string key)
    {
        return taskNpcLoadData.Find(d => d.key == key);
    }

    public void SetTaskNPCLoadData(NPCLoadData data)
    {
        Put(taskNpcLoadData, d => d.key == data.key, data);
    }

    /// <summary>
    /// By key alone: the entry in the current game area first, else the first with the key.
    /// </summary>
    public NPCLoadData GetNPCLoadData(string key)
    {
        return GetNPCLoadData(key, areaType) ?? allNpcLoadData.Find(d => d.key == key);
    }

    public NPCLoadData GetNPCLoadData(string key, GameAreaType area)
    {
        return allNpcLoadData.Find(d => d.key == key && d.areaType == area);
    }

    public void SetNPCLoadData(NPCLoadData data)
    {
        Put(allNpcLoadData, d => d.key == data.key && d.areaType == data.areaType, data);
    }

    public ItemLoadData GetItemLoadData(int hashId, MapAreaType map, GameAreaType area)
    {
        return itemLoadData.Find(d => d.hashId == hashId && d.mapType == map && d.areaType == area);
    }

    public void SetItemLoadData(ItemLoadData data)
    {
        Put(itemLoadData, d => d.hashId == data.hashId && d.mapType == data.mapType && d.areaType == data.areaType, data);
    }

    // The entry that is the same as data is replaced by it; with none, data is added.
    private static void Put<T>(List<T> list, Predicate<T> same, T data)
    {
        int i = list.FindIndex(same);
        if (i >= 0)
        {
            list[i] = data;
        }
        else
        {
            list.Add(data);
        }
    }
    #endregion

    #region 货币
    public int GetGold()
    {
        return GameDataUtil.GetGold();
    }

    public bool ChangeGold(int amount)
    {
        return GameDataUtil.ChangeGold(amount);
    }

    public int GetDiamond()
    {
        return GameDataUtil.GetDiamond();
    }

    public bool ChangeDiamond(int amount)
    {
        return GameDataUtil.ChangeDiamond(amount);
    }
    #endregion

    #region 玩家
    public string GetPlayerIconName()
    {
        return "icon_player_" + mType.ToString().ToLower();
    }

    /// <summary>
    /// Counts down the steps left without wild encounters, stopping at 0.
    /// </summary>
    public void SubNoEncountCount(int count)
    {
        noEncountCount = Mathf.Max(0, noEncountCount - count);
    }

    public bool IsPassWindCity()
    {
        return isPassWindCity;
    }
    #endregion

    #region 精灵
    public List<PokemonData> GetPokemons()
    {
        return pokemons;
    }

    public List<PokemonData> GetStore()
    {
        return store;
    }

    public PokemonData GetPokemon(int index)
    {
        return index >= 0 && index < pokemons.Count ? pokemons[index] : null;
    }

    public List<string> GetPokemonIconNames()
    {
        List<string> names = new List<string>();
        foreach (PokemonData pd in pokemons)
        {
            string icon = pd.GetDatabase().icon;
            if (!names.Contains(icon))
            {
                names.Add(icon);
            }
        }
        return names;
    }

    public bool IsFullPokemonInBag()
    {
        return pokemons.Count >= MaxPokemonInBag;
    }

    public void ResetAllHpAndPP()
    {
        foreach (PokemonData pd in pokemons)
        {
            pd.ResetHpAndPP();
        }
    }

    /// <summary>
    /// Swaps party slot bagIndex with storage slot storeIndex. A slot past the party's end takes
    /// the stored creature into the party. False when the indices are out of range.
    /// </summary>
    public bool SwapPokemonFromStore(int bagIndex, int storeIndex)
    {
        if (storeIndex < 0 || storeIndex >= store.Count || bagIndex < 0)
        {
            return false;
        }
        PokemonData fromStore = store[storeIndex];
        if (bagIndex >= pokemons.Count)
        {
            if (IsFullPokemonInBag())
            {
                return false;
            }
            store.RemoveAt(storeIndex);
            pokemons.Add(fromStore);
            return true;
        }
        store[storeIndex] = pokemons[bagIndex];
        pokemons[bagIndex] = fromStore;
        return true;
    }

    /// <summary>
    /// The creature (in the party or in storage) that holds data, or null.
    /// </summary>
    public PokemonData TryGetEquipTarget(ItemData data)
    {
        PokemonData pd = pokemons.Find(p => p.IsEquipping(data));
        return pd ?? store.Find(p => p.IsEquipping(data));
    }
    #endregion

    #region 租借精灵
    /// <summary>
    /// false: keeps a copy of the own party before a rental; true: puts that party back.
    /// </summary>
    public void ResetPokemonBag(bool restore)
    {
        if (!restore)
        {
            bagBeforeRent = new List<PokemonData>(pokemons);
            changePkmIndex.Clear();
        }
        else if (bagBeforeRent != null)
        {
            pokemons = bagBeforeRent;
            bagBeforeRent = null;
            changePkmIndex.Clear();
        }
    }

    public bool TakePokemonFromRentOtherPlayer(PokemonData pd)
    {
        if (pd == null || IsFullPokemonInBag())
        {
            return false;
        }
        pokemons.Add(pd);
        return true;
    }

    public void ChangeNetPokemons(int index, PokemonData pd)
    {
        if (index >= 0 && index < pokemons.Count)
        {
            pokemons[index] = pd;
        }
    }

    public void ToChangePkmIndex(int index, int playerId)
    {
        changePkmIndex[index] = playerId;
    }
    #endregion

    #region 背包
    public bool HasItem(int hashId)
    {
        return GetItemAmount(hashId, false) > 0;
    }

    /// <summary>
    /// The bag's first item that changes a creature's nature (a ConversionFruit), or null.
    /// </summary>
    public ItemData GetTemperItem()
    {
        return items.Find(i => i.amount > 0 && i.Get() is ConversionFruit);
    }

    public bool HasTemperItems()
    {
        return GetTemperItem() != null;
    }

    public List<ItemData> GetItems(ItemType type)
    {
        return items.FindAll(i => i.GetItemType() == type);
    }

    /// <summary>
    /// The amount in the bag; with includeEquipped, the items held by creatures count too.
    /// </summary>
    public int GetItemAmount(int hashId, bool includeEquipped)
    {
        int amount = 0;
        foreach (ItemData item in items)
        {
            if (item.hashId == hashId)
            {
                amount += item.amount;
            }
        }
        if (includeEquipped)
        {
            foreach (PokemonData pd in pokemons)
            {
                if (pd.equipItem != null && pd.equipItem.hashId == hashId)
                {
                    amount++;
                }
            }
        }
        return amount;
    }

    /// <summary>
    /// Adds (or with a negative count removes) items; an entry that reaches 0 leaves the bag. A
    /// removal larger than the amount held is refused.
    /// </summary>
    public bool UpdateItemAmount(int hashId, int count)
    {
        ItemData item = items.Find(i => i.hashId == hashId);
        int have = item != null ? item.amount : 0;
        if (have + count < 0)
        {
            return false;
        }
        if (item == null)
        {
            if (count == 0)
            {
                return true;
            }
            item = new ItemData { hashId = hashId, abilityList = new List<int>(), indexList = new List<int>() };
            items.Add(item);
        }
        item.amount += count;
        if (item.amount <= 0)
        {
            items.Remove(item);
        }
        return true;
    }
    #endregion
}
