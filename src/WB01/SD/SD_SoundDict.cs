/*
 * Maps sound keys to sound ids; GActor looks up its keys.
 */
using System;
using System.Collections.Generic;
using GDataTools;

namespace WB01.SD
{
	[Serializable]
	public class SD_SoundDict : IJsonEnable
	{
		public Dictionary<string, string> dict;
	}
}
