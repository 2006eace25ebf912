/*
 * Defines an achievement seed row with id, name and description, serializable for JSON loading
 * through GDataTools.
 */
using System;

namespace WB01.SD{
	[Serializable]
	public class SD_Achievement : GDataTools.IJsonEnable{
		public int id;
		public string name;
		public string desc;
	}
}
