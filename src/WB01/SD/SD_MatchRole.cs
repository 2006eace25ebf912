/*
 * A serializable match-role data record implementing IJsonEnable; it holds plain fields and has no
 * behaviour.
 */
using System;
using GDataTools;

namespace WB01.SD
{
    [Serializable]
    public class SD_MatchRole : IJsonEnable
    {
        public int id;
        public string name;
        public int skin;
        public string startTxt;
        public string winTxt;
        public string failTxt;
        public int winpoint;
        public float winprobability;
        public int dice;
        public int floatingIndex;
    }
}
