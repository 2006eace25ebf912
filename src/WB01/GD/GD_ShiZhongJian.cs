/*
 * Holds ShiZhongJian-mode save state: current scene id, kill count and per-skill levels. JobLvUp
 * is created on first use, and a missing skill reads as 0. GD_Battle.InitWithShizhongJian gives
 * this dictionary to the player team and remaps any curSceneId above 10.
 */
using System.Collections.Generic;
using WB01.SD;
using UnityEngine;

namespace WB01.GD{
    public class GD_ShiZhongJian {

        public int sklP;   // 自然助力点数
        
        public Dictionary<int, int> JobLvUp;
        public int startGold;    //就是初始金资源点
        public int curSceneId;
        
        public int killCount;
        
        public GD_ShiZhongJian() {
        }

        public int GetSkillLv(技能 sklType) {
            if (JobLvUp == null) {
                JobLvUp = new Dictionary<int, int>();
            }
            int val = 0;
            JobLvUp.TryGetValue((int)sklType, out val);
            return val;
        }

        public void SetSkillLv(技能 sklType, int val) {
            if (JobLvUp == null) {
                JobLvUp = new Dictionary<int, int>();
            }
            JobLvUp[(int)sklType] = val;
        }
    }
}
