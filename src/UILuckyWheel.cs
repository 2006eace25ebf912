/*
 * Runs a lucky wheel that allows three spins per system day and keeps a lifetime spin total that
 * unlocks four milestone rewards, all stored as integers in MainData.role.dataGather. The first
 * spin of the day plays at once; later spins first ask the player to watch an ad, and SDKAD passes
 * PlayWheel1 to the ad call as its callback. A spin is a chain of three DOTween rotations,
 * PlayWheel1 to PlayWheel2 to PlayWheel3, linked through OnComplete. PlayWheel3 rolls the field
 * rnd and stops the arrow on a sector, and PlayWheelEnd pays the prize for the same rnd, updates
 * the counters, saves and refreshes the view. WheelCount writes the daily reset itself, so any
 * call to it, including the one in UpdateView, can change saved data.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class UILuckyWheel : UIBase
{
    public Image bgImg;
    private float sliderWidth;
    public GameObject btnWheel;
    public GameObject btnWheel2;
    public GameObject arr;
    public GameObject onPlaying;
    public Transform cellRoot;
    public Text txtLeft;
    public Text txtSum;
    public Action onWheel;
    public Image imgSlider;

    private void Start()
    {
        // The full bar width is read from the layout before UpdateView first resizes the bar,
        // because every later width is a fraction of this value.
        sliderWidth = imgSlider.rectTransform.sizeDelta.x;
        string lang = Lng._curLang;
        if (lang == "en")
        {
            bgImg.sprite = Resources.Load<Sprite>("LangImage/zhuanpan_en");
        }
        else
        {
            bgImg.sprite = Resources.Load<Sprite>("LangImage/zhuanpan");
        }
        UpdateView();
    }

    private void OnEnable()
    {
        SDKInterface.LuckBanner();
    }

    private void OnDisable()
    {
        SDKInterface.CloseBanner();
    }

    public void UpdateView()
    {
        int spinsLeft = WheelCount();
        int sum = 0;
        MainData.role.dataGather.TryGetValue("LuckyWheel_Sum", out sum);

        // btnWheel shows only while the day's first spin is unused (3 left), and btnWheel2 shows
        // for the 1 or 2 spins that need an ad. With 0 left, neither button shows.
        btnWheel.SetActive(spinsLeft == 3);
        btnWheel2.SetActive(spinsLeft > 0 && spinsLeft < 3);
        txtLeft.text = Lng.GetText("今日剩余{0}次").Replace("{0}", spinsLeft.ToString());
        txtSum.text = Lng.GetText("已开启{0}次").Replace("{0}", sum.ToString());
        // The progress bar fills linearly to the last milestone. For example, 30 spins on a
        // 400-wide bar gives a width of 200. Past 60 spins the bar stays full.
        imgSlider.rectTransform.sizeDelta = new Vector2((Mathf.Min(sum, 60) / 60f) * sliderWidth, imgSlider.rectTransform.sizeDelta.y);

        // A missing key leaves a claimed flag at 0. Each threshold lines up by index with a
        // LuckyWheel_r key and with a case in GetSumReward.
        int[] claimed = new int[4];
        int[] thresholds = new int[] { 10, 20, 40, 60 };
        MainData.role.dataGather.TryGetValue("LuckyWheel_r1", out claimed[0]);
        MainData.role.dataGather.TryGetValue("LuckyWheel_r2", out claimed[1]);
        MainData.role.dataGather.TryGetValue("LuckyWheel_r3", out claimed[2]);
        MainData.role.dataGather.TryGetValue("LuckyWheel_r4", out claimed[3]);
        // For each cell, child 4 shows a reached but unclaimed milestone, child 2 a claimed one,
        // and child 3 one not yet reached. The three conditions never overlap.
        for (int i = 0; i < 4; i++)
        {
            GameObject cell = cellRoot.transform.GetChild(i).gameObject;
            cell.transform.GetChild(4).gameObject.SetActive(sum >= thresholds[i] && claimed[i] == 0);
            cell.transform.GetChild(2).gameObject.SetActive(sum >= thresholds[i] && claimed[i] > 0);
            cell.transform.GetChild(3).gameObject.SetActive(sum < thresholds[i]);
        }
    }


    /// <summary>
    /// The argument is a milestone value, not the current total. It sets that milestone's claimed
    /// flag, pays rmb and redraws; any other value does nothing.
    /// </summary>
    public void GetSumReward(int sum)
    {
        switch (sum)
        {
            case 10:
                MainData.role.dataGather["LuckyWheel_r1"] = 1;
                RewardRMB(100);
                UpdateView();
                break;
            case 20:
                MainData.role.dataGather["LuckyWheel_r2"] = 1;
                RewardRMB(200);
                UpdateView();
                break;
            case 40:
                MainData.role.dataGather["LuckyWheel_r3"] = 1;
                RewardRMB(500);
                UpdateView();
                break;
            case 60:
                MainData.role.dataGather["LuckyWheel_r4"] = 1;
                RewardRMB(800);
                UpdateView();
                break;
            default:
                break;
        }
    }

    public void LuckyWheelStart()
    {
        int spinsLeft = WheelCount();
        if (spinsLeft == 3)
        {
            PlayWheel1();
        }
        else
        {
            UIPopDialog.PopOKCANCEL("提示", "是否观看广告开启幸运大转盘？", SDKAD, null,"确定","取消");
        }
    }

    public void SDKAD()
    {
        SDKInterface.ADLuckyWheel(PlayWheel1);
    }

    /// <summary>
    /// The speed is -720 degrees per second. Adding the current z angle (0 to 360) makes the arrow
    /// end on a whole turn. For example, at z 90 the turn is -810 over 1.125 s and ends at -720,
    /// which is 0. The later sector offsets depend on this start.
    /// </summary>
    public void PlayWheel1()
    {
        UpdateView();
        onPlaying.SetActive(true);
        float angle = -720;
        float speed = angle / 1f;
        float currentAngle = arr.transform.localRotation.eulerAngles.z % 360;
        angle += -currentAngle;
        float t = angle / speed;
        arr.transform.DOLocalRotate(new Vector3(0, 0, angle), t, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad).OnComplete(PlayWheel2);
    }

    public void PlayWheel2()
    {
        // Six whole turns in 2 s at a constant rate leave the arrow's angle unchanged, so
        // PlayWheel3 still starts from 0.
        arr.transform.DOLocalRotate(new Vector3(0, 0, -360 * 6), 2, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).OnComplete(PlayWheel3);
    }

    /// <summary>
    /// The roll is kept in a field because PlayWheel3 picks the sector with it and PlayWheelEnd
    /// later pays the prize for the same value.
    /// </summary>
    int rnd;
    private void PlayWheel3()
    {
        // Range(0, 1000) gives 0 to 999, and % 100 maps each result in 0 to 99 exactly ten times,
        // so the bands below get 25, 20, 15, 15, 10, 8, 5 and 2 percent.
        rnd = UnityEngine.Random.Range(0, 1000) % 100;
        float angle = -720;
        float speed = angle / 1f;
        // Each band adds one more eighth of a turn (45 degrees) and so picks one of eight sectors.
        // For example, rnd 50 gives -810 and stops at -90.
        if (rnd < 25)
        {
            // 200 钻石
        }
        else if (rnd < 45)
        {
            angle -= 1 * 360 / 8;
        }
        else if (rnd < 60)
        {
            angle -= 90;
        }
        else if (rnd < 75)
        {
            angle -= 135;
        }
        else if (rnd < 85)
        {
            angle -= 180;
            // 300钻石
        }
        else if (rnd < 93)
        {
            angle -= 225;
        }
        else if (rnd < 98)
        {
            angle -= 270;
        }
        else
        {
            angle -= 315;
        }
        // The duration grows with the distance at 720 degrees per second, from 1 s for -720 up to
        // 1.4375 s for -1035.
        float t = angle / speed;
        arr.transform.DOLocalRotate(new Vector3(0, 0, angle), t, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad).OnComplete(PlayWheelEnd);
    }

    private void PlayWheelEnd()
    {
        // These band limits must match those in PlayWheel3, or the sector shown and the prize paid
        // would differ.
        if (rnd < 25)
        {
            RewardRMB(200);
        }
        else if (rnd < 45)
        {
            RewardItem(1, 3);
        }
        else if (rnd < 60)
        {
            RewardItem(11, 3);
        }
        else if (rnd < 75)
        {
            RewardItem(10, 3);
        }
        else if (rnd < 85)
        {
            RewardRMB(300);
        }
        else if (rnd < 93)
        {
            RewardItem(4, 3);
        }
        else if (rnd < 98)
        {
            RewardItem(8, 2);
        }
        else
        {
            RewardItem(9, 1);
        }

        onPlaying.SetActive(false);

        // The count is saved as 3 - (left - 1), which is the spins used including this one. With 3
        // left it becomes 1. The lifetime sum grows by one for the milestones.
        int spinsLeft = WheelCount();
        spinsLeft--;
        int sum = 0;
        MainData.role.dataGather.TryGetValue("LuckyWheel_Sum", out sum);
        MainData.role.dataGather["LuckyWheel_Sum"] = sum + 1;
        MainData.role.dataGather["LuckyWheel_Count"] = 3 - spinsLeft;
        MainData.SaveGame();
        UpdateView();
    }

    private void RewardItem(int id, int num)
    {
        MainData.role.AddItemNum(id, num);
        string itemName = MainData.allSeeds.items[id].name;
        UIPopDialog.PopOKOnly(Lng.GetText("恭喜"), Lng.GetText("获得") + itemName + "x" + num, null);
    }

    private void RewardRMB(int num)
    {
        MainData.role.rmb += num;
        MainData.SaveGame();
        UIPopDialog.PopOKOnly(Lng.GetText("恭喜"), Lng.GetText("获得{0}钻石").Replace("{0}",num.ToString()), null);
    }

    /// <summary>
    /// During the guide it returns 0 and touches no data. On the first call of a new system day it
    /// stores today and resets the used count to 0. It returns 3 minus the used count, so a count
    /// of 1 gives 2.
    /// </summary>
    public static int WheelCount()
    {
        if (UILogin.IsNeedGuide())
        {
            return 0;
        }
        int day = 0;
        MainData.role.dataGather.TryGetValue("LuckyWheel_day", out day);
        int today = GameUtil.SystemDay();
        if (day != today)
        {
            MainData.role.dataGather["LuckyWheel_day"] = today;
            MainData.role.dataGather["LuckyWheel_Count"] = 0;
        }
        int count = 0;
        MainData.role.dataGather.TryGetValue("LuckyWheel_Count", out count);
        return 3 - count;
    }

    public override void CloseUI()
    {
        // The close callback runs before the base close.
        onWheel?.Invoke();
        base.CloseUI();
    }
}
