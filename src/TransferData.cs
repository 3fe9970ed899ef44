using System;

namespace Framework.RPGMap
{
    /// <summary>
    /// A transfer tile of an area: stepping onto it (push false), or pushing on from it toward dir
    /// (push true: stairs, doors), takes the player to target. A crossing (cross true) joins two
    /// neighbouring areas, towns of two maps too, without a fade.
    /// </summary>
    [Serializable]
    public class TransferData
    {
        public int x;
        public int y;
        public bool push;
        public RoleDir dir = RoleDir.nullDir;
        public bool cross;
        public FastTravelPoint target;
    }
}
