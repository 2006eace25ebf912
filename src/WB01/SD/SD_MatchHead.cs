/*
 * Defines a tournament head seed row: the win count and match level it needs, base coin, attack,
 * life, move and build values, and increases for coin, defense and people.
 */
using System;

namespace WB01.SD{
	[Serializable]
	public class SD_MatchHead : GDataTools.IJsonEnable{
		public int id;
		public string name;
		public string desc;
		public int needWinCount;
		public int needMatchLevel;
		public float baseCoin;
		public float baseAtk;
		public float baseLife;
		public float baseMove;
		public int CoinIncrease;
		public float baseCreat;
		public int defenseIncrease;
		public int peopleIncrease;
	}
}
