/*
 * Holds the static game state: seed data loaded from a JSON resource picked by language, and the
 * player role, which is read from, initialised into and written to a JSON file under the
 * persistent data path. LoadAllSeeds has to run before InitRole, UpdateUnlockList and the badge
 * methods, because they read allSeeds. Most mutators update counters in role.dataGather, a
 * string-keyed map shared by tracking data, badge progress, video counts and daily stamps, and
 * then call SaveGame, which rewrites the whole file. Daily limits work by comparing a stored
 * GameUtil.SystemDay value with the current one.
 */
using System;
using UnityEngine;
using System.IO;
using WB01.SD;
using WB01.GD;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

public class MainData
{
	/// <summary>
	/// SetVideoCount and GetVideoCount build their keys from these member names, so renaming a
	/// member changes which saved counter it reads.
	/// </summary>
	public enum GMode
	{
		引导,
		故事,
		锦标赛,
		无尽,
		石中剑
	}

	public enum 其它物品{
		钻石 = 10001,
		水晶 = 10002,
		石材 = 10003,
	}

	public static SD_AllSeeds allSeeds;
	public static GD_Role role;
	/// <summary>
	/// Not saved; it counts ShowBattleADPage calls for the current run only.
	/// </summary>
	static int _adCount;

	public static int GAdShopState = 0;

	/// <summary>
	/// Only "en" selects the English seed file; every other language code falls back to the default
	/// file.
	/// </summary>
	public static void LoadAllSeeds()
	{
		TextAsset asset = null;

		string lang = UIManager.GetLng();
		Lng._curLang = lang;
		switch (lang)
		{
			case "en":
				asset = Resources.Load<TextAsset>("Data/SD_AllSeeds_en");
				break;
			default:
				asset = Resources.Load<TextAsset>("Data/SD_AllSeeds");
				break;
		}
		allSeeds = JsonConvert.DeserializeObject<SD_AllSeeds>(asset.text);
		Debug.Log("读取"+ lang + "种子成功 版本号:" + allSeeds.version+" 创建时间:"+ allSeeds.createTime);
	    Lng.SetLanguage(Lng._curLang);
	}

	/// <summary>
	/// Resets the role to a fresh save: empty item and achievement maps, three story save slots,
	/// units 1 and 2 unlocked and placed in battle slots 1 and 2, and constructions 1 to 5 at level
	/// 1. An existing role object is reused, and its Badges and rankingsRoles are kept if they are
	/// already set. Needs allSeeds to be loaded, because owned units and badge maps are built from
	/// it.
	/// </summary>
	public static void InitRole()
	{
        if (role == null)
            role = new GD_Role();
        role.items = new Dictionary<int, int>();
        role.rmb = 0;

        role.story = null;
        role.match = null;
        role.endless = null;
        role.achievements = new Dictionary<int, int>();
        role.storySaves = new List<GD_Story>();
        // Three null entries give storySaves three slots from the start.
        role.storySaves.Add(null);
        role.storySaves.Add(null);
        role.storySaves.Add(null);

        role.tickSaves = new Dictionary<int, float>();
        role.stringSaves = new Dictionary<int, string>();
        role.dataGather = new Dictionary<string, int>();
        role.currBattaleUnit = new Dictionary<int, int>();
        // Key and value are both the unit id. ModelSkinUpdate reads this map by its Index field to
        // pick which unit each preview model shows.
        role.currBattaleUnit.Add(1, 1);
        role.currBattaleUnit.Add(2, 2);
        role.ConstructionLvDic = new Dictionary<int, int>();
        for (int i = 1; i <= 5; i++)
        {
            role.ConstructionLvDic[i] = 1;
        }

        role.unlockUnits = new List<int>() { 1, 2 };

        role.ownUnitList = new List<SD_Unit>();
        for (int i = 0; i < role.unlockUnits.Count; i++)
        {
            // Unit ids index allSeeds.units directly, so ids 1 and 2 must be keys there.
            role.ownUnitList.Add(allSeeds.units[role.unlockUnits[i]]);
        }

        role.DayMaxStoneCry = 3000;
        role.BadgesAwardDic = new Dictionary<int, int>();
        // BadgesAwardDic is rebuilt on every call, while Badges below is filled only when it is
        // null.
        foreach (int key in allSeeds.badges.Keys)
        {
            role.BadgesAwardDic[key] = 0;
        }
        if(role.Badges==null)
        {
            role.Badges = new Dictionary<int, int>();
            foreach (int key in allSeeds.badges.Keys)
            {
                role.Badges[key] = 0;
            }
        }

        //时中剑
        ResetTimeSZJ();

        //排行榜
        if (role.rankingsRoles == null)
        {
            role.rankingsRoles = new List<SD_MatchRole>();
            // In this run, rankingsRoles becomes the seed list object itself, so changing it also
            // changes allSeeds.matchroles.
            role.rankingsRoles = allSeeds.matchroles;

        }

    }

	/// <summary>
	/// Walks the level keys in ascending order, keeps the last level whose needwinPoint the points
	/// reach, and stops at the first level they miss. Example: thresholds 0, 100 and 300 at keys 1,
	/// 2 and 3 with winpoint 150 return the key-2 level. Returns null when winpoint is below the
	/// first threshold. The result depends on thresholds rising with the key.
	/// </summary>
	public static SD_MatchLevel GetDuanwei(int winpoint)
	{
		ArrayList keys = new ArrayList();
		keys.AddRange(allSeeds.mactchLevel.Keys);
		keys.Sort();
		SD_MatchLevel result = null;
		for (int i = 0; i < keys.Count; i++)
		{
			int k = (int)keys[i];
			SD_MatchLevel v = allSeeds.mactchLevel[k];
			if (winpoint >= v.needwinPoint)
			{
				result = v;
			}
			else
			{
				break;
			}
		}
		keys=null;
		return result;
	}

	/// <summary>
	/// Serializes the whole role to JSON and overwrites SaveData.dat. Most mutators here call it,
	/// so each of them rewrites the full file.
	/// </summary>
	public static void SaveGame()
	{
		string json = JsonConvert.SerializeObject(role);
		File.WriteAllText(Application.persistentDataPath + "/SaveData.dat", json);
		Debug.Log("保存成功");

    }

	/// <summary>
	/// Reads SaveData.dat; if the read throws for any reason, it falls back to the PlayerPrefs key
	/// "SaveData". If neither source exists, it builds a fresh role and saves it immediately, so
	/// the next start finds the file.
	/// </summary>
	public static void LoadGame()
	{
        Debug.Log("SaveURL: " + Application.persistentDataPath + "/SaveData.dat");
        string saveTxt = null;
        try
        {
            saveTxt = File.ReadAllText(Application.persistentDataPath + "/SaveData.dat");
        }
        catch(Exception e)
        {
            Debug.Log("没有存档文件");
            if(PlayerPrefs.HasKey("SaveData"))
            {
                saveTxt = PlayerPrefs.GetString("SaveData");
                role = JsonConvert.DeserializeObject<GD_Role>(saveTxt);
                Debug.Log("读取旧档成功");
            }
        }
        if (saveTxt != null)
        {
            role = JsonConvert.DeserializeObject<GD_Role>(saveTxt);
            Debug.Log(role.cd_Entermatch);
            Debug.Log("读取成功");
        }
		else
		{
			InitRole();
			Debug.Log("创建新存档");
			SaveGame();
		}
	}
    /// <summary>
    /// Deletes any existing file first, so the file ends up holding only info followed by a line
    /// break.
    /// </summary>
    static void CreateFile(string path, string info)
    {
        FileInfo file = new FileInfo(path);
        if (file.Exists)
        {
            file.Delete();
        }
        StreamWriter sw = file.CreateText();
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }
    /// <summary>
    /// Returns null when the file can't be opened. Lines are joined with no separator, so the line
    /// breaks are dropped from the result.
    /// </summary>
    static string LoadFile(string path)
    {

        //读取文件返回string
        //读取
        StreamReader sr = null;
        try
        {
            sr = File.OpenText(path);
        }
        catch (Exception e)
        {
            return null;
        }
        string text = string.Empty;
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            text += line;
        }
        sr.Close();
        sr.Dispose();
        return text;
    }

    /// <summary>
    /// Instance method that appends info as a new line and creates the file if it is absent. path
    /// and name are joined with "//".
    /// </summary>
    void CreateFile(string path, string name, string info)
    {
        StreamWriter sw;    
        FileInfo file = new FileInfo(path + "//" + name);
        if (!file.Exists)
        {
            sw = file.CreateText();
        }
        else
        {
            sw = file.AppendText();
        }
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }

    /// <summary>
    /// Resets the daily ad-video and static-ad counts when at least one day has passed since adIntTick.
    /// </summary>
    public static void UpdateADTick()
    {
        int now = GameUtil.SystemDay();    
        int passDay = now - role.adIntTick;
        int nowDigits = now.ToString().Length;
        int lastDigits = role.adIntTick.ToString().Length;
        if(nowDigits!=lastDigits)
        {
            role.adIntTick = 0;
        }
        Debug.Log("上次刷新日期:"+ role.adIntTick);
        Debug.Log("当前日期:" + now);
        Debug.Log("PassDay:" + passDay);
        // Clears both counts once the current day is at least one day past the stored tick.
        // Example: stored 100 and now 101 give passDay 1 and a reset, while a second call on the
        // same day does nothing. The new tick is saved at once.
        if (passDay >= 1)
        {
            role.adIntTick = now;
            role.ADVideoCount = 0;//胜利之声每日看广告次数
            role.ADStaticCount = 0;
            SaveGame();
        }
    }
       

   
  
    public static void ShowBattleADPage()
    {
        // Nothing in MainData resets _adCount, so from the fourth call onward every call requests
        // the interstitial.
        _adCount++;
        if(_adCount>=4)
        {
            SDKInterface.Battle_ADPage();
        }
    }

    //id带上难度（简单、困难、疯狂）
    public static void AddGatherData(string id, int addVal, int type,int diff=-1)
    {
        if (role.dataGather == null)
        {
            role.dataGather = new Dictionary<string, int>();
        }

        switch (diff)
        {
            case 1:
                id = "简单" + id;
                break;

            case 2:
                id = "困难" + id;
                break;

            case 3:
                id = "疯狂" + id;
                break;
        }

        string key = id+ "_"+type;
        int val = 0;
        role.dataGather.TryGetValue(key, out val);
        val += addVal;
        role.dataGather[key] = val;

        SDKInterface.GatherData(id, val, addVal,type);
        SaveGame();
    }

    public static void AddBadgesData(string p1, string p2, string p3, int addVal)
    {
        if (role.dataGather == null)
        {
            role.dataGather = new Dictionary<string, int>();
        }
        
        // The parts are joined without a separator, so the key must match what SetUnlockBadges
        // looks up: type, level and difficulty for type 1 (for example "1", "3", "2" gives 132),
        // and type, "0" and difficulty for type 2. This method doesn't save directly;
        // SetUnlockBadges saves at its end.
        string key = p1+p2+p3;
        Debug.Log("徽章" + key);
        int val = 0;
        role.dataGather.TryGetValue(key, out val);
        val += addVal;
        role.dataGather[key] = val;

        SetUnlockBadges();
    }

    public static void SetVideoCount(GMode mode,int addVal)
    {
        if (role.dataGather == null)
        {
            role.dataGather = new Dictionary<string, int>();
        }
        string key = mode + "video";
        Debug.Log(key);
        int val = 0;
        role.dataGather.TryGetValue(key, out val);
        val += addVal;
        // Clamped so that a negative addVal never leaves a count below zero.
        if(val<0)
        {
            val = 0;
        }
        role.dataGather[key] = val;
        SaveGame();
    }

    public static int GetVideoCount(GMode mode)
    {
        if (role.dataGather == null)
        {
            role.dataGather = new Dictionary<string, int>();
        }
        // Same key as SetVideoCount; for example, GMode.故事 gives 故事video. A missing key reads as
        // 0.
        string key = mode + "video";
        Debug.Log(key);
        int val = 0;
        role.dataGather.TryGetValue(key, out val);
        return val;
    }

    /// <summary>
    /// Re-checks every badge's comma-separated condition, whose first field is the type, and marks
    /// each met badge through SetBadgesAwardState; badges already met are marked again. Field 1 is
    /// read only by type 1, field 2 by types 1, 2 and 4, and field 3 is the threshold for types 1
    /// to 5. Other types are ignored, and a non-numeric field makes int.Parse throw.
    /// </summary>
    public static void SetUnlockBadges()
    {
        foreach (var item in allSeeds.badges.Values)
        {
            string[] fields = Regex.Split(item.condition, ",", RegexOptions.IgnoreCase);
            int type = int.Parse(fields[0]);

            switch (type)
            {
                case 1:
                    int level = int.Parse(fields[1]);
                    int diff = int.Parse(fields[2]);
                    int clearCount = 0;
                    // The key is plain concatenation; for example, level 12 and difficulty 3 give
                    // "1123".
                    string findKey = type.ToString() + level.ToString() + diff.ToString();
                    role.dataGather.TryGetValue(findKey, out clearCount);            
                    if (clearCount >= int.Parse(fields[3]))
                    {
                        SetBadgesAwardState(item.id);
                    }
                    break;
                case 2:
                    int diff2 = int.Parse(fields[2]);
                    // Type 2 has no level, so "0" takes its place; difficulty 2 gives key "202".
                    string findKey2 = type.ToString()+"0"+diff2.ToString();
                    int winCount = 0;
                    role.dataGather.TryGetValue(findKey2, out winCount);
                    if (winCount >= int.Parse(fields[3]))
                    {
                        SetBadgesAwardState(item.id);
                    }
                    break;
                case 3:
                    // With no endless run in progress, this badge can't be met.
                    if (role.endless != null && role.endless.passDay >= int.Parse(fields[3]))
                    {
                        SetBadgesAwardState(item.id);
                    }
                    break;
                case 4:
                    int id = int.Parse(fields[2]);
                    // An unowned unit counts as star 1, and if several owned entries share the id,
                    // the last one wins.
                    int starVal = 1;
                    foreach (var unit in role.ownUnitList)
                    {
                        if (unit.id == id)
                        {
                            starVal = unit.star;
                        }
                    }
                    if (starVal >= int.Parse(fields[3]))
                    {
                        SetBadgesAwardState(item.id);
                    }
                    break;
                case 5:
                    int need = int.Parse(fields[3]);
                    int count = 0;
                    // Counts only the achievements whose value is exactly 1.
                    foreach (var val in role.achievements.Values)
                    {
                        if (val == 1)
                        {
                            count += 1;
                        }
                    }
                    if (count >= need)
                    {
                        SetBadgesAwardState(item.id);
                    }
                    break;
            }
        }
        SaveGame();
    }

    /// <summary>
    /// Marks the badge as earned and records in stringSaves the day it was first earned; a missing
    /// entry reads as null, so the day is stored only once. The award state moves from 0 to 1, and
    /// any other value is kept.
    /// </summary>
    static void SetBadgesAwardState(int badgeId)
    {
        role.Badges[badgeId] = 1;
        string prevRecord=string.Empty;
        role.stringSaves.TryGetValue(badgeId, out prevRecord);
        if(prevRecord==null)
        {
            role.stringSaves[badgeId] = GameUtil.SystemDay().ToString();
        }

        int awardState = 0;
        role.BadgesAwardDic.TryGetValue(badgeId, out awardState);
        if(awardState==0)
        {
            role.BadgesAwardDic[badgeId] = 1;
        }
     
    }

    /// <summary>
    /// Returns how many uses are left today. On a new day it stores the day and zeroes the counter
    /// under saveKeyName, then subtracts the counter from maxNum. Example: maxNum 5 with 2 uses
    /// recorded today returns 3. It neither increments the counter nor saves.
    /// </summary>
    public static int SurplusCount(int maxNum, string saveKeyName, string saveDaykey)
    {
        int prevDay = 0;
        role.dataGather.TryGetValue(saveDaykey, out prevDay);
        int day = GameUtil.SystemDay();
        if (prevDay != day)
        {
            role.dataGather[saveDaykey] = day;
            role.dataGather[saveKeyName] = 0;
        }
        int prevCount = 0;
        role.dataGather.TryGetValue(saveKeyName, out prevCount);
        return maxNum - prevCount;
    }

    //建造物升级 返回 
    public static float GetConstructionUnit(int id)
    {
        // Levels start at 1 while the seed list is zero-based, so level 1 reads entry 0.
        int lv = role.ConstructionLvDic[id];
        return allSeeds.ConstructionUnitDic[id][lv - 1].effect;
    }

    //本次战役解锁英雄列表
    public static void UpdateUnlockList()
    {
        if (role.story != null)
        {
            if (role.currBattaleUnit == null)
            {
                role.currBattaleUnit = new Dictionary<int, int>();
                role.currBattaleUnit.Add(1, 1);
                role.currBattaleUnit.Add(2, 2);
            }
            if (role.story.curSceneId > 1 && !role.unlockUnits.Contains(3))
            {
                role.unlockUnits.Add(3);
                role.ownUnitList.Add(allSeeds.units[3]);
                role.currBattaleUnit[3] = 3;
            }
            if (role.story.curSceneId > 4 && !role.unlockUnits.Contains(4))
            {
                role.unlockUnits.Add(4);
                role.ownUnitList.Add(allSeeds.units[4]);
                role.currBattaleUnit[4] = 4;
            }
            if (role.story.curSceneId > 6 && !role.unlockUnits.Contains(5))
            {
                role.unlockUnits.Add(5);
                role.ownUnitList.Add(allSeeds.units[5]);
                role.currBattaleUnit[5] = 5;
            }
            if (role.story.curSceneId > 10 && !role.unlockUnits.Contains(6))
            {
                role.unlockUnits.Add(6);
                role.ownUnitList.Add(allSeeds.units[6]);
                role.currBattaleUnit[6] = 6;
            }
        }
        foreach (var item in role.unlockUnits)
        {
            Debug.Log("当前解锁"+item);
        }
        SaveGame();
    }

    //石中剑 重置
    public static void ResetTimeSZJ()
    {

        int prevDay = 0;
        role.dataGather.TryGetValue("TimeShizhongJian", out prevDay);
        int day = GameUtil.SystemDay();
        if (prevDay != day)
        {
            role.dataGather["TimeShizhongJian"] = day;
            role.TimeShizhongJian =0; 
        }

    }

    //获取锦标赛头像皮肤加成
    public static float GetHeadBonus(int team,int type, GMode mode)
    {
        float bonus = 1;
        if(mode==GMode.锦标赛)
        {
            SD_MatchHead head = null;
            if (team == 0)
            {
                  head = allSeeds.matchheads[role.match.playerRole];
            }
            else if (team == 1)
            {
                head = allSeeds.matchheads[allSeeds.matchroles[role.match.enemyRoleIndex].skin - 1];
            }

            if (head != null)
            {
                if (type == 0)
                {
                    bonus *= head.baseCreat;
                    Debug.Log("头像增加-招募速度" + bonus);
                }
                else if (type == 1)
                {
                    bonus += (head.peopleIncrease - 1);
                    Debug.Log("头像增加-人口上限" + bonus);
                }
                else if (type == 2)
                {
                    bonus += (head.CoinIncrease - 1);
                    Debug.Log("头像增加-初始金币" + bonus);
                }
            }
        }
     

        return bonus;
    }
}
