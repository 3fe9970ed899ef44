using System;

namespace Framework.RPGMap
{
    /// <summary>
    /// A restriction point: from its tile no step toward dir until AreaRestrict opens key;
    /// tipsKey is the text shown when the way is refused.
    /// </summary>
    [Serializable]
    public class RestrictData
    {
        public int x;
        public int y;
        public RoleDir dir;
        public int key;
        public string tipsKey;
    }
}
