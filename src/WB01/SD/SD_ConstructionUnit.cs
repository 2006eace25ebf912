/*
 * Defines a construction upgrade seed row: an effect value, a condition, the stone and time
 * needed, and a level, loaded from JSON.
 */
using System;

namespace WB01.SD{
    [Serializable]
    public class SD_ConstructionUnit : GDataTools.IJsonEnable {
        public int id;
        public string name;
        public float effect;
        public int condition;
        public int needStone;
        public int needTime;
        public int level;
    }
}
