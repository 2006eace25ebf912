/*
 * Grants diamonds for time away. On start and when focus returns, it takes time since prevTimeTick
 * in whole minutes, subtracts 5 and caps the result by 60 minus the diamonds already granted
 * today. It then shows one diamond per minute. GetReward grants once and ShowADSucc grants double
 * after an ad; both add to today's total and clear prevTimeTick. Losing focus records the current
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;
using WB01.GD;

public class UIOfflineReward : UIBase
{
    public GameObject view;
    public Text rmbNum;

    int offlineMinutes;
    int rewardRMB;
    // Use this for initialization
    void Start()
    {
        view.gameObject.SetActive(false);
        UpdateView();
    }

    void UpdateView()
    {
        // 0 means no pending offline time, either never recorded or already claimed.
        if (MainData.role.prevTimeTick == 0)
        {
            return;
        }

        int prevAddDay = 0;
        MainData.role.dataGather.TryGetValue("offlineDayTick", out prevAddDay);

        int curDay = GameUtil.SystemDay();
        // A new day resets the granted total and records the day.
        if (prevAddDay != curDay)
        {
            MainData.role.dataGather["offlineGetRMB"] = 0;
            MainData.role.dataGather["offlineDayTick"] = curDay;
            MainData.SaveGame();
        }
        int prevDayGetRMB = 0;
        MainData.role.dataGather.TryGetValue("offlineGetRMB", out prevDayGetRMB);

        // For example, if 40 has been granted today the cap is 20. Doubled claims can push the
        // total past 60, so the cap is clamped at 0.
        int maxMinute = 60 - prevDayGetRMB;
        maxMinute = maxMinute < 0 ? 0 : maxMinute;

        float prevTick = MainData.role.prevTimeTick;
        float leaveTime = (float)GameUtil.SystemTime() - prevTick;


        // leaveTime 1800 gives 30 minutes, 25 after the deduction, then 20 under the cap above.
        offlineMinutes = (int)(leaveTime / 60);
        offlineMinutes -= 5;//避免防沉迷提示弹窗间隔导致离线收益奖励。
        if (offlineMinutes > maxMinute)
        {
            offlineMinutes = maxMinute;
        }

        if (offlineMinutes > 0)
        {
            rewardRMB = offlineMinutes * 1;
            rmbNum.text = "x" + offlineMinutes;
            view.SetActive(true);
        }
    }

    public void GetReward()
    {
        int prevDayGetRMB = 0;
        MainData.role.dataGather.TryGetValue("offlineGetRMB", out prevDayGetRMB);
        prevDayGetRMB += rewardRMB;
        MainData.role.dataGather["offlineGetRMB"] = prevDayGetRMB;
        MainData.role.rmb += rewardRMB;
        MainData.role.prevTimeTick = 0;
        MainData.SaveGame();
        view.SetActive(false);
    }

    public void ShowAD()
    {

        SDKInterface.OfflineView_Double(ShowADSucc);
    }

    public void ShowADSucc()
    {
        int prevDayGetRMB = 0;
        MainData.role.dataGather.TryGetValue("offlineGetRMB", out prevDayGetRMB);
        prevDayGetRMB += rewardRMB *2 ;
        MainData.role.dataGather["offlineGetRMB"] = prevDayGetRMB;
        MainData.role.rmb += rewardRMB * 2;
        MainData.role.prevTimeTick = 0;
        MainData.SaveGame();
        view.SetActive(false);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            UpdateView();
        }
        else
        {
            MainData.role.prevTimeTick = (float)GameUtil.SystemTime();
            MainData.SaveGame();
        }
    }
}
