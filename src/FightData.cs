using System;
using System.Collections.Generic;

namespace Framework.RPGMap
{
    /// <summary>
    /// A wild encounter table: each step on its tiles meets a creature with chance rate, one of
    /// aiIds (creature AI settings), or with chance rareRate one of rareAiIds.
    /// </summary>
    [Serializable]
    public class FightData
    {
        public int id;
        public float rate;
        public List<int> aiIds = new List<int>();
        public float rareRate;
        public List<int> rareAiIds = new List<int>();
    }
}
