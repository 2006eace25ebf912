using GDataTools;
using System;

namespace WB01.SD
{
    /// <summary>
    /// Unit stats record. GArcher reads scanRange, skinName, dmgRateForStatus, spd and atk from it
    /// through gd.
    /// </summary>
    [Serializable]
    public class SD_Unit : IJsonEnable
    {
        public int id;

        public string name;

        public int job;

        /// <summary>
        /// 生命值
        /// </summary>
        public int hp;

        /// <summary>
        /// 攻击力
        /// </summary>
        public int atk;

        /// <summary>
        /// 防御力
        /// </summary>
        public int def;

        /// <summary>
        /// 移动速度
        /// </summary>
        public float spd;

        /// <summary>
        /// 攻击速度
        /// </summary>
        public float atkSpd;

        /// <summary>
        /// 索敌范围
        /// </summary>
        public float scanRange;

        /// <summary>
        /// 消耗金矿
        /// </summary>
        public int cost;

        /// <summary>
        /// 人口数
        /// </summary>
        public int people;

        /// <summary>
        /// 制造时间
        /// </summary>
        public float costTime;

        /// <summary>
        /// 技能冷却
        /// </summary>
        public float sklCD;

        /// <summary>
        /// 攻击冷却
        /// </summary>
        public float atkCD;

        /// <summary>
        /// 攻击剩余多少血时会激发恐惧(炮台的话，是炮弹造成的状态提升比率)
        /// </summary>
        public float dmgRateForStatus;

        public int closeAtk;
        /// <summary>
        /// 等级可分配点数
        /// </summary>
        public int equipSklLvUp;

        public string skinName;
        public string des;

        /// <summary>
        /// 星级（兵种伤害血量转换要用，由于游戏中等级与兵种强度严重耦合，只能通过增设一个参数来转换了）
        /// </summary>
        public int star;

        public int baseCry;

        public int baseRmb;
    }
}
