/*
 * Builds a level's tile maps from rows of characters. Each area whose mapArea matches becomes
 * tiles on the drawn map and codes on the layered event map. Build first scans the matching areas
 * to size both maps, then Draw writes each area's characters. Draw writes the area's transfer,
 * restrict and story points last, so they overwrite the event codes that came from the characters.
 * Draw needs the maps that Build creates, so it runs only after them.
 */
using System.Collections.Generic;
using Framework.RPGMap;
using UnityEngine;
using VelreVik;

/// <summary>
/// A loaded map: showMap holds what is drawn (the map data characters), eventMap the event, story,
/// fight and switch layers the roles read; anims are the map's animations.
/// </summary>
public class MapCtrl : MonoBehaviour
{
    public MapAreaType mapArea;
    public tk2dTileMap showMap;
    public tk2dTileMap eventMap;
    public List<MapAnimBase> anims = new List<MapAnimBase>();

    /// <summary>Draws the map's areas on new tile maps sized to hold them all.</summary>
    public void Build(MapAreaType map, List<MapAreaInfo> areas)
    {
        mapArea = map;
        // The size is the furthest right and top edge of any matching area. Areas at x0 0 with
        // width 20 and at x0 15 with width 10 give w 25.
        int w = 0, h = 0;
        foreach (MapAreaInfo a in areas)
        {
            if (a.mapArea != map)
                continue;
            w = Mathf.Max(w, a.x0 + a.width);
            h = Mathf.Max(h, a.y0 + a.height);
        }
        showMap = NewTileMap("ShowMap", w, h, 1);
        // The event map gets one layer for each kind that TileEvent counts.
        eventMap = NewTileMap("EventMap", w, h, TileEvent.LayerCount);
        foreach (MapAreaInfo a in areas)
        {
            if (a.mapArea == map)
                Draw(a);
        }
    }

    tk2dTileMap NewTileMap(string name, int w, int h, int layers)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(transform, false);
        tk2dTileMap tm = go.AddComponent<tk2dTileMap>();
        tm.Build(w, h, layers);
        return tm;
    }

    void Draw(MapAreaInfo a)
    {
        for (int i = 0; i < a.rows.Count; i++)
        {
            string row = a.rows[i];
            // Rows are listed top first, so row 0 lands on the highest y. With 4 rows and y0 2,
            // row 0 goes to y 5 and row 3 to y 2.
            int y = a.y0 + a.rows.Count - 1 - i;
            for (int j = 0; j < row.Length; j++)
            {
                int x = a.x0 + j;
                char c = row[j];
                int ev = TileEvent.FromChar(c);
                // A character that maps to TileEvent.Empty writes nothing on either map.
                if (ev == TileEvent.Empty)
                    continue;
                // The drawn map stores the character itself as the tile value.
                showMap.SetTile(x, y, 0, c);
                eventMap.SetTile(x, y, TileEvent.LayerEvent, ev);
                eventMap.SetTile(x, y, TileEvent.LayerStory, 0);
                // Only 'g' tiles carry the area's grassFight value; every other drawn tile clears
                // the fight layer to 0.
                eventMap.SetTile(x, y, TileEvent.LayerFight, c == 'g' ? a.grassFight : 0);
                // '~' marks water, and every other drawn character is land.
                eventMap.SetTile(x, y, TileEvent.LayerSwitch, c == '~' ? TileEvent.Water : TileEvent.Land);
                if (ev == TileEvent.BridgeH || ev == TileEvent.BridgeV)
                {
                    GameObject bridge = new GameObject("Bridge");
                    bridge.AddComponent<BridgeTile>();
                    showMap.AddTilePrefab(x, y, 0, bridge);
                }
            }
        }
        for (int i = 0; i < a.transfers.Count; i++)
            eventMap.SetTile(a.transfers[i].x, a.transfers[i].y, TileEvent.LayerEvent, TileEvent.Transfer + i);
        for (int i = 0; i < a.restricts.Count; i++)
            eventMap.SetTile(a.restricts[i].x, a.restricts[i].y, TileEvent.LayerEvent, TileEvent.Restrict + i);
        for (int i = 0; i < a.stories.Count; i++)
            eventMap.SetTile(a.stories[i].x, a.stories[i].y, TileEvent.LayerStory, i + 1);
    }
}
