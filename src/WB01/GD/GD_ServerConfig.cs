/*
 * Holds integer switches for features such as the lucky wheel, sign-in, sharing and ads, plus a
 * ver number, with no logic of its own.
 */
using WB01.SD;
using UnityEngine;

namespace WB01.GD{
    // 服务器配置
	public class GD_ServerConfig{
		
		public int luckywheel;	// 幸运转盘
		public int signday;	// 签到表
		public int share;
		public int bigreward;
		public int freermb;
		public int flybox;
		public int bannerad;
		public int pageAD;

		public int offlineAD;
		public int ver;

		public GD_ServerConfig(){

		}



	}
}
