/*
 * Holds tournament save state: bracket lists for each round, current step, mode, difficulty and
 * per-skill levels in JobLvUp, which is created on first use and reads 0 for a missing skill.
 */
using System.Collections.Generic;
using WB01.SD;
using UnityEngine;

namespace WB01.GD{
	// 锦标赛模式
	public class GD_Match{
		
		public int sklP;	// 自然助力点数
		public List<int> units;	// 自然助力单位
		public Dictionary<int, int> JobLvUp;
		public int startGold;	//就是初始金资源点
		public List<int> players16;	//锦标赛 16强参赛人员
		public List<int> players8;	//锦标赛 8强参赛人员
		public List<int> players4;	//锦标赛 4强参赛人员
		public List<int> players2;	//锦标赛 2强参赛人员
		public int winer; //0 is us
		public int currentStep;	//current round with player
        /// <summary>
        /// GD_Battle.InitWithMatch uses this as the key into matchScenes.
        /// </summary>
        public int matchMode;
		public int diff;
		public int playerRole;
        public double cd = 0;
        public int enemyRoleIndex;  
		public GD_Match(){
		}

		/// <summary>
		/// enemyRoleIndex indexes the matchroles list directly, so an index outside the list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public SD_MatchRole GetEnemy(){
			return MainData.allSeeds.matchroles[enemyRoleIndex];

		}

		public int GetSkillLv(技能 sklType){
			if(JobLvUp==null){
				JobLvUp = new Dictionary<int, int>();
			}
			int val = 0;
			JobLvUp.TryGetValue((int)sklType, out val);
			return val;
		}

		public void SetSKillLv(技能 sklType, int val){
			if(JobLvUp==null){
				JobLvUp = new Dictionary<int, int>();
			}
			JobLvUp[(int)sklType] = val;
		}

	}
}
