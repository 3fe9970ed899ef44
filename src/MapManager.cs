using System;
using System.Collections.Generic;
using Framework.RPGMap;
using UnityEngine;
using VelreVik;

/// <summary>
/// The loaded map and what happens on its tiles: which tiles roles may enter, jumps, water,
/// bridges, transfers, restriction points, story tiles (handed to taskEventDataCB), wild
/// encounters, and the area's mutable objects.
/// </summary>
public class MapManager : MonoSingleton<MapManager>
{
    /// <summary>Set by MissionManager: starts the first mission of the list that can run.</summary>
    public Func<List<int>, bool> taskEventDataCB;

    /// <summary>Whether the wild creature of the running battle is a rare one (it may flee).</summary>
    public bool rare;

    public MapCtrl currMap { get; private set; }
    public MapAreaInfo currArea { get; private set; }
    /// <summary>The task object stepped on last; AbolishTriggerObj removes it.</summary>
    public MutableObjBase triggerObj { get; private set; }
    /// <summary>Text key of the last level introduction, doorplate or boss notice shown.</summary>
    public string shownTipKey { get; private set; }

    readonly Dictionary<MutableObjBase, GameObject> mutObjs = new Dictionary<MutableObjBase, GameObject>();
    GrassEffect grassEffect;

    MapDataMgr table { get { return MapDataMgr.Instance; } }

    #region Map and tiles

    /// <summary>Builds the tile maps of a map area (the old map goes).</summary>
    public void LoadMap(MapAreaType map)
    {
        if (currMap != null)
            Destroy(currMap.gameObject);
        GameObject go = new GameObject("Map_" + map);
        go.transform.SetParent(transform, false);
        currMap = go.AddComponent<MapCtrl>();
        currMap.Build(map, table.areas);
        mutObjs.Clear();
        currArea = null;
    }

    /// <summary>Makes a game area of the loaded map the current one and shows its objects.</summary>
    public void SetArea(GameAreaType gameArea)
    {
        foreach (GameObject go in mutObjs.Values)
        {
            if (go != null)
                Destroy(go);
        }
        mutObjs.Clear();
        currArea = table.GetArea(gameArea);
        if (currArea == null)
            return;
        MutableObjArea objs = table.GetMutObjArea(currArea.mapArea, gameArea);
        if (objs == null)
            return;
        foreach (MutableObjBase obj in objs.mutObjList)
        {
            ItemLoadData ld = GetObjLoadData(obj);
            if (ld == null || ld.loadState == LoadState.DoNotLoad)
                continue;
            GameObject go = new GameObject(string.IsNullOrEmpty(obj.objName) ? "MutObj" + obj.idInArea : obj.objName);
            go.transform.SetParent(currMap.transform, false);
            go.transform.position = GetTileWorldPosition(ld.x, ld.y, 0);
            go.SetActive(ld.loadState == LoadState.LoadAndActive);
            mutObjs[obj] = go;
        }
    }

    ItemLoadData GetObjLoadData(MutableObjBase obj)
    {
        GameData data = DataManager.I.currData;
        return data != null && currArea != null ? data.GetItemLoadData(obj.idInArea, currArea.mapArea, currArea.gameArea) : null;
    }

    int GetLayerTile(int x, int y, int layer)
    {
        return currMap != null ? currMap.eventMap.GetTile(x, y, layer) : TileEvent.Empty;
    }

    public int GetEventId(int x, int y)
    {
        return GetLayerTile(x, y, TileEvent.LayerEvent);
    }

    public int GetStoryId(int x, int y)
    {
        return Mathf.Max(0, GetLayerTile(x, y, TileEvent.LayerStory));
    }

    public int GetFightId(int x, int y)
    {
        return Mathf.Max(0, GetLayerTile(x, y, TileEvent.LayerFight));
    }

    public int GetSwitchId(int x, int y)
    {
        return Mathf.Max(0, GetLayerTile(x, y, TileEvent.LayerSwitch));
    }

    public Vector3 GetTileWorldPosition(int x, int y, int layer)
    {
        if (currMap == null)
            return new Vector3(x, y, 0f);
        return currMap.showMap.GetTilePosition(x, y, layer);
    }

    /// <summary>The area of the loaded map that holds the tile.</summary>
    MapAreaInfo AreaAt(int x, int y)
    {
        if (currArea != null && currArea.Contains(x, y))
            return currArea;
        if (currMap == null)
            return null;
        foreach (MapAreaInfo a in table.areas)
        {
            if (a.mapArea == currMap.mapArea && a.Contains(x, y))
                return a;
        }
        return null;
    }

    PlayerControl player { get { return PlayerControl.Instance; } }

    #endregion

    #region Movement checks (PlayerControl)

    /// <summary>A bridge entry lifts the player onto the deck; any tile off the bridge sets them down.</summary>
    public void SetUpBridgeTilesLayer(int eventId)
    {
        if (eventId == TileEvent.BridgeEntry)
            player.inLayer = MAP_LAYER.BRIDGE;
        else if (eventId != TileEvent.BridgeH && eventId != TileEvent.BridgeV)
            player.inLayer = MAP_LAYER.NORMAL;
    }

    /// <summary>
    /// On a bridge deck the player walks along the bridge only; under it, only across it.
    /// </summary>
    public bool MoveAbleInBridge(int eventId)
    {
        bool along;
        if (eventId == TileEvent.BridgeH)
            along = player.roleDir == RoleDir.left || player.roleDir == RoleDir.right;
        else if (eventId == TileEvent.BridgeV)
            along = player.roleDir == RoleDir.up || player.roleDir == RoleDir.down;
        else
            return true;
        return player.inLayer == MAP_LAYER.BRIDGE ? along : !along;
    }

    /// <summary>
    /// Door transfers: with bStart the player pushes on from the tile (stairs), otherwise the player
    /// has just arrived on it. True when a transfer started.
    /// </summary>
    public bool CheckNodeTransfer(int eventId, bool bStart)
    {
        return TryTransfer(eventId, bStart, false);
    }

    /// <summary>Crossings to a neighbouring area, as CheckNodeTransfer.</summary>
    public bool CheckNodeTransferX(int eventId, bool bStart)
    {
        return TryTransfer(eventId, bStart, true);
    }

    bool TryTransfer(int eventId, bool bStart, bool cross)
    {
        if (eventId < TileEvent.Transfer)
            return false;
        MapAreaInfo area = AreaAt(player.tX, player.tY);
        int index = eventId - TileEvent.Transfer;
        if (area == null || index >= area.transfers.Count)
            return false;
        TransferData t = area.transfers[index];
        if (t.cross != cross || t.push != bStart || (bStart && t.dir != RoleDir.nullDir && t.dir != player.roleDir))
            return false;
        player.bTransfer = true;
        TransferManager.Instance.Transfer(t.target, !cross, () => player.bTransfer = false);
        return true;
    }

    /// <summary>
    /// What the next tile asks of a step by (x, y): 0 it cannot be entered, 1 a jump over a ledge
    /// toward the role (x, y doubled to land beyond it), 2 a switch between land and water, 3 a walk.
    /// </summary>
    public int CheckJumpInPoint(RoleDir dir, int nextEventId, ref int x, ref int y)
    {
        if (TileEvent.IsJump(nextEventId))
        {
            if (TileEvent.JumpDir(nextEventId) != dir)
                return 0;
            x *= 2;
            y *= 2;
            return 1;
        }
        if (nextEventId == TileEvent.Block || nextEventId == TileEvent.Empty)
            return 0;
        bool water = GetSwitchId(player.tX + x, player.tY + y) == TileEvent.Water;
        if (water != player.bSwim)
            return 2;
        return 3;
    }

    /// <summary>Whether a role may stand on the tile.</summary>
    public bool CheckNodePass(int x, int y)
    {
        int id = GetEventId(x, y);
        return id != TileEvent.Empty && id != TileEvent.Block && !TileEvent.IsJump(id);
    }

    /// <summary>Whether a shown blocking object stands on the tile.</summary>
    public bool CheckMutObjCollision(int x, int y, bool bPlayer)
    {
        foreach (KeyValuePair<MutableObjBase, GameObject> p in mutObjs)
        {
            if (!p.Key.block || p.Value == null || !p.Value.activeSelf)
                continue;
            ItemLoadData ld = GetObjLoadData(p.Key);
            if (ld != null && ld.x == x && ld.y == y)
                return true;
        }
        return false;
    }

    /// <summary>Stepping from land into water: the player hops in and swims. True when it did.</summary>
    public bool WalkToSwim(int nextSwitchId)
    {
        if (nextSwitchId != TileEvent.Water || player.bSwim)
            return false;
        int x, y;
        RoleBase.DirOffset(player.roleDir, out x, out y);
        player.bSwim = true;
        player.ChangePlayState(PlayState.swim);
        player.RoleJump(x, y);
        return true;
    }

    /// <summary>Stepping from water onto land: the player stops swimming and hops ashore (1).</summary>
    public int SwitchMoveCheck(int nextSwitchId)
    {
        if (player.bSwim && nextSwitchId == TileEvent.Land)
        {
            player.bSwim = false;
            player.ChangePlayState(PlayState.idle);
            return 1;
        }
        return 3;
    }

    /// <summary>False while a restriction point forbids stepping from its tile the player's way.</summary>
    public bool PassCheck(int eventId)
    {
        if (eventId < TileEvent.Restrict || eventId >= TileEvent.Transfer)
            return true;
        MapAreaInfo area = AreaAt(player.tX, player.tY);
        int index = eventId - TileEvent.Restrict;
        if (area == null || index >= area.restricts.Count)
            return true;
        RestrictData r = area.restricts[index];
        GameData data = DataManager.I.currData;
        if (r.dir != player.roleDir || (data.areaRestrict != null && data.areaRestrict.IsOpen(r.key)))
            return true;
        shownTipKey = r.tipsKey;
        return false;
    }

    #endregion

    #region Arrival (PlayerControl.OnFinishMove)

    /// <summary>Hands a story tile's missions to the mission manager; true when one started.</summary>
    public bool CheckTaskEventData(int storyId)
    {
        StoryTile story = GetStory(storyId);
        if (story == null || story.missions.Count == 0 || taskEventDataCB == null)
            return false;
        return taskEventDataCB(story.missions);
    }

    StoryTile GetStory(int storyId)
    {
        MapAreaInfo area = AreaAt(player.tX, player.tY);
        if (storyId <= 0 || area == null || storyId > area.stories.Count)
            return null;
        return area.stories[storyId - 1];
    }

    public bool CheckInGrass(int x, int y)
    {
        return GetFightId(x, y) > 0;
    }

    public GrassEffect GetGrassEffect()
    {
        if (grassEffect == null)
        {
            GameObject go = new GameObject("GrassEffect");
            go.transform.SetParent(transform, false);
            grassEffect = go.AddComponent<GrassEffect>();
        }
        return grassEffect;
    }

    /// <summary>The grass rustles under a role that steps onto an encounter tile.</summary>
    public void PlayFCEffect(int fightId, RoleBase role)
    {
        if (fightId > 0 && CheckInGrass(role.tX, role.tY))
            GetGrassEffect().PlayEF(role);
    }

    /// <summary>
    /// A manual step on an encounter tile may meet a wild creature (none during a story event or
    /// while the no-encounter count lasts): the battle starts through BattleMgr.
    /// </summary>
    public void HandleToFight(int fightId, bool isTaskEvent, bool bAutomation, GameData gameData)
    {
        if (fightId <= 0 || isTaskEvent || bAutomation || gameData.noEncountCount > 0)
            return;
        FightData fight = table.GetFight(fightId);
        if (fight == null || fight.aiIds.Count == 0 || UnityEngine.Random.value >= fight.rate)
            return;
        if (!BattleMgr.CanStartBattle())
            return;
        rare = fight.rareAiIds.Count > 0 && UnityEngine.Random.value < fight.rareRate;
        List<int> pool = rare ? fight.rareAiIds : fight.aiIds;
        List<int> ids = new List<int> { pool[UnityEngine.Random.Range(0, pool.Count)] };
        BattleMgr mgr = MonoSingleton<BattleMgr>.Instance;
        mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(ids, rare));
        // The map waits for the battle, as for a trainer's.
        GameUIControl.Instance.NotAllowControl();
        mgr.StartBattle(BattleMode.FieldMonster, FightSceneType.Default, result => GameUIControl.Instance.AllowControl());
    }

    /// <summary>Shows a story tile's level introduction.</summary>
    public void OpenLevel(int storyId)
    {
        StoryTile story = GetStory(storyId);
        if (story != null && !string.IsNullOrEmpty(story.levelKey))
            ShowTip(story.levelKey);
    }

    /// <summary>A doorplate on the way shows the area's name.</summary>
    public void DoorplateInForWard(int eventId)
    {
        if (eventId == TileEvent.Doorplate && currArea != null)
            ShowTip(currArea.nameKey);
    }

    /// <summary>The tile ahead of a dungeon's boss shows its notice.</summary>
    public void OpenCopyBossPanel(int eventId)
    {
        if (eventId == TileEvent.CopyBoss && currArea != null)
            ShowTip(currArea.nameKey);
    }

    void ShowTip(string key)
    {
        shownTipKey = key;
        Debug.Log("[Map] " + Localization.Get(key));
    }

    /// <summary>
    /// Stepping on a shown object: a pickup goes to the bag and leaves the map; a task object
    /// starts its mission (its load data holds the mission id), or, carrying an item, leaves the
    /// map and hands the item to that mission as a PickItem.
    /// </summary>
    public void CheckMutObjTrigger(int x, int y)
    {
        foreach (KeyValuePair<MutableObjBase, GameObject> p in new List<KeyValuePair<MutableObjBase, GameObject>>(mutObjs))
        {
            if (p.Value == null || !p.Value.activeSelf)
                continue;
            ItemLoadData ld = GetObjLoadData(p.Key);
            if (ld == null || ld.x != x || ld.y != y)
                continue;
            int missionId;
            if (p.Key.mType == MutObjType.Task && p.Key.itemId > 0 && int.TryParse(ld.data, out missionId))
            {
                RemoveObj(p.Key, ld);
                MissionManager.Instance.SendParam(new PickItem { hashId = missionId, item_hashId = p.Key.itemId });
            }
            else if (p.Key.mType == MutObjType.Task)
            {
                triggerObj = p.Key;
                if (int.TryParse(ld.data, out missionId) && taskEventDataCB != null)
                    taskEventDataCB(new List<int> { missionId });
            }
            else if (p.Key.itemId > 0)
            {
                DataManager.I.currData.UpdateItemAmount(p.Key.itemId, p.Key.itemCount);
                MissionManager.Instance.CollectItem(p.Key.itemId);
                RemoveObj(p.Key, ld);
            }
        }
    }

    void RemoveObj(MutableObjBase obj, ItemLoadData ld)
    {
        ld.loadState = LoadState.DoNotLoad;
        GameObject go;
        if (mutObjs.TryGetValue(obj, out go) && go != null)
            Destroy(go);
        mutObjs.Remove(obj);
    }

    /// <summary>Removes the task object the player triggered last from the map for good.</summary>
    public void AbolishTriggerObj()
    {
        if (triggerObj == null)
            return;
        ItemLoadData ld = GetObjLoadData(triggerObj);
        if (ld != null)
            RemoveObj(triggerObj, ld);
        else
            mutObjs.Remove(triggerObj);
        triggerObj = null;
    }

    /// <summary>Shows the task objects of an area, less those whose rows name another mission, each carrying the mission it starts.</summary>
    public void ActiveTaskMutObj(MapAreaType mapArea, GameAreaType gameArea, int missionId)
    {
        MutableObjArea objs = table.GetMutObjArea(mapArea, gameArea);
        GameData data = DataManager.I.currData;
        if (objs == null)
            return;
        foreach (MutableObjBase obj in objs.mutObjList)
        {
            if (obj.mType != MutObjType.Task || (obj.missionId > 0 && obj.missionId != missionId))
                continue;
            ItemLoadData ld = data.GetItemLoadData(obj.idInArea, mapArea, gameArea);
            if (ld == null)
                continue;
            ld.loadState = LoadState.LoadAndActive;
            ld.data = missionId.ToString();
        }
        if (currArea != null && currArea.gameArea == gameArea)
            SetArea(gameArea);
    }

    /// <summary>Shows the task objects whose rows name the mission, in each area that holds them.</summary>
    public void ActiveTaskMutObj(int missionId)
    {
        foreach (MutableObjArea objs in table.mutObjAreas)
        {
            if (objs.mutObjList.Exists(o => o.missionId == missionId))
                ActiveTaskMutObj(objs.mapArea, objs.gameArea, missionId);
        }
    }

    public List<MutableObjArea> GetAllMutObjArea()
    {
        return table.mutObjAreas;
    }

    /// <summary>Shows the map animations inside the w x h tiles view around (x, y), hides the rest.</summary>
    public void CheckMapAnimShow(int x, int y, int w, int h)
    {
        if (currMap == null)
            return;
        foreach (MapAnimBase anim in currMap.anims)
        {
            if (anim != null)
                anim.gameObject.SetActive(Mathf.Abs(anim.tX - x) <= w / 2 && Mathf.Abs(anim.tY - y) <= h / 2);
        }
    }

    #endregion

    #region Travel

    /// <summary>
    /// Puts the player at the point (its map, area, tile and facing, with the area's NPCs), then
    /// calls onArrive and onFinish.
    /// </summary>
    public void FastTravel(FastTravelPoint point, Action onArrive, Action onFinish)
    {
        TransferManager.Instance.Transfer(point, true, () =>
        {
            if (onArrive != null)
                onArrive();
            if (onFinish != null)
                onFinish();
        });
    }

    /// <summary>Sends the player back to the born point.</summary>
    public void ForceToBornPoint(Action fl)
    {
        FastTravel(table.bornPoint, fl, null);
    }

    /// <summary>Puts a save's position on the born point (used before its map is loaded).</summary>
    public static void LetPlayerGoHome(GameData data)
    {
        FastTravelPoint p = MapDataMgr.Instance.bornPoint;
        data.mapType = p.mapArea;
        data.areaType = p.gameArea;
        data.x = p.x;
        data.y = p.y;
    }

    public ExcalmatoryMark GetExcalmatoryMark()
    {
        return new GameObject("ExcalmatoryMark").AddComponent<ExcalmatoryMark>();
    }

    #endregion
}
