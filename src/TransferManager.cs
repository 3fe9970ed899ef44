using System;
using System.Collections.Generic;
using Framework.RPGMap;
using UnityEngine;

/// <summary>
/// Which map and game area the player is in, and the moves between them: the old area's NPCs go,
/// the map is built when it changes, the player is placed, and the new area's NPCs come.
/// </summary>
public class TransferManager : MonoSingleton<TransferManager>
{
    public MapAreaType currMapArea { get; private set; }
    public GameAreaType currGameArea { get; private set; }
    /// <summary>True from the start of a transfer until the new area's NPCs are loaded.</summary>
    public bool bTransfering { get; private set; }

    /// <summary>
    /// Enters the map at the save's position (a new game or a loaded save): the area's NPCs go back
    /// to their saved points and a saved companion joins the player again.
    /// </summary>
    public void EnterCurrData(Action fl)
    {
        GameData data = DataManager.I.currData;
        List<NPCSavData> points = data.npcAreaPoints;
        HenchmanLoadData henchman = data.henchman;
        Transfer(new FastTravelPoint
        {
            mapArea = data.mapType,
            gameArea = data.areaType,
            x = data.x,
            y = data.y,
            roleDir = data.dir
        }, false, () =>
        {
            RoleManager roles = RoleManager.Instance;
            if (roles != null && points != null)
                roles.SetAreaNPCPoints(data.mapType, data.areaType, points);
            if (roles == null || henchman == null || PlayerControl.Instance == null)
            {
                if (fl != null)
                    fl();
                return;
            }
            Action<NPCBase> join = npc =>
            {
                if (npc != null)
                {
                    npc.gameObject.SetActive(true);
                    npc.SetRolePoint(henchman.x, henchman.y);
                    npc.SetDirection(henchman.dir);
                    PlayerControl.Instance.SetHenchman(npc);
                }
                if (fl != null)
                    fl();
            };
            // The area's own NPC of that name, where it has one; else a new one joins.
            NPCBase own = roles.GetNPCByNameKey(henchman.key);
            if (own != null)
                join(own);
            else
                roles.GetNpcInArea(henchman.key, henchman.mapArea, henchman.gameArea, join);
        });
    }

    /// <summary>
    /// Moves the player to the point; fade marks a door (the screen fades while the area loads)
    /// rather than a walk across. fl runs once the new area's NPCs are there.
    /// </summary>
    public void Transfer(FastTravelPoint point, bool fade, Action fl)
    {
        bTransfering = true;
        // Entering a cave from outside one keeps the point left: the escape item returns there.
        PlayerControl left = PlayerControl.Instance;
        if (left != null && currGameArea != GameAreaType.None && !IsInCave() && IsCave(point.gameArea))
            DataManager.I.currData.quickRetuenPos = new FastTravelPoint { mapArea = currMapArea, gameArea = currGameArea, x = left.tX, y = left.tY, roleDir = left.roleDir };
        RoleManager roles = RoleManager.Instance;
        if (roles != null)
            roles.DestroyCurrAreaNPC();

        MapManager map = MapManager.Instance;
        if (map.currMap == null || map.currMap.mapArea != point.mapArea)
            map.LoadMap(point.mapArea);
        GameAreaType from = currGameArea;
        bool entered = from != point.gameArea;
        currMapArea = point.mapArea;
        currGameArea = point.gameArea;

        GameData data = DataManager.I.currData;
        if (data != null)
        {
            data.mapType = point.mapArea;
            data.areaType = point.gameArea;
            data.x = point.x;
            data.y = point.y;
        }
        map.SetArea(point.gameArea);

        PlayerControl player = PlayerControl.Instance;
        if (player != null)
        {
            player.SetRolePoint(point.x, point.y);
            player.SetDirection(point.roleDir);
            if (player.henchman != null)
                player.henchman.SetRolePoint(point.x, point.y);
        }

        Action done = () =>
        {
            bTransfering = false;
            // Entering the tower's floor area builds its state and floor objects.
            if (entered)
                TSLayerDataMgr.Instance.TryTriggerLoadEvent();
            // The area change runs its registered event, if any, which goes on to fl.
            AreaEventMgr.OnChange(from, point.gameArea, () =>
            {
                if (fl != null)
                    fl();
            });
        };
        if (roles != null)
            roles.LoadAreaNPC(point.mapArea, point.gameArea, done);
        else
            done();
    }

    public bool IsInCave()
    {
        return IsCave(currGameArea);
    }

    static bool IsCave(GameAreaType gameArea)
    {
        MapAreaInfo area = MapDataMgr.Instance.GetArea(gameArea);
        return area != null && area.cave;
    }

    /// <summary>The area's name (its text key through Localization).</summary>
    public string GetGameAreaName(GameAreaType gameArea)
    {
        MapAreaInfo area = MapDataMgr.Instance.GetArea(gameArea);
        return Localization.Get(area != null && !string.IsNullOrEmpty(area.nameKey) ? area.nameKey : gameArea.ToString());
    }
}
