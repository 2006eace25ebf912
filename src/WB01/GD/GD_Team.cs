/*
 * Holds per-side battle state built by GD_Battle; gold, curPeople and maxPeople read -1 until an
 * Init method sets them.
 */
using System.Collections.Generic;
using WB01.SD;
using UnityEngine;

namespace WB01.GD{
    // 战斗队伍数据
	public class GD_Team{
		public int team;
		public int gold = -1;
		public int curPeople = -1;
		public int maxPeople = -1;
		
		public Dictionary<int, int> JobLvUp;
		public List<int> buildList;
		public float buildDt;
		public float buildTimeRate;

		public GD_Team(){}
	}
}
