/*
 * Represents a unit in play as a seed id plus per-unit offsets. Each stat property looks the seed
 * up again in MainData.allSeeds.units and adds its offset, e.g. seed atk 10 and atkPlus 3 give 13,
 * so a changed offset shows on the next read. scanRange has no offset.
 */
using UnityEngine;
using WB01.SD;

namespace WB01.GD{
	public class GD_Unit{
		public int sdId;
		public int team;
		public int hp;
		
		/// <summary>
		/// Offsets default to 0, so a new unit has exactly its seed's stats.
		/// </summary>
		public float spdPlus;
        public int hpMaxPlus;
        public int atkPlus;
		public int defPlus;
        public float atkSpdPlus;
        public int costPlus;
        public float costTimePlus;
		public float sklCDPlus;
        public float atkCDPlus;

		public GD_Unit(){

		}

		public SD_Unit sd{
            get{
                // A missing id is logged first, and the indexer below then throws
                // KeyNotFoundException.
                if (!MainData.allSeeds.units.ContainsKey(sdId))
                {
					Debug.LogError("未找到种子ID: " +sdId);
                }
                return MainData.allSeeds.units[sdId];
            }
		}
        
        public float spd{
            get{
                return sd.spd + spdPlus;
            }
        }
        public int hpMax{
            get{
                return sd.hp + hpMaxPlus;
            }
        }

        public float scanRange{
            get{
                return sd.scanRange;
            }
        }
        public int atk{
            get{
                return sd.atk + atkPlus;
            }
        }
        public int def{
            get{
                return sd.def + defPlus;
            }
        }
        public float atkSpd{
            get{
                return sd.atkSpd + atkSpdPlus;
            }
        }
        public int cost{
            get{
                return sd.cost + costPlus;
            }
        }
        public float costTime{
            get{
                return sd.costTime + costTimePlus;
            }
        }
        public float sklCD{
			get{
				return (sd.sklCD + sklCDPlus);
			}
		}

		public float atkCD{
            get{
                return sd.atkCD + atkCDPlus;
            }
        }
	}
}
