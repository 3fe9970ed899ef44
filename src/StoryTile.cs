using System;
using System.Collections.Generic;

namespace Framework.RPGMap
{
    /// <summary>
    /// A story tile of an area: arriving on it hands missions to the mission manager, and a
    /// levelKey names the level introduction shown there.
    /// </summary>
    [Serializable]
    public class StoryTile
    {
        public int x;
        public int y;
        public List<int> missions = new List<int>();
        public string levelKey;
    }
}
