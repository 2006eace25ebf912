/*
 * Defines a badge seed row with display texts, an icon name, a condition string and an award id,
 * serializable for JSON loading.
 */
using System;

namespace WB01.SD{
    [Serializable]
    public class SD_Badges : GDataTools.IJsonEnable {
        public int id;//奖章列表
        public string name;
        public string iconName;
        public string des;
        public string desunlock;
        public string condition;
        public string desUnlockCondition;
        public int award; //奖励方式步骤ID
    }
}
