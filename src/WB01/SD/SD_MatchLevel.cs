/*
 * A serializable match-level data record implementing IJsonEnable; it holds fields only, with no
 * logic.
 */
using System;
using GDataTools;

namespace WB01.SD
{
    [Serializable]
    public class SD_MatchLevel : IJsonEnable
    {
        public int id;
        public string name;
        public int needwinPoint;
        public int winReward;
        public int failpunish;
        public string BoxIds;
        public int rewardNum;
        public string productIds;
        public string plateId;
        public int surpluswinPoint;
    }
}
