/*
 * Builds the starting setup for one battle from scene seed data in MainData.allSeeds and the
 * player's save in MainData.role. Each mode has its own Init method. It picks a scene, copies the
 * scene's timeline, sets mine amounts, unit choice lists and win type, and rebuilds teamDict with
 * a player team at key 0 and a computer team at key 1. One Init call is expected before the fields
 * are read, and any field a given Init leaves alone keeps its earlier value. AddUnitToTimeLine
 * appends extra spawn entries to the copied timeline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WB01.SD;

namespace WB01.GD{
	// 对战
	public class GD_Battle{
		/// <summary>
		/// Each Init fills this with a new list holding the scene's entries, so entries added for
		/// one battle never reach the seed's own list.
		/// </summary>
		public List<SD_SceneTimeLine> timeline;	// 时间轴

        /// <summary>
        /// InitFor_DEBUG copies this into both teams' gold; no Init method here assigns it, so it
        /// stays 0 unless it is set from outside.
        /// </summary>
        public int startGold;   // 战场初始金币

        public float buildRate; // 战场建造速率
		public float atkRate;
		public float hpRate;
		public int ourMine;		// 玩家资源量
		public int enemyMine;	// 敌人资源量
		public int centerMine;	// 中心地资源量
		public List<int> lUnits;	// 我方可选单位
		public List<int> rUnits;	// 敌方可选单位
		public int winType;	// 胜利条件
		/// <summary>
		/// This default matters only for InitFor_DEBUG, because every other Init overwrites it from
		/// the scene.
		/// </summary>
		public int sceneWidth = 4000;	// 战场长度
		public Dictionary<int, GD_Team> teamDict = new Dictionary<int, GD_Team>(); //  0是玩家 1是电脑
        public List<SD_OtherTimeLine> othertimeline;	// 时间轴
        public SD_Scene sd;
        public SD_OtherScene sdother;
        
        public GD_Battle(){
		}

		/*
		    新人引导
		 */
		public void InitWithGuide(){
			// The guide always plays scene 1, with fixed player units 1 to 6 and no bonuses from
			// the save.
			sd = MainData.allSeeds.scenes[1];
			this.sceneWidth = sd.sceneWidth;
			timeline = new List<SD_SceneTimeLine>();
			timeline.AddRange(sd.timeLine);

			this.buildRate = 1f;
			this.atkRate = 1f;
			this.hpRate = 1f;
			this.ourMine = sd.ourMines;
			this.enemyMine = sd.enemyMines;
			this.centerMine = sd.centerMines;
			this.winType = sd.sceneType;

			this.lUnits = new List<int>();
			this.lUnits.Add(1);
			this.lUnits.Add(2);
			this.lUnits.Add(3);
			this.lUnits.Add(4);
			this.lUnits.Add(5);
			this.lUnits.Add(6);
			this.rUnits = new List<int>(sd.enemyUnits);
			
			this.teamDict = new Dictionary<int, GD_Team>();
			GD_Team team0 = new GD_Team();
			team0.team = 0;
			team0.JobLvUp = new Dictionary<int, int>();
			team0.gold = sd.startGold;
			team0.maxPeople = 40;
			team0.curPeople = 0;
			// Cost time is turned into a rate, e.g. 2 gives 0.5; a cost time of 0 gives float
			// Infinity rather than an exception.
			team0.buildTimeRate = 1f/sd.ourBuildCostTime;

			GD_Team team1 = new GD_Team();
			team1.team = 0;
			team1.JobLvUp = new Dictionary<int, int>();
			team1.gold = sd.enemyGold;
            team1.maxPeople = sd.enemyMaxPeople;
			team1.curPeople = 0;
            team1.buildTimeRate = 1f / sd.enemyBuildCostTime;
			
			teamDict[0] = team0;
			teamDict[1] = team1;

		}
		/*
		    故事模式
		*/
		public void InitWithStory(int sid){
			// sid picks the story scene, and the player's units come from the scene instead of the
			// fixed 1 to 6 list.
			sd = MainData.allSeeds.scenes[sid];
			this.sceneWidth = sd.sceneWidth;
			timeline = new List<SD_SceneTimeLine>();
			timeline.AddRange(sd.timeLine);

			this.buildRate = 1f;
			this.atkRate = 1f;
			this.hpRate = 1f;
			this.ourMine = sd.ourMines;
			this.enemyMine = sd.enemyMines;
			this.centerMine = sd.centerMines;
			this.winType = sd.sceneType;

			this.lUnits = new List<int>(sd.ourUnits);
			this.rUnits = new List<int>(sd.enemyUnits);
			
			this.teamDict = new Dictionary<int, GD_Team>();
			GD_Team team0 = new GD_Team();
			team0.team = 0;
			// This is the save's dictionary itself, not a copy, so a change made through
			// team0.JobLvUp also changes MainData.role.story.JobLvUp.
			team0.JobLvUp = MainData.role.story.JobLvUp;		//玩家基地所有等级提升
			// Construction bonuses are added on top of the scene values and truncated to int: id 5
			// adds to gold and id 1 adds to the base of 40 people.
			team0.gold = sd.startGold + (int)MainData.GetConstructionUnit(5);
			team0.maxPeople = 40 + (int)MainData.GetConstructionUnit(1);
			team0.curPeople = 0;
			team0.buildTimeRate = 1f/sd.ourBuildCostTime;

			GD_Team team1 = new GD_Team();
			team1.team = 0;
			team1.JobLvUp = new Dictionary<int, int>();
			team1.gold = sd.enemyGold;
            team1.maxPeople = sd.enemyMaxPeople;
			team1.curPeople = 0;
            team1.buildTimeRate = 1f / sd.enemyBuildCostTime;

			teamDict[0] = team0;
			teamDict[1] = team1;
		}
		/*
		   锦标赛
		*/
		public void InitWithMatch(){
			// The match scene is chosen by the saved matchMode.
			sd = MainData.allSeeds.matchScenes[MainData.role.match.matchMode];
			this.sceneWidth = sd.sceneWidth;
			timeline = new List<SD_SceneTimeLine>();
            timeline.AddRange(sd.timeLine);

			this.buildRate = 1f;
			this.atkRate = 1f;
			this.hpRate = 1f;
			this.ourMine = sd.ourMines;
			this.enemyMine = sd.enemyMines;
			this.centerMine = sd.centerMines;
			this.winType = sd.sceneType;

			this.lUnits = new List<int>();
			this.lUnits.Add(1);
			this.lUnits.Add(2);
			this.lUnits.Add(3);
			this.lUnits.Add(4);
			this.lUnits.Add(5);
			this.lUnits.Add(6);
			this.rUnits = new List<int>(sd.enemyUnits);
			
			this.teamDict = new Dictionary<int, GD_Team>();
			GD_Team team0 = new GD_Team();
			team0.team = 0;
			team0.JobLvUp = MainData.role.match.JobLvUp;		//玩家基地所有等级提升
			team0.gold = sd.startGold + (int)MainData.GetConstructionUnit(5);
            // GetHeadBonus adds mode bonuses. The first argument is the side (0 player, 1
            // enemy) and the second the stat (2 gold, 1 population).
            team0.gold+=(int)MainData.GetHeadBonus(0,2,MainData.GMode.锦标赛);
			team0.maxPeople = 40 + (int)MainData.GetConstructionUnit(1);
			team0.maxPeople += (int)MainData.GetHeadBonus(0,1,MainData.GMode.锦标赛);
			team0.curPeople = 0;
			team0.buildTimeRate = 1f/sd.ourBuildCostTime;

			GD_Team team1 = new GD_Team();
			team1.team = 0;
			team1.JobLvUp = new Dictionary<int, int>();
			team1.gold = sd.enemyGold;					
			team1.gold += (int)MainData.GetHeadBonus(1,2,MainData.GMode.锦标赛);
            // The computer's cap here starts from a fixed 40 plus its head bonus;
            // sd.enemyMaxPeople is not read in this mode.
            team1.maxPeople = 40;
			team1.maxPeople += (int)MainData.GetHeadBonus(1,1,MainData.GMode.锦标赛);
			team1.curPeople = 0;
            team1.buildTimeRate = 1f / sd.enemyBuildCostTime;

			teamDict[0] = team0;
			teamDict[1] = team1;
		}
        //添加单位时间线
        SD_SceneTimeLine AddUnitToTimeLine(List<SD_SceneTimeLine> list, 单位 uid, int team, int num, float timeAt) {
			var tl = new SD_SceneTimeLine();
			tl.uid = (int)uid;
			tl.num = num;
			tl.team = team;
			tl.timeAt = timeAt;
			tl.atkRate = 1;
			tl.hpRate = 1;
			tl.towerFireHpRate = 1;
			list.Add(tl);
			return tl;
		}

        /*
            无尽模式 
         */
        public void InitWithEndless(){
			// curSceneId is a local copy, so the remap below leaves the saved id unchanged; the
			// bonus is computed from the saved id.
			int curSceneId = MainData.role.endless.curSceneId;
			
			this.atkRate = 1f;
			this.hpRate = 1f;
			// Scenes after 10 loop through 11 to 20, and every full ten of the saved id adds 5% atk
			// and hp. The division is done on ints before the float multiply; for example 25 plays
			// scene 16, and (25-10)/10 is 1, so bonus is 0.05.
			if( curSceneId>10 ){
				curSceneId = (curSceneId%10) + 11;
				float bonus = (MainData.role.endless.curSceneId-10)/10*0.05f;
				this.atkRate += bonus;
				this.hpRate += bonus;
			}

			// From here on curSceneId is the remapped id, which lies between 11 and 20 for any
			// saved id above 10.
			sd = MainData.allSeeds.endlessScenes[curSceneId];
			this.sceneWidth = sd.sceneWidth;
			timeline = new List<SD_SceneTimeLine>();
			timeline.AddRange(sd.timeLine);
			this.buildRate = 1f;	//建造速度不用改，要改timeline中的时间
			this.ourMine = sd.ourMines;
			this.enemyMine = sd.enemyMines;
			// Endless fights have no center mine and always use win type 1; the computer side gets
			// the fixed values below instead of scene values.
			this.centerMine = 0;
			this.winType = 1;

			this.lUnits = new List<int>();
			this.lUnits.Add(1);
			this.lUnits.Add(2);
			this.lUnits.Add(3);
			this.lUnits.Add(4);
			this.lUnits.Add(5);
			this.lUnits.Add(6);
			this.rUnits = new List<int>(sd.enemyUnits);

			// Only the first endless scene adds a player base at time 0.
			if(MainData.role.endless.curSceneId==1){
				AddUnitToTimeLine(timeline,单位.玩家基地, 0, 1, 0);
			}else{
				for(int i =0;i<MainData.role.endless.units.Count;i++){
					
				}
			}
			// A 自然助力 skill level of exactly 1 adds one 路障 on team -1 at time 0; any other level
			// adds nothing.
			if(MainData.role.endless.GetSkillLv(技能.自然助力)==1){
				AddUnitToTimeLine(timeline,单位.路障, -1, 1, 0);
            }

			this.teamDict = new Dictionary<int, GD_Team>();
			GD_Team team0 = new GD_Team();
			team0.team = 0;
			team0.JobLvUp = MainData.role.endless.JobLvUp;		//玩家基地所有等级提升
			team0.gold = sd.startGold + (int)MainData.GetConstructionUnit(5);
			team0.maxPeople = 40 + (int)MainData.GetConstructionUnit(1);
			team0.curPeople = 0;
			// Endless build timing is not scaled by the scene, so both sides use a rate of 1.
			team0.buildTimeRate = 1f ;	

			GD_Team team1 = new GD_Team();
			team1.team = 0;
			team1.JobLvUp = new Dictionary<int, int>();
			team1.gold = 30;
			team1.maxPeople = 400;
			team1.curPeople = 0;
			team1.buildTimeRate = 1f;

			teamDict[0] = team0;
			teamDict[1] = team1;
		}

        public void InitWithShizhongJian() {
            int curSceneId = MainData.role.shizhongjian.curSceneId;

            this.atkRate = 1f;
            this.hpRate = 1f;
            if(curSceneId > 10) {
                curSceneId = (curSceneId % 10) + 11;
                float bonus = (MainData.role.shizhongjian.curSceneId - 10) / 10 * 0.05f;
                this.atkRate += bonus;
                this.hpRate += bonus;
            }

            // The scene comes from OtherScenes and is also assigned to sd, through which the
            // common scene fields below are read.
            sdother = MainData.allSeeds.OtherScenes[curSceneId];
            sd = sdother;
            Debug.Log("关卡类型" + sdother.Type);
            Debug.Log("shangjing" + sdother.getcoin);
            this.sceneWidth = sd.sceneWidth;
            timeline = new List<SD_SceneTimeLine>();
            timeline.AddRange(sd.timeLine);
            this.buildRate = 1f;    //建造速度不用改，要改timeline中的时间
            this.ourMine = sd.ourMines;
            this.enemyMine = sd.enemyMines;
            this.centerMine = 0;
            this.winType = 1;       //胜利条件为消灭所有敌方单位

            this.lUnits = new List<int>();
            this.lUnits.Add(1);
            this.lUnits.Add(2);
            this.lUnits.Add(3);
            this.lUnits.Add(4);
            this.lUnits.Add(5);
            this.lUnits.Add(6);
            this.rUnits = new List<int>(sd.enemyUnits);

            this.teamDict = new Dictionary<int, GD_Team>();
            GD_Team team0 = new GD_Team();
            team0.team = 0;
            team0.JobLvUp = MainData.role.shizhongjian.JobLvUp;     //玩家基地所有等级提升
            team0.gold = sd.startGold + (int)MainData.GetConstructionUnit(5);
            team0.maxPeople = 40 + (int)MainData.GetConstructionUnit(1);
            team0.curPeople = 0;
            team0.buildTimeRate = 1f;

            GD_Team team1 = new GD_Team();
            team1.team = 0;
            team1.JobLvUp = new Dictionary<int, int>();
            team1.gold = 30;
            team1.maxPeople = 400;
            team1.curPeople = 0;
            team1.buildTimeRate = 1f;

            teamDict[0] = team0;
            teamDict[1] = team1;
        }
		/*
			DEBUG模式
		*/
		public void InitFor_DEBUG(){
			
			// This setup uses no scene: sd, sceneWidth, ourMine and enemyMine keep whatever they
			// held before, and both sides get units 1 to 6.
			this.timeline = new List<SD_SceneTimeLine>();
			this.buildRate = 1f;
			this.atkRate = 1f;
			this.hpRate = 1f;
			this.centerMine = 0;
			this.winType = 1;

			this.lUnits = new List<int>();
			this.lUnits.Add(1);
			this.lUnits.Add(2);
			this.lUnits.Add(3);
			this.lUnits.Add(4);
			this.lUnits.Add(5);
			this.lUnits.Add(6);
			
			this.rUnits = new List<int>();
			this.rUnits.Add(1);
			this.rUnits.Add(2);
			this.rUnits.Add(3);
			this.rUnits.Add(4);
			this.rUnits.Add(5);
			this.rUnits.Add(6);

			// The player side gets a base, a 矿工 and a 精英矛兵 at time 0, and nothing is spawned for
			// the computer.
			AddUnitToTimeLine(timeline,单位.玩家基地, 0, 1, 0);
			AddUnitToTimeLine(timeline,单位.矿工, 0, 1, 0);
			AddUnitToTimeLine(timeline,单位.精英矛兵, 0, 1, 0);

			this.teamDict = new Dictionary<int, GD_Team>();
			// Both teams take their gold from the startGold field; buildTimeRate is not set here,
			// so it stays at its float default of 0.
			GD_Team team0 = new GD_Team();
			team0.team = 0;
			team0.JobLvUp = new Dictionary<int, int>();
			team0.gold = startGold;
			team0.maxPeople = 40;
			team0.curPeople = 0;

			GD_Team team1 = new GD_Team();
			team1.team = 0;
			team1.JobLvUp = new Dictionary<int, int>();
			team1.gold = startGold;
			team1.maxPeople = 400;
			team1.curPeople = 0;

			teamDict[0] = team0;
			teamDict[1] = team1;
		}

	}
}
