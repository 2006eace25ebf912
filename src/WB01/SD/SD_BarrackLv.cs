/*
 * Defines a barrack level seed row: a Level number with float base life, attack, defense and cost
 * values.
 */
using System;

namespace WB01.SD{
    [Serializable]
    public class SD_BarrackLv : GDataTools.IJsonEnable {
        public int Level;
        public float baselife;
        public float baseAtk;
        public float basedefense;
        public float basecost;
    }
}
