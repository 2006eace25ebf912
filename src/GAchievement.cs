/*
 * Records one-time achievement unlocks for the current role and checks job upgrade levels against
 * level-up seed data. FireAchievement reads and writes MainData.role.achievements, keyed by the
 * enum value as an int, where a nonzero value means unlocked. Only the first unlock saves the
 * game, queues the popup and refreshes badges. UpdateUpgrade runs IsJobUpFull for seven jobs and
 * routes each full job to its matching 满级 achievement through FireAchievement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GAchievement
{
    public static void FireAchievement(成就 gaid)
    {
        if (MainData.role == null || MainData.role.achievements == null) return;

        int unlockState = 0;
        // TryGetValue leaves unlockState at 0 when the key is absent, so an unseen achievement counts as
        // locked.
        MainData.role.achievements.TryGetValue((int)gaid, out unlockState);
        // Any nonzero stored value counts as already unlocked, so repeat calls do nothing. They do
        // not save, show or refresh again.
        if (unlockState == 0)
        {
            // The flag is written before SaveGame so that the save includes it.
            MainData.role.achievements[(int)gaid] = 1;
            MainData.SaveGame();
            UIAchievementFire.AddShow(gaid);
            MainData.SetUnlockBadges();
        }
    }

    /// <summary>
    /// Each job is checked on its own, so one call can fire several achievements. Jobs that are
    /// already unlocked pass through FireAchievement as no-ops.
    /// </summary>
    public static void UpdateUpgrade(Dictionary<int, int> jobUpLv)
    {
        if (IsJobUpFull(jobUpLv, 职业.剑士))
        {
            FireAchievement(GAchievement.成就.满级剑士);
        }
        if (IsJobUpFull(jobUpLv, 职业.矿工))
        {
            FireAchievement(GAchievement.成就.满级矿工);
        }
        if (IsJobUpFull(jobUpLv, 职业.基地))
        {
            FireAchievement(GAchievement.成就.满级雕像);
        }
        if (IsJobUpFull(jobUpLv, 职业.弓手))
        {
            FireAchievement(GAchievement.成就.满级弓箭手);
        }
        if (IsJobUpFull(jobUpLv, 职业.矛兵))
        {
            FireAchievement(GAchievement.成就.满级矛士);
        }
        if (IsJobUpFull(jobUpLv, 职业.法师))
        {
            FireAchievement(GAchievement.成就.满级巫师);
        }
        if (IsJobUpFull(jobUpLv, 职业.巨人))
        {
            FireAchievement(GAchievement.成就.满级巨人);
        }
    }

    /// <summary>
    /// Every seed entry whose jobId matches must equal the stored level exactly. A level above
    /// maxLv also returns false. A job with no seed entries returns true.
    /// </summary>
    private static bool IsJobUpFull(Dictionary<int, int> jobUpLv, 职业 job)
    {
        int jid = (int)job;
        for (int i = 0; i < MainData.allSeeds.joblvups.Count; i++)
        {
            WB01.SD.SD_JobLvUp aJobLvUp = MainData.allSeeds.joblvups[i];
            if (aJobLvUp.jobId == jid)
            {

                if (!jobUpLv.ContainsKey(jid))
                {
                    return false;
                }
                if (jobUpLv[jid] != aJobLvUp.maxLv)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// These ints are the keys stored in the achievements dictionary, so renumbering a member would
    /// make saved entries point at a different achievement.
    /// </summary>
    public enum 成就
    {
        简单难度完成       = 0,
        困难难度完成       = 1,
        疯狂难度完成       = 2,

        剑士首胜           = 3,
        弓箭手首胜         = 4,
        巫师首胜           = 5,
        矛士首胜           = 6,
        巨人首胜           = 7,

        背后伤害           = 8,
        投掷长矛           = 9,
        利剑之跃           = 10,

        掉落黄金           = 11,
        最高人数           = 12,

        全力经济           = 13,
        方阵               = 14,
        弓箭手队形         = 15,

        满级矿工           = 16,
        满级弓箭手         = 17,
        满级剑士           = 18,
        满级矛士           = 19,
        满级雕像           = 20,
        满级巫师           = 21,
        满级巨人           = 22,

        不屑升级           = 23,

        赢取简单皇冠       = 24,
        赢取困难皇冠       = 25,
        赢取疯狂皇冠       = 26,

        解锁所有头像       = 27,
        解锁弓箭手头像     = 28,
        解锁矛士头像       = 29,
        解锁巫师头像       = 30,
        解锁巨人头像       = 31,

        撑过1个夜晚        = 32,
        撑过5个夜晚        = 33,
        撑过10个夜晚       = 34,
        撑过20个夜晚       = 35,

        击败100个敌人      = 36,
        击败1000个敌人     = 37,

        击败卡伊           = 38,
        路障               = 39,
        阿特尤斯活下来     = 40,

    }
}
