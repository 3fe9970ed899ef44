/*
 * Keeps the list of save slots and the game state now in play, and moves that state between memory
 * and JSON files in a save folder. Init must run first: it creates the folder and reads the index
 * file into infoList, where list position 0 is the newest save and each entry's _index names its
 * data file. SaveData, ReplaceData and DeleteData change infoList and then rewrite the whole index
 * file. Every path that makes or loads a GameData calls CheckLoadData, which matches the saved NPC
 * and item states against the NPCs and items that exist now. BeforeSave and AfterSave wrap each
 * serialization of currData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 存档管理器,负责存档的读取、保存、覆盖与删除
/// </summary>
public class DataManager
{

    private static DataManager _instance;
    /// <summary>
    /// Stays null until Init runs, so any method that reads it before Init will throw.
    /// </summary>
    private List<GameDataInfo> infoList;
    private string indexURL;
    private string rootURL;
    /// <summary>
    /// Builds nothing; all setup happens in Init.
    /// </summary>
    public DataManager()
	{
    }
    public static DataManager I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DataManager();
            }
            return _instance;
        }
    }
    public GameData currData { get; private set; }
    /// <summary>
    /// Position of the loaded save in infoList, or -1 when currData matches no listed slot.
    /// </summary>
    public int currIndex { get; private set; }
    public void Init()
    {
        infoList = new List<GameDataInfo>();
        currIndex = -1;
        // Set for the whole process before any save is read; it changes how the Mono runtime
        // serializes.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

        rootURL = Paths.savePath + "Save";
        if (!Directory.Exists(rootURL))
        {
            Directory.CreateDirectory(rootURL);
        }
        indexURL = Paths.savePath + "Save/index.unity3d";

        // A missing or empty index file is a first run and leaves the list empty.
        if (!File.Exists(indexURL))
            return;

        string idxJson = FileUtils.ReadAllText(indexURL);
        if (string.IsNullOrEmpty(idxJson))
            return;
		try
		{
			infoList = JsonConvert.DeserializeObject<List<GameDataInfo>>(idxJson);
		}
		catch (Exception e)
		{
			// If the index cannot be parsed, the list starts empty; data files already on disk
			// stay there but are no longer listed.
			Debug.LogWarning(e.Message);
			infoList = new List<GameDataInfo>();
		}
    }

    string MakeDataURL(int index)
    {
        // Names files by the stable file number _index, not by list position, so reordering
        // infoList never renames a file.
        return string.Format("{0}Save/gdata_{1}.unity3d", Paths.savePath, index);
    }

    #region 存档数据操作
    //最小的未被使用的正整数
    int MakeDataIndex()
    {
        // Collects the file numbers in use and counts up from 1 to the first free one; with used
        // {1, 2, 4} the result is 3, and with an empty list it is 1.
        List<int> usedList = new List<int>();
        for (int i = 0, iMax = infoList.Count; i < iMax; i++)
        {
            usedList.Add(infoList[i]._index);
        }
        int index = 1;
        while (usedList.Contains(index))
        {
            index++;
        }
        return index;
    }

    public int Size()
    {
        return infoList.Count;
    }
    //判断index位置有无数据
    public bool HasData(int index)
    {
        // Checks a list position, not a file number; -1 and Size() both give false.
        return index >= 0 && index < infoList.Count;
    }

    public bool DeleteData(int index)
    {
        if (!HasData(index))
        {
            Debug.LogWarning("[Error] index = " + index);
            return false;
        }
        GameDataInfo info = infoList[index];
        string url = MakeDataURL(info._index);
        // The data file is deleted before the index is rewritten, so a failed index write still
        // returns false with the file already gone.
        FileUtils.DeleteFile(url);
        infoList.RemoveAt(index);
        // Keeps currIndex on the same save after the removal: with currIndex 3, deleting position
        // 1 makes it 2, and deleting the current slot clears it to -1.
        if (currIndex == index)
        {
            currIndex = -1;
        }
        else if (currIndex > index)
        {
            currIndex--;
        }
		try
		{
			if (!FileUtils.WriteAllText(indexURL, JsonConvert.SerializeObject(infoList)))
			{
				return false;
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning(e.Message);
			return false;
		}
        return true;
    }

    public bool LoadData(int index)
    {
        if (!HasData(index))
        {
            Debug.LogWarning("[Error] index = " + index);
            return false;
        }
        // A missing or empty file, or JSON that does not deserialize, returns false and leaves
        // currData and currIndex as they were.
        GameDataInfo info = infoList[index];
        string url = MakeDataURL(info._index);
        string json = FileUtils.ReadAllText(url);
        if (string.IsNullOrEmpty(json))
        {
            Debug.LogWarning("[Error] index = " + index);
            return false;
        }
        GameData gameData = JCUtils.Deserialize<GameData>(json);
        if (gameData == null)
        {
            Debug.LogWarning("[Error] index = " + index);
            return false;
        }
        currData = gameData;

        // The state is reconciled before AfterLoad, so AfterLoad only sees entries for NPCs and
        // items that exist now.
        CheckLoadData(currData);
        currData.AfterLoad();
        currIndex = index;

        return true;
    }
    /// <summary>
    /// 将当前存档作为最新存档（index = 0），以文件名newName保存。<br></br>
    /// 存档成功返回true，失败返回false。
    /// </summary>
    public bool SaveData(string newName = "")
    {
        // Each call writes a new file under the smallest free number and puts its entry at the
        // front, so older saves stay as they are.
        if (currData == null)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(newName))
        {
            currData.fileName = newName;
        }

        currData.BeforeSave();

        int newIndex = MakeDataIndex();

        bool fileStoreDone = true;
		try
		{
			fileStoreDone = FileUtils.WriteAllText(MakeDataURL(newIndex), JCUtils.Serialize(currData));
		}
		catch (Exception e)
		{
			Debug.LogWarning(e.Message);
			fileStoreDone = false;
		}
        // AfterSave runs whether or not the write worked, so BeforeSave and AfterSave always come
        // in pairs.
        currData.AfterSave();
        if (!fileStoreDone)
        {
            return false;
        }
        infoList.Insert(0, GameDataInfo.CreateInstance(currData, newIndex));
        // currIndex moves to the front only with the new entry; a failed write leaves it on the
        // save that was loaded.
        currIndex = 0;
		try
		{
			if (!FileUtils.WriteAllText(indexURL, JsonConvert.SerializeObject(infoList)))
			{
				return false;
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning(e.Message);
			return false;
		}
        return true;
    }
    /// <summary>
    /// 将当前存档存储到读取的存档位置，类似覆盖<br></br>
    /// 存档成功返回true，失败返回false
    /// </summary>
    public bool ReplaceData()
    {
        // Needs a save that was loaded or saved earlier; after LoadNetData or SetDefaultData,
        // currIndex may still point at an earlier slot.
        if (currData == null || currIndex < 0 || currIndex >= infoList.Count || infoList.Count == 0)
        {
            return false;
        }

        currData.BeforeSave();

        GameDataInfo info = infoList[currIndex];
        // The entry moves to the front and keeps its file number, so the same gdata file is
        // overwritten; the list is reordered before the write, so a failed write still leaves the
        // entry at position 0.
        infoList.RemoveAt(currIndex);
        infoList.Insert(0, GameDataInfo.CreateInstance(currData, info._index));
        currIndex = 0;
        bool fileWriteDone = true;
		try
		{
			fileWriteDone = FileUtils.WriteAllText(MakeDataURL(info._index), JCUtils.Serialize(currData));
		}
		catch (Exception e)
		{
			Debug.LogWarning(e.Message);
			fileWriteDone = false;
		}
        currData.AfterSave();
        if (!fileWriteDone)
        {
            return false;
        }
		try
		{
			if (!FileUtils.WriteAllText(indexURL, JsonConvert.SerializeObject(infoList)))
			{
				return false;
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning(e.Message);
			return false;
		}
        return true;
    }

    /// <summary>
    /// 网络存档之间切换时使用，直接读取档，但不进行保存操作
    /// </summary>
    /// <param name="gdata"></param>
    /// <returns></returns>
    public bool LoadNetData(GameData gdata)
    {
        // currIndex is left unchanged, so a later ReplaceData writes into whichever local slot was
        // current before.
        if (gdata == null)
        {
            Debug.LogWarning("[Error] gdata");
            return false;
        }
        currData = gdata;

        CheckLoadData(currData);
        currData.AfterLoad();
        return true;
    }
    /// <summary>
    /// 将当前存档信息存储，并读取（类似下载操作）bool变量设置是否上传（覆盖操作）
    /// </summary>
    /// <param name="gdata"></param>
    /// <param name="isNotAuto"></param>
    /// <returns></returns>
    public bool ReplaceNetData(GameData gdata, bool isNotAuto = true)
    {
        // isNotAuto set to false also starts an upload of the new data; the default only loads it.
        if (gdata == null)
        {
            Debug.LogWarning("[Error] gdata");
            return false;
        }

        // BeforeSave runs on the outgoing data, not on gdata, which becomes currData on the next
        // line.
        currData.BeforeSave();
        currData = gdata;

        CheckLoadData(currData);
        // The upload is asked for here; its model is made a frame later, once AfterLoad has run.
        if (!isNotAuto)
            UpLoadToServer();   //自动上传
        currData.AfterLoad();
        return true;
    }

    /// <summary>
    /// 只做GameData数据保存，不执行其他数据操作
    /// </summary>
    public void SaveCurrentData()
    {
        if (currData == null)
        {
            return;
        }
        currData.BeforeSave();
        // Takes a snapshot of currData for the local save model between BeforeSave and AfterSave,
        // then reconciles it; nothing is written to the save folder.
        NetVerUtil.Instance.localSaveModel = UISingleton<Panel_NetVerSaveOrLoad>.Instance.SetSaveInfoToModel(currData, "l");
        CheckLoadData(currData);
        currData.AfterSave();
    }
    /// <summary>
    /// 将当前游戏数据上传到服务器
    /// </summary>
    private void UpLoadToServer()
    {
        // If the panel has no instance yet, it is loaded into the pool first and the upload runs
        // in the load callback, so currData.fileName is read only when that callback fires.
        if (UISingleton<Panel_NetVerSaveOrLoad>.Instance == null)
        {
            GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_NetVerSaveOrLoad, delegate (GameObject nvsl)
            {
                nvsl.GetComponent<Panel_NetVerSaveOrLoad>().UpLoadSaveDataToServer(null, currData.fileName);
            });
        }
        else
        {
            UISingleton<Panel_NetVerSaveOrLoad>.Instance.UpLoadSaveDataToServer(null, currData.fileName);
        }
    }
    /// <summary>
    /// With no callback, ReplaceData runs at once; with a callback, it runs one frame later and the
    /// callback one frame after that. The result of ReplaceData is not passed on.
    /// </summary>
    public void TrySaveGameData(Action callback = null)
    {
        Action action = delegate
        {
            ReplaceData();
            LogicHelper.WaitOneFrame(callback);
        };
        if (callback == null)
        {
            action();
        }
        else
        {
            LogicHelper.WaitOneFrame(action);
        }
    }

    private void CheckLoadData(GameData data)
    {
        // NPC entries are reconciled before item entries; neither step reads the other's lists.
        CheckNPCLoadData(data);
        CheckItemLoadData(data);
    }
    //将最新游戏数据与存档数据相结合
    private void CheckNPCLoadData(GameData data)
    {
        // Task NPCs are matched by key only, and other NPCs by key and area. Saved entries with no
        // match are dropped and each new NPC gets a default. With saved keys {a, b} and current
        // keys {b, c}, b keeps its state, a is dropped and c is added.
        List<NPCCData> allTNPC = RoleManager.Instance.GetTaskNPCData();
        List<NPCLoadData> allTNPCLoad = data.taskNpcLoadData;
        List<NPCLoadData> keptTaskNpcs = new List<NPCLoadData>();
        foreach (NPCLoadData saved in allTNPCLoad)
        {
            foreach (NPCCData npc in allTNPC)
            {
                if (npc.nameKey == saved.key)
                {
                    keptTaskNpcs.Add(saved);
                    break;
                }
            }
        }
        data.taskNpcLoadData = keptTaskNpcs;
        foreach (NPCCData npc in allTNPC)
        {
            if (data.GetTaskNPCLoadData(npc.nameKey) == null)
            {
                // New task NPCs start unloaded, so they appear only when something later sets
                // their load state.
                NPCLoadData npcll = new NPCLoadData();
                npcll.key = npc.nameKey;
                npcll.mapType = npc.mapArea;
                npcll.loadState = LoadState.DoNotLoad;
                data.SetTaskNPCLoadData(npcll);
            }
        }

        allTNPC = RoleManager.Instance.GetNoTaskNPCData();
        List<NPCLoadData> keptNpcs = new List<NPCLoadData>();
        List<NPCLoadData> allNTNPCLoad = data.allNpcLoadData;
        foreach (NPCLoadData saved in allNTNPCLoad)
        {
            foreach (NPCCData npc in allTNPC)
            {
                if (npc.nameKey == saved.key && npc.gameArea == saved.areaType)
                {
                    keptNpcs.Add(saved);
                    break;
                }
            }
        }
        data.allNpcLoadData = keptNpcs;
        foreach (NPCCData npc in allTNPC)
        {
            if (data.GetNPCLoadData(npc.nameKey, npc.gameArea) == null)
            {
                NPCLoadData npcll = new NPCLoadData();
                npcll.key = npc.nameKey;
                npcll.mapType = npc.mapArea;
                // An NPC with no default direction is flagged to use its default animation;
                // fighters start able to battle and give awards.
                npcll.inDefaultAnim = npc.defDirection == RoleDir.nullDir;
                npcll.loadState = LoadState.LoadAndActive;
                npcll.areaType = npc.gameArea;
                if (npc.roleFunType == RoleFunType.Fight)
                {
                    npcll.battleState = NPCBattleState.BattleAndGetAwards;
                }
                else
                {
                    npcll.battleState = NPCBattleState.DoNotBattle;
                }
                data.SetNPCLoadData(npcll);
            }
        }
    }

    private void CheckItemLoadData(GameData data)
    {
        // An item entry is kept only if an object with the same id exists in an area with the same
        // map and area type; new objects get an entry at their default position.
        List<MutableObjArea> allMutObj = MapManager.Instance.GetAllMutObjArea();
        List<ItemLoadData> items = data.itemLoadData;
        List<ItemLoadData> keptItems = new List<ItemLoadData>();
        foreach (ItemLoadData saved in items)
        {
            foreach (MutableObjArea area in allMutObj)
            {
                foreach (MutableObjBase obj in area.mutObjList)
                {
                    if (saved.hashId == obj.idInArea && saved.mapType == area.mapArea && saved.areaType == area.gameArea)
                    {
                        keptItems.Add(saved);
                        break;
                    }
                }
            }
        }
        data.itemLoadData = keptItems;
        foreach (MutableObjArea area in allMutObj)
        {
            foreach (MutableObjBase obj in area.mutObjList)
            {
                if (data.GetItemLoadData(obj.idInArea, area.mapArea, area.gameArea) == null)
                {
                    ItemLoadData itemLoadData = new ItemLoadData();
                    itemLoadData.hashId = obj.idInArea;
                    itemLoadData.mapType = area.mapArea;
                    itemLoadData.areaType = area.gameArea;
                    itemLoadData.x = obj.defX;
                    itemLoadData.y = obj.defY;
                    if (obj.mType == MutObjType.Task)
                    {
                        // Task objects start unloaded, like task NPCs, and everything else starts
                        // loaded and active.
                        itemLoadData.loadState = LoadState.DoNotLoad;
                    }
                    else
                    {
                        itemLoadData.loadState = LoadState.LoadAndActive;
                    }
                    data.SetItemLoadData(itemLoadData);
                }
            }
        }
    }

    public void SetDefaultData()
    {
        // CheckLoadData runs before the lookups below, so an entry exists for every current task
        // NPC; the lookups then set the starting areas of three of them.
        currData = new GameData();
        currData.AfterCreate();
        CheckLoadData(currData);
        NPCLoadData tnl = currData.GetTaskNPCLoadData("k10001");
        tnl.areaType = GameAreaType.WO_T1_H4_L1;
        tnl.loadState = LoadState.LoadAndActive;

        tnl = currData.GetTaskNPCLoadData("k10005");
        tnl.areaType = GameAreaType.WO_T2_H4_L1;
        tnl.loadState = LoadState.LoadAndActive;
        tnl.battleState = NPCBattleState.DoNotBattle;

        tnl = currData.GetTaskNPCLoadData("k10035");
        tnl.areaType = GameAreaType.WO_T3_H2_L1;
        tnl.loadState = LoadState.LoadAndActive;

        Upgrade_2_5_1();
    }

    //给新增加的npc设置相应的数据
    public static void Upgrade_2_5_1()
    {
        // Reads the singleton's currData rather than taking a parameter, so currData must already
        // be set, as SetDefaultData does just before calling it.
        NPCLoadData tnl = I.currData.GetTaskNPCLoadData("k14043");
        tnl.areaType = GameAreaType.TH_T1;
        tnl.loadState = LoadState.LoadAndActive;
        tnl.battleState = NPCBattleState.DoNotBattle;
        tnl = I.currData.GetTaskNPCLoadData("k14025");
        tnl.areaType = GameAreaType.TH_T1_H1_L1;
        tnl.loadState = LoadState.LoadAndActive;
        tnl.battleState = NPCBattleState.DoNotBattle;
    }

    public static void Upgrade_2_6_1(GameData gd)
    {
        // Changes only the GameData passed in, not currData.
        NPCLoadData npcll = gd.GetTaskNPCLoadData("k12005");
        npcll.areaType = GameAreaType.WI_T1;
        npcll.loadState = LoadState.LoadAndActive;
        npcll = gd.GetTaskNPCLoadData("k11005");
        npcll.areaType = GameAreaType.WI_F1_A1;
        npcll.loadState = LoadState.LoadAndActive;
    }

    public static void Upgrade_2_8_0(GameData gd)
    {
        // Looks up a non-task NPC entry by key alone, through a different lookup from the task NPC
        // lookups above.
        NPCLoadData npcll = gd.GetNPCLoadData("k10078");
        npcll.areaType = GameAreaType.SO_T1_H7_L1;
        npcll.loadState = LoadState.LoadAndInactive;
    }

    /// <summary>
    /// 关卡内初始化
    /// </summary>
    public void InitConfig(PlayerType type, string playerName, string rivalName)
    {
        // Needs currData to be set first, for example by SetDefaultData; it sets the player, the
        // starting map, the starting cell and a new AreaRestrict.
        currData.mType = type;
        currData.playerName = playerName;
        currData.rivalName = rivalName;

        currData.mapType = MapAreaType.TM_Wood;
        currData.areaType = GameAreaType.WO_T1_H4_L2;
        //起始点
        currData.x = 164;
        currData.y = 37;
        currData.areaRestrict = new AreaRestrict();
    }
    #endregion

    #region  只能获取，不做其他操作
    public string GetSaveName(int index)
    {
        // None of these getters checks bounds; check HasData first, or an out-of-range position
        // throws.
        return infoList[index]._name;
    }

    public string GetDataTime(int index)
    {
        return infoList[index]._date;
    }

    public string GetDataArea(int index)
    {
        return infoList[index].GetAreaName();
    }
    #endregion
}

/// <summary>
/// Serializable data holding a mission id and a dialog id; both default to 0.
/// </summary>
[Serializable]
public class DefaultDialogBlock
{
    public int undoneMissionId = 0;
    public int undoneDialogId = 0;
}

/// <summary>
/// Serializable data holding an index, a store flag and an equip id.
/// </summary>
[Serializable]
public class EquipHolder
{
    public int index;
    public bool store;
    public int equip;
}
