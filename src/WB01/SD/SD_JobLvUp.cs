/*
 * Defines an upgrade seed row that ties a jobId to a maximum level and an unlock level.
 */
using System;

namespace WB01.SD{
	[Serializable]
	public class SD_JobLvUp : GDataTools.IJsonEnable{
		public int id;
		public string name;
		public int jobId;
		public int maxLv;
		public int unlocklv;
		public string desc;
	}
}
