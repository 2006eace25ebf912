using System;
using GDataTools;
using System.Collections.Generic;

namespace WB01.SD
{
    /// <summary>
    /// Map record. Field names are the data keys, and the Chinese comments give the meaning of each
    /// value.
    /// </summary>
    [Serializable]
    public class SD_Scene : IJsonEnable
    {
		public int id;                      //地图索引
        public string name;				    //地图名称
		public int ourMines;                //我方的矿
		public int enemyMines;              //敌方的矿
		public int centerMines;             //中间的矿
		/// <summary>
		/// The mine positions are laid out from this width, so changing it moves every mine.
		/// </summary>
		public int sceneWidth;              //地图宽度（根据这个值去初始化矿的位置）
        /// <summary>
        /// Only types 0 to 4 are listed. Fields such as costTime, killNum and getcoin apply only to
        /// the types their comments name.
        /// </summary>
        public int sceneType;               //地图类型（0关卡战斗 1教学训练 2组队 3 多人绕击场 4侦查军情）
        public int startGold;               //初始金矿
        public int enemyGold;               //敌方初始金矿
        public int sceneBG;                 //背景图片
        public int[] ourUnits;              //我方部队
        public int[] enemyUnits;            //敌方部队
        public float ourBuildCostTime;      //我方建造基地花费的时间
        public float enemyBuildCostTime;    //敌方建造基地花费的时间
        public int enemyMaxPeople;          //敌方部队容量
        public int atkBP;                   //开始打主基地需要的boss分数
        public int AIAttack;                //电脑第一次出击的时间
        public int AIFallback;              //电脑撤退的血量
        /// <summary>
        /// Declared as the base timeline type, so entries typed SD_OtherTimeLine can also be stored
        /// here.
        /// </summary>
        public List<SD_SceneTimeLine> timeLine; //时间轴
        public string startDesc;            //开始前的描述
        public int startBP;                 //开始前的boss分数
        public string winString;             //获胜后的描述
        public string failString;            //失败后的描述
        public int rewardRMB;                //奖励钻石数量
        public string unlocks;              //解锁内容
        public string Awardid;                //胜利后的宝箱
        public int costTime;                //消耗时间（多人绕击场）
        public int killNum;                 //杀死敌人数量（多人绕击场）
        public float getcoin;                //基本金币收集量（多人侦察场）
    }
}
