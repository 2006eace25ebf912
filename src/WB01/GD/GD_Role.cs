/*
 * Serves as the root of the player's save: one object per game mode, item counts, currencies,
 * match history, and assorted counters and settings. Items are kept in two dictionaries, a
 * permanent one and a temporary one for items gained during a run, and the item methods either
 * combine them or pick one of them. The items dictionary and match history are created on first
 * use by their methods, while tmpItems exists from construction.
 */
using System.Collections.Generic;
using WB01.SD;
using UnityEngine;

namespace WB01.GD{
    // 玩家系数
	public class GD_Role{
		public GD_Story story;	// 剧情模式
		public List<GD_Story> storySaves;
		public GD_Match match;	// 锦标赛模式
		public GD_Endless endless;	// 无尽模式
		public Dictionary<int, int> items;
        public Dictionary<int,int> tmpItems = new Dictionary<int, int>();   //通关时的临时道具
        public int rmb;
        public Dictionary<int,int> achievements;	// 成就
		public int[] matchHistory;	// 锦标赛胜率记录
		
		public int saveCount;

		public int adIntTick;
		public int ADVideoCount;
		public int ADStaticCount;
		public float prevTimeTick;
		
		public float bigRewardRate;	// 大杯红包概率递增

		public Dictionary<int,float> tickSaves;
		public Dictionary<int,string> stringSaves;
		public Dictionary<string, int> dataGather;
        public double cd_Entermatch = 0;
        public double cd_EnterEndless = 0;

        public int crystals = 0;           // 水晶
        public int StoneMaterials = 0;       // 石材
        public Dictionary<int, int> currBattaleUnit;
        public List<int> unlockUnits;
        public Dictionary<int, int> skillDic;       // 玩家拥有技能技能id   lv
        public List<SD_Unit> ownUnitList;        //玩家现有单位数量
        public Dictionary<int, int> ConstructionLvDic;  // 玩家建设升级类型id  lv
        public Dictionary<int, int> BadgesAwardDic; //  玩家获得的奖章
        public Dictionary<int, int> Badges; // 玩家拥有的奖章
        public double cd_ConstructLvTime;   // 玩家升级冷却时间
        public int lvConstructId = 0;          // 玩家升级对应类型id
        public int battleKillNum = 0;          //玩家单局消灭敌方基地数
        public int winViewState = 0;            //该标志只向对局中的胜利或失败界面发送需要处理
        public int addspeedNum;             //客户端判断第三次合成初始化时间
        public GD_ShiZhongJian shizhongjian;
        public int TimeShizhongJian;
        public int DayMaxStoneCry = 3000;
        
        
        public string matchNicName;
        public List<SD_MatchRole> rankingsRoles;
        public int[] matchWin = new int[2];
        public int manyRmb;
        public bool MatchWeekStart = false;
        public int match_LevelId = 1;
        public int bgmuscOn = 5;
        public int effectVoice = 5;
        public int match_winpoint = 1000;
        
		public GD_Role(){ }
        
        /// <summary>
        /// Returns the permanent count plus the temporary count, with a missing id counting as 0,
        /// e.g. 3 and 2 give 5.
        /// </summary>
        public int GetItemNum(int id){
			if(items==null){ items = new Dictionary<int, int>(); }
			int cnt = 0;
			items.TryGetValue(id, out cnt);
            int tmpCnt = 0;
            tmpItems.TryGetValue(id, out tmpCnt);
            return cnt+tmpCnt;
		}

		public void AddItemNum(int id, int addNum){
			if(items==null){ items = new Dictionary<int, int>(); }
			int cnt = 0;
			items.TryGetValue(id, out cnt);
			cnt = cnt + addNum;
			items[id] = cnt;
		}
        public void AddTmpItemNum(int id, int addNum)
        {
            int cnt = 0;
            tmpItems.TryGetValue(id, out cnt);
            cnt = cnt + addNum;
            tmpItems[id] = cnt;
        }

        /// <summary>
        /// When the temporary count is above 0, the whole subNum comes off the temporary count;
        /// otherwise it comes off items.
        /// </summary>
        public void SubItemNum(int id, int subNum){
            int tmpCnt = 0;
            tmpItems.TryGetValue(id, out tmpCnt);
            if(tmpCnt>0)
            {
                AddTmpItemNum(id, -subNum);
            }
            else
            {
                int cnt = 0;
                items.TryGetValue(id, out cnt);
                AddItemNum(id, -subNum);
            }
        }
		// 胜场数
        public int GetMatchWinCount(int diff){
			if( matchHistory==null ){
				matchHistory = new int[3];
			}
			if( diff==-1 ){
				return matchHistory[0]+matchHistory[1] + matchHistory[2];
			}else{
				return matchHistory[diff];
			}
		}
		// 添加胜场
		public void AddMatchWin(int diff){
			if( matchHistory==null ){
				matchHistory = new int[3];
			}
			matchHistory[diff]++;
		}


	}
}
