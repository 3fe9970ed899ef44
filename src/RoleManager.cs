/*
 * Holds the fixed NPC placement data, grouped by map area and then by game area, and tracks the
 * roles and NPCs alive in the world. Start fills moveDatas and npcAreaDatas, so any lookup that
 * walks npcAreaDatas needs Start to have run. rolesList, filled through AddRole, answers tile
 * collision and position queries. rcCurrNPCs maps each NPCCData record to the NPCBase spawned for
 * it and backs name lookups and the saving and restoring of positions. Area loading and clearing
 * run as coroutines, and clearing waits on bLoadingNPC so it never overlaps a running load.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

#region RanData & Area
/// <summary>
/// Saved runtime state of one NPC: its tile, facing, movement node and count, matched by nameKey
/// when restored.
/// </summary>
[Serializable]
public class NPCSavData
{
	public int tX;
	public int tY;
	public string npcName;
	public RoleDir rDir;
	public int mpCount;
	public MoveCtrlNode mcNode;

	/// <summary>
	/// Copies every field; mcNode is replaced by its own Clone() when present and stays null
	/// otherwise.
	/// </summary>
	public NPCSavData Clone()
	{
		NPCSavData data = new NPCSavData();
		data.tX = tX;
		data.tY = tY;
		data.npcName = npcName;
		data.rDir = rDir;
		data.mpCount = mpCount;
		if(mcNode != null)
			data.mcNode = mcNode.Clone();
		
		return data;
	}
}

/// <summary>
/// Top level of the placement data: one entry per map area, each listing its game areas.
/// </summary>
[Serializable]
public class NPCAreaData
{
	public MapAreaType mapArea;
	public List<NPCArea> areaDatas;
}

[Serializable]
public class NPCArea
{
	public GameAreaType gameArea;
	public List<NPCCData> npccDatas;
}

[Serializable]
public class NPCCData
{
	/// <summary>
	/// Placeholders in the localized name that GetNPCName swaps for the player and rival names.
	/// </summary>
	public const string playerNameMark = "#1#";
	public const string rivalNameMark = "#2#";
	/// <summary>
	/// Area, tile and facing where the NPC is placed; type picks what LoadNPC loads in
	/// GetNpcInArea.
	/// </summary>
	public MapAreaType mapArea;
	public GameAreaType gameArea;
	public RoleDir defDirection = RoleDir.down;
	public int tX;
	public int tY;
	public NPCType type;
	public string nameKey;
	public int defAction;
	
	public RoleFunType roleFunType;					// 角色功能类型
	public RoleDir blockadeDir;						// 挡路方向
	public int horizon;	//视野
	public List<int> elvesIDs;						// 精灵队伍
	public List<AwardData> awardDatas;				// 精灵奖励
	public NPCExtendData extendData;				// 扩展数据
	public List<DefaultDialogBlock> defDialogDatas;	// 默认对话块数据

    public List<SpeFunData> sfData;			        //特异功能

    /// <summary>The role spawned for this record in the loaded area, or null.</summary>
    public RoleBase target
    {
        // Returns null when no RoleManager exists; otherwise it asks the manager for the role
        // spawned for this record.
        get { return RoleManager.Instance != null ? RoleManager.Instance.GetNPC(this) : null; }
    }

    /// <summary>
    /// Returns -1 when extendData is null or the type has no case; otherwise it returns the ID
    /// stored for that dialog type.
    /// </summary>
    public int GetDialogId(NPCDialogType _type)
    {
        if (extendData == null)
            return -1;
        switch (_type)
        {
            case NPCDialogType.Default:
                return extendData._default;
            case NPCDialogType.BeforeBattle:
                return extendData._beforeBattle;
            case NPCDialogType.AfterBattleWinner:
                return extendData._afterBattleWinner;
            case NPCDialogType.AfterBattleLoser:
                return extendData._afterBattleLoser;
            case NPCDialogType.InterceptTips:
                return extendData._interceptTips;
            case NPCDialogType.beforePresented:
                return extendData._beforePresented;
        }
        return -1;
    }

    public DialogDataInDB GetDialog(NPCDialogType _type)
    {
        // The ID may be -1 from GetDialogId and is passed on unchanged.
        return DialogMgr.Instance.GetDialogDataInDB(GetDialogId(_type));
    }
    public DialogDataInDB GetDialog(int id)
    {
        return DialogMgr.Instance.GetDialogDataInDB(id);
    }

    public void PlayDialog(NPCDialogType _type, System.Action _callback)
    {
        MonoSingleton<UIDialogMenu>.Instance.Open(GetDialog(_type), _callback);
    }

    public List<Mission> GetMissions()
    {
        // Mission IDs unknown to MissionManager are skipped, and only missions in the OPEN, DONE
        // or CLOSE state are listed.
        List<Mission> list = new List<Mission>();
        if(extendData != null)
        {
            int count = extendData._missions.Count;
            for(int i = 0; i < count; ++i)
            {
                Mission mission = MonoSingleton<MissionManager>.Instance.GetMission(extendData._missions[i]);
                if(mission == null)
                {
                    continue;
                }
                if (mission.state == (int)MissionState.OPEN || mission.state == (int)MissionState.DONE || mission.state == (int)MissionState.CLOSE)
                {
                    list.Add(mission);
                }
            }
        }
        return list;
    }

    public List<FunctionUISettings> GetFunctions()
    {
        List<FunctionUISettings> list = new List<FunctionUISettings>();
        if(extendData != null)
        {
            int count = extendData._functions.Count;
            for(int i = 0; i < count; ++i)
            {
                // Function IDs with no settings are skipped.
                FunctionUISettings f = GameUIControl.Instance.GetFunctionUISettings(extendData._functions[i]);
                if(f == null)
                {
                    continue;
                }
                // For the two nameKey values checked here, RoleExchange stays hidden until the
                // mission checked for that key reaches a state numerically at or above DONE; any
                // other NPC gets it unconditionally.
                if (f.hashId == (int)FunctionUIs.RoleExchange)
                {
                    if (nameKey == "k10055")
                    {
                        if (MonoSingleton<MissionManager>.Instance.GetMission(3024).state < (int)MissionState.DONE)
                        {
                            continue;
                        }
                    }
                    else if (nameKey == "k10061" && MonoSingleton<MissionManager>.Instance.GetMission(3028).state < (int)MissionState.DONE)
                    {
                        continue;
                    }
                }
                list.Add(f);
            }
        }
        return list;
    }

    public string GetNPCName()
    {
        // Example: if the localized text is "#1# and #2#", playerName is Kai and rivalName is Lin,
        // the result is "Kai and Lin".
        return Localization.Get(nameKey).Replace(playerNameMark, DataManager.I.currData.playerName).Replace(rivalNameMark, DataManager.I.currData.rivalName);
    }
}

[Serializable]
public class SpeFunData
{
    public SpeFunType sfType;		//功能类型
    public int hType;				//Npc类型
    public string data;				//内容
}

[Serializable]
public class AwardData
{
	public int mID;
	public int number;
}

[Serializable]
public class NPCExtendData
{
	public int _default;
	public int _beforeBattle;
	public int _afterBattleWinner;
	public int _afterBattleLoser;
	public int _interceptTips;
	public int _beforePresented;
	public bool presentedsBool;
	/// <summary>
	/// These two lists start empty, so GetMissions and GetFunctions can read Count without a null
	/// check; the HdData lists start null.
	/// </summary>
	public List<int> _missions = new List<int>();
	public List<int> _functions = new List<int>();
	public List<HdData> _presenteds;
	public List<HdData> _afterTaskDats;
}
#endregion

public partial class RoleManager : MonoBehaviour {

			/// <summary>
			/// Every role registered through AddRole; the collision and tile queries scan it in
			/// insertion order.
			/// </summary>
			private List<RoleBase> rolesList;
			private List<MoveCtrlNode> moveDatas;
			private List<NPCAreaData> npcAreaDatas;
			private TransferManager tranMar;
			
			/// <summary>
			/// Both containers are created in Start and kept across scene loads, so they outlive
			/// area changes.
			/// </summary>
			private Transform npcContainer;
			
			private Transform preContainer;
			
			/// <summary>
			/// bLoadingNPC marks a load in progress and bDeleteNPC a clear in progress;
			/// DestroyAreaNPCIn sets bDeleteNPC and then waits for bLoadingNPC to drop.
			/// </summary>
			private bool bLoadingNPC = false;
			private bool bDeleteNPC = false;
			
			/// <summary>
			/// rolePres caches one object per NPCType until ClearRolePres runs. rcCurrNPCs is keyed
			/// by NPCCData reference, since NPCCData defines no equality of its own.
			/// </summary>
			private Dictionary<NPCType, GameObject> rolePres;
			private Dictionary<NPCCData, NPCBase> rcCurrNPCs;
			
			public static RoleManager Instance { get; private set; }
			
			public bool npcLoadSave { get; set; }
			
			private void Awake()
			{
				// The most recent Awake wins; OnDestroy clears Instance so the static does not
				// point at a destroyed component.
				Instance = this;
				
				rolesList = new List<RoleBase>();
				rolePres = new Dictionary<NPCType, GameObject>();
				rcCurrNPCs = new Dictionary<NPCCData, NPCBase>();
			}
			
			void OnDestroy()
			{
				Instance = null;
			}
			
			// Use this for initialization
			void Start () {
				// Both lists are filled through ref parameters here.
				ProjFileManager.Instance.fixedDataMar.GetRoleMarData(ref moveDatas, ref npcAreaDatas);
				tranMar = TransferManager.Instance;
				npcContainer = new GameObject("AllNPC").transform;
				DontDestroyOnLoad(npcContainer);
				
				preContainer = new GameObject("AllPre").transform;
				DontDestroyOnLoad(preContainer);
			}
			
			/// <summary>
			/// 通过角色名字，查找对应的NPCBase
			/// </summary>
			/// <returns></returns>
			/// <param name="key"></param>
			public NPCBase GetNPCByNameKey(string key)
			{
				// Linear scan that skips null or destroyed entries; with duplicate keys, whichever
				// entry the dictionary yields first is returned.
				foreach (NPCBase npc in rcCurrNPCs.Values)
				{
					if(npc != null && key == npc.nameKey)
					{
						return npc;
					}
				}
				return null;
			}
			
			/// <summary>
			/// 增加角色
			/// </summary>
			/// <param name="role"></param>
			public void AddRole(RoleBase role)
			{
				// Duplicates are ignored. The role's object is kept across scene loads, and
				// RemoveRole only takes it out of the list.
				if(!rolesList.Contains(role))
				{
					rolesList.Add(role);
					DontDestroyOnLoad(role.gameObject);
				}
			}
			
			public void RemoveRole(RoleBase role)
			{
				rolesList.Remove(role);
			}
			
			/// <summary>
			/// 检查（x，y）是否会有碰撞
			/// </summary>
			/// <param name="x"></param>
			/// <param name="y"></param>
			/// <returns></returns>
			public bool CheckRoleCollision(RoleBase role, int x, int y)
			{
				// Returns true as soon as any role reports a collision with the given role at (x,
				// y); an empty list gives false.
				foreach(RoleBase r in rolesList)
				{
					if(r.CheckCollision(role, x, y))
					{
						return true;
					}
				}
				return false;
			}
			
			public bool CheckRoleCollision(int x, int y)
			{
				foreach(RoleBase r in rolesList)
				{
					if(r.CheckCollision(x, y))
					{
						return true;
					}
				}
				return false;
			}
			
			/// <summary>
			/// 检查图层里是否有角色（x，y）存在
			/// </summary>
			/// <param name="x"></param>
			/// <param name="y"></param>
			/// <param name="layer"></param>
			/// <returns></returns>
			public bool CheckRoleCollision(int x, int y, int layer)
			{
				foreach(RoleBase r in rolesList)
				{
					// Only roles whose inLayer equals layer are tested.
					if(r.inLayer == layer && r.CheckCollision(x, y))
					{
						return true;
					}
				}
				return false;
			}
			
			/// <summary>
			/// 获取位置上有无角色存在
			/// </summary>
			/// <param name="x"></param>
			/// <param name="y"></param>
			/// <returns></returns>
			public bool CheckRoleInPoint(int x, int y)
			{
				foreach(RoleBase r in rolesList)
				{
					if(r.IsInPoint(x, y))
					{
						return true;
					}
				}
				return false;
			}
			
			/// <summary>
			/// 获取位置上的角色
			/// </summary>
			/// <param name="x"></param>
			/// <param name="y"></param>
			/// <returns></returns>
			public RoleBase GetRoleInPoint(int x, int y)
			{
				foreach(RoleBase r in rolesList)
				{
					// Stops at the first role on exactly this tile; if that role's object is
					// inactive, the result is null even when another role stands there.
					if(r.tX == x && r.tY == y)
					{
						return r.gameObject.activeSelf ? r : null;
					}
				}
				return null;
			}
			
			/// <summary>
			/// 获取区域角色数据集
			/// </summary>
			/// <param name="mArea"></param>
			/// <param name="gArea"></param>
			/// <returns></returns>
			public List<NPCCData> GetNPCCData(MapAreaType mArea, GameAreaType gArea)
			{
				// Returns null when the map area or game area has no data. The list returned is
				// the one held in the data, not a copy.
				NPCAreaData naData = GetNPCAreaData(mArea);
				if(naData == null)
				{
					return null;
				}
				foreach(NPCArea na in naData.areaDatas)
				{
					if(na.gameArea == gArea)
					{
						return na.npccDatas;
					}
				}
				return null;
			}

            public List<NPCCData> GetBlockadeNPCData()
            {
                List<NPCCData> list = new List<NPCCData>();
                // These finders scan every map and game area; each returns a new list, which is
                // empty if nothing matches.
                foreach (NPCAreaData areaData in this.npcAreaDatas)
                {
                    foreach (NPCArea area in areaData.areaDatas)
                    {
                        foreach (NPCCData data in area.npccDatas)
                        {
                            if (data.roleFunType == RoleFunType.Blockade)
                            {
                                list.Add(data);
                            }
                        }
                       
                    }
                }
                return list;
            }

            public List<NPCCData> GetNormalFightNPCData()
            {
                List<NPCCData> list = new List<NPCCData>();
                foreach (NPCAreaData areaData in this.npcAreaDatas)
                {
                    foreach (NPCArea area in areaData.areaDatas)
                    {
                        foreach (NPCCData data in area.npccDatas)
                        {
                            if (data.roleFunType == RoleFunType.Fight)
                            {
                                list.Add(data);
                            }
                        }
                    }
                }
                return list;
            }

            public List<NPCCData> GetTaskNPCData()
            {
                List<NPCCData> list = new List<NPCCData>();
                foreach (NPCAreaData areaData in this.npcAreaDatas)
                {
                    foreach (NPCArea area in areaData.areaDatas)
                    {
                        foreach (NPCCData data in area.npccDatas)
                        {
                            if (data.roleFunType == RoleFunType.Task)
                            {
                                list.Add(data);
                            }
                        }
                    }
                }
                return list;
            }

            public List<NPCCData> GetNormalNPCData()
            {
                List<NPCCData> list = new List<NPCCData>();
                foreach (NPCAreaData areaData in npcAreaDatas)
                {
                    foreach (NPCArea area in areaData.areaDatas)
                    {
                        foreach (NPCCData data in area.npccDatas)
                        {
                            if (data.roleFunType == RoleFunType.Normal)
                            {
                                list.Add(data);
                            }
                        }
                    }
                }
                return list;
            }

            public List<NPCCData> GetNoTaskNPCData()
            {
                List<NPCCData> list = new List<NPCCData>();
                foreach (NPCAreaData areaData in npcAreaDatas)
                {
                    foreach (NPCArea area in areaData.areaDatas)
                    {
                        foreach (NPCCData data in area.npccDatas)
                        {
                            // Keeps every role type except Task, so Blockade, Fight and Normal
                            // records all appear.
                            if (data.roleFunType != RoleFunType.Task)
                            {
                                list.Add(data);
                            }
                        }
                    }
                }
                return list;
            }		

            public List<NPCCData> GetAllNPCData()
            {
                List<NPCCData> list = new List<NPCCData>();
                foreach (NPCAreaData areaData in npcAreaDatas)
                {
                    foreach (NPCArea area in areaData.areaDatas)
                    {
                        list.AddRange(area.npccDatas);
                    }
                }
                return list;
            }	
			
			/// <summary>
			/// 获取NPC信息
			/// </summary>
			/// <param name="key"></param>
			/// <returns></returns>
			public NPCCData GetNPCDataInCurrArea(string key)
			{
				// Uses TransferManager's current map area and game area.
				return GetNPCDataInArea(key, tranMar.currMapArea, tranMar.currGameArea);
			}
			
			public NPCCData GetNPCDataInArea(string key, MapAreaType mapArea, GameAreaType gameArea)
			{
				List<NPCCData> npccDatas = GetNPCCData(mapArea, gameArea);
				if(npccDatas == null)
				{
					return null;
				}
				foreach(NPCCData data in npccDatas)
				{
					// The first record with this nameKey wins.
					if(data.nameKey == key)
					{
						return data;
					}
				}
				return null;
			}
			
			/// <summary>
			/// 获取NPC角色
			/// </summary>
			/// <param name="key"></param>
			/// <param name="mapArea"></param>
			/// <param name="gameArea"></param>
			/// <param name="fl"></param>
			public void GetNpcInArea(string key, MapAreaType mapArea, GameAreaType gameArea, Action<NPCBase> fl)
			{
				NPCCData data = GetNPCDataInArea(key, mapArea, gameArea);
				if(data == null)
				{
					// When no record matches, the callback receives null and nothing is loaded.
					if(fl != null)
					{
						fl(null);
					}
					return;
				}
				// The spawned NPC gets the record's nameKey and fixedData but is not added to
				// rcCurrNPCs here; SetToRCNPC does that.
				LoadResourceManager.Instance.LoadNPC(data.type, (go) =>
					{
						NPCBase npc = go.GetComponent<NPCBase>();
						npc.nameKey = data.nameKey;
						npc.fixedData = data;
						if(fl != null)
						{
							fl(npc);
						}
					});
			}
			
			public void SetToRCNPC(NPCCData data, NPCBase npc)
			{
				if(data == null)
				{
					return;
				}
				// A record already present has its NPC replaced; null records are ignored.
				if(rcCurrNPCs.ContainsKey(data))
				{
					rcCurrNPCs[data] = npc;
				}
				else
				{
					rcCurrNPCs.Add(data, npc);
				}
			}
			
			/// <summary>
			/// 删除当前区域魔表
			/// </summary>
			public void DestroyCurrAreaNPC()
			{
				DestroyAreaNPC(tranMar.currMapArea, tranMar.currGameArea);
			}
			
			/// <summary>
			/// 删除给定区域的魔表
			/// </summary>
			/// <param name="mArea"></param>
			/// <param name="gArea"></param>
			public void DestroyAreaNPC(MapAreaType mArea, GameAreaType gArea)
			{
				// No coroutine starts when the area has no placement data.
				NPCArea area = GetNPCArea(mArea, gArea);
				if(area == null)
				{
					return;
				}
				StartCoroutine(DestroyAreaNPCIn(area, mArea, gArea));
			}
			
			/// <summary>
			/// 加载特定区域的NPC
			/// </summary>
			/// <param name="mArea"></param>
			/// <param name="gArea"></param>
			/// <param name="fl"></param>
			public void LoadAreaNPC(MapAreaType mArea, GameAreaType gArea, Action fl)
			{
				NPCArea area = GetNPCArea(mArea, gArea);
				// When the area has no data, the callback runs at once, before this method
				// returns.
				if(area != null)
				{
					StartCoroutine(HandleAreaNPCLoad(area, fl));
				}
				else
				{
					if(fl != null)
					{
						fl();
					}
				}
			}
			
			/// <summary>
			/// Destroys the cached objects, empties the cache, then asks Unity to unload assets
			/// that are no longer referenced.
			/// </summary>
			public void ClearRolePres()
			{
				foreach(GameObject pre in rolePres.Values)
				{
					Destroy(pre);
				}
				rolePres.Clear();
				Resources.UnloadUnusedAssets();
			}
			
			/// <summary>
			/// 获取当前区域中运行npc的位置数据集
			/// </summary>
			/// <param name="mArea"></param>
			/// <param name="gArea"></param>
			/// <returns></returns>
			public List<NPCSavData> GetAreaNPCPoints(MapAreaType mArea, GameAreaType gArea)
			{
				// The area arguments do not filter anything: every live NPC in rcCurrNPCs is
				// recorded. mcNode takes currMNode directly, not through Clone.
				List<NPCSavData> rNpcPoints = new List<NPCSavData>();
				foreach(NPCBase npc in rcCurrNPCs.Values)
				{
					if(npc != null)
					{
						rNpcPoints.Add(new NPCSavData
							{
								tX = npc.tX,
								tY = npc.tY,
								npcName = npc.nameKey,
								rDir = npc.roleDir,
								mpCount = npc.mpCount,
								mcNode = npc.currMNode
							});
					}
				}
				return rNpcPoints;
			}
			
			/// <summary>
			/// 保存当前区域运行npc的位置数据集
			/// </summary>
			public void SetAreaNPCPoints()
			{
				GameData data = DataManager.I.currData;
				// Restores from the map type, area type and saved points held in the current
				// GameData.
				SetAreaNPCPoints(data.mapType, data.areaType, data.npcAreaPoints);
			}
			
			/// <summary>
			/// 加载当前区域运行的npc的位置数据集
			/// </summary>
			/// <param name="mArea"></param>
			/// <param name="gArea"></param>
			public void SetAreaNPCPoints(MapAreaType mArea, GameAreaType gArea, List<NPCSavData> mps)
			{
				// Nothing is restored when the area has no placement data, although the matching
				// below uses rcCurrNPCs rather than this list.
				List<NPCCData> npccDatas = GetNPCCData(mArea, gArea);
				if(npccDatas == null)
				{
					return;
				}
				foreach(NPCSavData mp in mps)
				{
					foreach(NPCBase npc in rcCurrNPCs.Values)
					{
						// Each saved record goes to the first live NPC with the same nameKey;
						// records without a match are skipped. Tile and facing are always set, but
						// movement resumes only for active NPCs.
						if(npc != null && mp.npcName == npc.nameKey)
						{
							npc.SetRolePoint(mp.tX, mp.tY);
							npc.SetDirection(mp.rDir);
							if(npc.gameObject.activeSelf)
							{
								npc.StartMoveSL(mp.mcNode, mp.mpCount);
							}
							break;
						}
					}
				}
			}
			
			/// <summary>
			/// 检查角色事件
			/// </summary>
			public void CheckRolesEvent()
			{
				foreach(RoleBase rb in rolesList)
				{
					// Each role standing on a grass tile has the grass effect played on it.
					if(MapManager.Instance.CheckInGrass(rb.tX, rb.tY))
					{
						MapManager.Instance.GetGrassEffect().PlayEF(rb);
					}
				}
			}
			
			public void FindNPCInCurrArea(string key, Action<NPCBase> fl)
			{
				// The callback fires only once an NPC with that key is registered; until then the
				// coroutine keeps checking.
				StartCoroutine(FindNPCInCurrAreaIn(key, fl));
			}
			
			/// <summary>
			/// 获取魔表运行轨迹
			/// </summary>
			/// <param name="actIds"></param>
			/// <returns></returns>
			private List<MoveCtrlNode> GetNPCAction(List<int> actIds)
			{
				List<MoveCtrlNode> action = new List<MoveCtrlNode>();
				foreach(int id in actIds)
				{
					// Each ID indexes moveDatas directly, so it must be in range. The result holds
					// Clone() of each entry, not the stored node itself.
					action.Add(moveDatas[id].Clone());
				}
				return action;
			}
			
			/// <summary>
			/// 获取Area NPC数据区
			/// </summary>
			/// <param name="mArea"></param>
			/// <returns></returns>
			private NPCAreaData GetNPCAreaData(MapAreaType mArea)
			{
				// Returns the first entry for the map area, or null if none exists.
				foreach(NPCAreaData naData in npcAreaDatas)
				{
					if(naData.mapArea == mArea)
					{
						return naData;
					}
				}
				return null;
			}
			
			/// <summary>
			/// 获取NPCArea
			/// </summary>
			/// <param name="mArea"></param>
			/// <param name="gArea"></param>
			/// <returns></returns>
			private NPCArea GetNPCArea(MapAreaType mArea, GameAreaType gArea)
			{
				NPCAreaData naData = GetNPCAreaData(mArea);
				if(naData == null)
				{
					return null;
				}
				// Returns the first game area match within that map area, or null if none exists.
				foreach(NPCArea na in naData.areaDatas)
				{
					if(na.gameArea == gArea)
					{
						return na;
					}
				}
				return null;
			}
			
			/// <summary>
			/// 删除区域魔表
			/// </summary>
			/// <param name="area"></param>
			/// <returns></returns>
			IEnumerator DestroyAreaNPCIn(NPCArea area, MapAreaType mArea, GameAreaType gArea)
			{
				// Set before waiting, so the flag shows a clear is pending while a load is still
				// running.
				bDeleteNPC = true;
				while(bLoadingNPC) yield return null;
				
				// This point is reached only after any running load has finished.
				// The player's companion goes through the door with him and stays registered.
				NPCBase henchman = PlayerControl.Instance != null ? PlayerControl.Instance.henchman : null;
				// The area arguments only decide whether this coroutine starts; every registered
				// NPC except the henchman is destroyed.
				foreach (NPCBase npc in rcCurrNPCs.Values)
				{
					if (npc != null && npc != henchman)
					{
						Destroy(npc.gameObject);
					}
				}
				// Clearing and then re-adding leaves the henchman as the only entry, keyed by its
				// own fixedData.
				rcCurrNPCs.Clear();
				if (henchman != null)
				{
					SetToRCNPC(henchman.fixedData, henchman);
				}
				Resources.UnloadUnusedAssets();
				bDeleteNPC = false;
			}
			
			private IEnumerator FindNPCInCurrAreaIn(string key, Action<NPCBase> fl)
			{
				while(true)
				{
					// Looks up through the static Instance; a null callback still ends the loop
					// once the NPC is found.
					NPCBase npc = Instance.GetNPCByNameKey(key);
					if(npc != null)
					{
						if(fl != null)
						{
							fl(npc);
						}
						break;
					}
					// Polls every 0.1 s; the loop keeps running for as long as no NPC with that
					// key is registered.
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
