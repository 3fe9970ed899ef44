namespace VelreVik
{
    /// <summary>
    /// The ids of the event, switch, story and fight layers of a map's event tile map, and the
    /// characters the map data draws them with.
    /// </summary>
    public static class TileEvent
    {
        // Event tile map layers.
        public const int LayerEvent = 0;
        public const int LayerStory = 1;
        public const int LayerFight = 2;
        public const int LayerSwitch = 3;
        public const int LayerCount = 4;

        // Event layer ids. Empty (-1) is the buffer between areas: nobody steps there.
        public const int Empty = -1;
        public const int Free = 0;
        public const int Block = 1;
        public const int JumpUp = 2;
        public const int JumpDown = 3;
        public const int JumpLeft = 4;
        public const int JumpRight = 5;
        public const int BridgeEntry = 6;
        public const int BridgeH = 7;
        public const int BridgeV = 8;
        public const int Doorplate = 10;
        public const int CopyBoss = 11;
        /// <summary>Restriction point i of the area is id Restrict + i.</summary>
        public const int Restrict = 50;
        /// <summary>The space-time tower's stairs and floor-menu tile (TSLayerDataMgr.TryTriggerMoveEvent).</summary>
        public const int TimeSpace = 71;
        /// <summary>Transfer point i of the area is id Transfer + i.</summary>
        public const int Transfer = 100;

        // Switch layer ids.
        public const int Land = 0;
        public const int Water = 1;

        public static bool IsJump(int id)
        {
            return id >= JumpUp && id <= JumpRight;
        }

        public static RoleDir JumpDir(int id)
        {
            switch (id)
            {
                case JumpUp: return RoleDir.up;
                case JumpDown: return RoleDir.down;
                case JumpLeft: return RoleDir.left;
                case JumpRight: return RoleDir.right;
            }
            return RoleDir.nullDir;
        }

        /// <summary>The event id a map data character draws ('g' grass and '~' water are free).</summary>
        public static int FromChar(char c)
        {
            switch (c)
            {
                case '.': case 'g': case '~': return Free;
                case '#': return Block;
                case '^': return JumpUp;
                case 'v': return JumpDown;
                case '<': return JumpLeft;
                case '>': return JumpRight;
                case 'E': return BridgeEntry;
                case '=': return BridgeH;
                case 'H': return BridgeV;
                case 'D': return Doorplate;
                case 'B': return CopyBoss;
                case 'T': return TimeSpace;
            }
            return Empty;
        }
    }
}
