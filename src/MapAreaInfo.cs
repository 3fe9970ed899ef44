using System;
using System.Collections.Generic;

namespace Framework.RPGMap
{
    /// <summary>
    /// One game area drawn on its map: rows of characters (top row first, see VelreVik.TileEvent),
    /// whose last row starts at tile (x0, y0), with its transfer, story and restriction tiles.
    /// 'g' tiles meet the encounters of fight grassFight; '~' tiles are water.
    /// </summary>
    [Serializable]
    public class MapAreaInfo
    {
        public MapAreaType mapArea;
        public GameAreaType gameArea;
        public string nameKey;
        public bool cave;
        public int x0;
        public int y0;
        public List<string> rows = new List<string>();
        public int grassFight;
        public List<TransferData> transfers = new List<TransferData>();
        public List<StoryTile> stories = new List<StoryTile>();
        public List<RestrictData> restricts = new List<RestrictData>();

        public int width
        {
            get
            {
                int w = 0;
                foreach (string r in rows)
                    w = Math.Max(w, r.Length);
                return w;
            }
        }

        public int height
        {
            get { return rows.Count; }
        }

        public bool Contains(int x, int y)
        {
            return x >= x0 && y >= y0 && x < x0 + width && y < y0 + height;
        }
    }
}
