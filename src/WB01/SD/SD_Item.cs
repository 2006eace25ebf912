/*
 * Defines an item seed row with name, description, price and limit, plus the storeviv and
 * battlevive values.
 */
using System;

namespace WB01.SD{
	[Serializable]
	public class SD_Item : GDataTools.IJsonEnable{
		public int id;
		public string name;
		public string desc;
		public int price;
		public int limit;
		public int storeviv;
		public int battlevive;
	}
}
