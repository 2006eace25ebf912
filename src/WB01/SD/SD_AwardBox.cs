/*
 * Defines an award box seed row with id, quanzhong, miniNum and an Award string, loaded from JSON.
 */
using System;

namespace WB01.SD{
    [Serializable]
    public class SD_AwardBox : GDataTools.IJsonEnable {
        public int id;
        public int quanzhong;
        public int miniNum;
        public string Award;
    }
}
