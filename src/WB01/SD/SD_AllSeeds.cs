/*
 * Forms the root of all seed data loaded through GDataTools, mostly as dictionaries keyed by id.
 * GD_Battle reads its scene dictionaries, GD_Unit reads units, and GD_Match indexes the matchroles
 * list. ConstructionUnitDic holds a list of entries under each id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WB01.SD{
	[Serializable]
	// 全量种子数据
	public class SD_AllSeeds : GDataTools.IJsonEnable{
		public int version;
		public string createTime;

		public Dictionary<int, SD_Scene> scenes;	// 剧情地图
		public Dictionary<int, SD_Scene> endlessScenes;	// 无尽地图
		public Dictionary<int, SD_Scene> matchScenes;	// 锦标赛地图
		public Dictionary<int, SD_Unit> units;
		public List<SD_JobLvUp> joblvups;	// 玩家的建设和队伍升级
		public Dictionary<int, SD_Item> items;	// 道具数据	
		public List<SD_MatchRole> matchroles;	// 锦标赛角色
		public List<SD_MatchHead> matchheads;
		public SD_SoundDict soundDict;
		public Dictionary<int, SD_Achievement> achievements;
        public Dictionary<int, List<SD_ConstructionUnit>> ConstructionUnitDic;  //建设单位字典
        public Dictionary<int, SD_Badges> badges;   //勋章
        public Dictionary<int, SD_AwardBox> AwardBox;
        public Dictionary<int, string> barracks;//兵站名称
        public Dictionary<int, SD_BarrackLv> lvBarrack; //仓库升级
        public Dictionary<int, SD_OtherScene> OtherScenes;
		public Dictionary<int, SD_MatchLevel> mactchLevel;
    }
}
