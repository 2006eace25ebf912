/*
 * Lets the player trade rmb for crystals or stone materials at a fixed rate, within a daily cap.
 * ShowType picks the kind. UpdateView works out the rate, what is left of today's cap and the
 * slider range, then rounds the slider value down to a multiple of the rate and keeps it in
 * selValue. BuyCryMt spends that selValue, records the day's usage in dataGather, saves and
 * redraws, so it relies on the selValue left by the last UpdateView.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;


public class CrystalExchangeUI : UIBase {


    public TextEx pecrentTx;
    /// <summary>
    /// Upper bound for the slider: the smallest of rmb times ratio, 1000, and the amount still
    /// allowed today.
    /// </summary>
    int CanChangeValue;
    public TextEx msgTx;
    public TextEx MaxTx;
    public TextEx MinTx;
    public TextEx zuanshiTx;
    public Slider slider;
    /// <summary>
    /// Amount to receive, a multiple of ratio after UpdateView rounds it; BuyCryMt spends exactly
    /// this.
    /// </summary>
    int selValue;
    public GameObject buyBt;
    public TextEx limitTx;
    public GameObject gos;
    public ExchangeUI Type;
    public GameObject cryImg;
    public GameObject stoneImg;
    public TextEx titleTx;
    /// <summary>
    /// Items gained per rmb: 2 for crystals and 5 for stone, set again on every UpdateView.
    /// </summary>
    int ratio=2;

    void Start () {
        UpdateView();
	}
    
    public void ShowType(ExchangeUI type) {
        Show();
        Type = type;
    }

    void UpdateView() {

        // Daily cap is the base scaled up by the factor GetConstructionUnit(4) returns, then
        // truncated: a base of 3000 with a factor of 0.1 gives 3000 + 300 = 3300.
        int MaxCount = MainData.role.DayMaxStoneCry+(int)(MainData.role.DayMaxStoneCry*MainData.GetConstructionUnit(4));

        int useCount;
        if (Type == ExchangeUI.水晶)
        {
            titleTx.text = Lng.GetText("兑换水晶");
            cryImg.SetActive(true);
            stoneImg.SetActive(false);
            ratio = 2;
            // SurplusCount's result is used as what is left of today's cap. BuyCryMt writes usage
            // under the same keys, so the key names in both methods must match.
            useCount = MainData.SurplusCount(MaxCount, "CrystalExchangeValue", "CrystalExchangeDay");
        }
        else {
            titleTx.text = Lng.GetText("兑换石材");
            cryImg.SetActive(false);
            stoneImg.SetActive(true);
            ratio = 5;
            useCount = MainData.SurplusCount(MaxCount, "StonestalExchangeValue", "StonestalExchangeDay");
        }
        pecrentTx.text = string.Format("1:{0}", ratio);

        limitTx.text = string.Format(Lng.GetText("每日可兑换{0}/{1}个"),useCount.ToString(),MaxCount.ToString());
        buyBt.SetActive(useCount>0);
        // Example: rmb 300 at ratio 2 gives 600, while rmb 800 at ratio 5 gives 4000, which is
        // capped to 1000. The next step lowers this further if today's remainder is smaller.
        if (MainData.role.rmb*ratio > 1000)
            CanChangeValue = 1000;
        else
            CanChangeValue = MainData.role.rmb * ratio;
        CanChangeValue = CanChangeValue < useCount ? CanChangeValue : useCount;
        slider.maxValue = CanChangeValue;
        // The minimum is one rmb's worth (ratio) when the player has rmb and something can be
        // exchanged; otherwise it is 0.
        if (MainData.role.rmb>=1&& CanChangeValue>0)
            slider.minValue = ratio;
        else
            slider.minValue = 0;
        MinTx.text = slider.minValue.ToString();
        MaxTx.text = slider.maxValue.ToString() + Lng.GetText("  (上限值)");
        selValue = (int)slider.value;
        // Round down so the cost is a whole number of rmb: a slider at 7 with ratio 2 gives 6
        // items for 3 rmb.
        if (selValue % ratio != 0)
            selValue = selValue / ratio * ratio;

        if (Type == ExchangeUI.水晶)
            msgTx.text = string.Format(Lng.GetText("消耗{0}钻石兑换{1}个水晶"), (selValue / ratio).ToString(), selValue.ToString());
        else
            msgTx.text = Lng.GetText(string.Format(Lng.GetText("消耗{0}钻石兑换{1}个石材"), (selValue / ratio).ToString(), selValue.ToString()));
        zuanshiTx.text = (selValue / ratio).ToString();
        // Pulls the slider back when the new maximum has dropped below it, for example after a
        // purchase shrinks the daily remainder.
        if (slider.value > slider.maxValue) {
            slider.value = slider.maxValue;
        }


        gos.SetActive(useCount > 0);
    }

    public void ChangeValue() {
        UpdateView();
    }

    public void BuyCryMt() {
        int MaxCount = MainData.role.DayMaxStoneCry + (int)(MainData.role.DayMaxStoneCry * MainData.GetConstructionUnit(4));
        // This is the only guard here. The amount comes from selValue, so the view must have been
        // updated since the slider last moved.
        if (MainData.role.rmb < 1)
            return;
        MainData.role.rmb -= selValue / ratio;
        string countKey;
        int useCount;
        if (Type == ExchangeUI.水晶)
        {
            countKey = "CrystalExchangeValue";
            useCount = MainData.SurplusCount(MaxCount, countKey, "CrystalExchangeDay");
            MainData.role.crystals += selValue;
        }
        else {
            countKey = "StonestalExchangeValue";
            useCount = MainData.SurplusCount(MaxCount, countKey, "StonestalExchangeDay");
            MainData.role.StoneMaterials += selValue;
        }
        // Stores usage as cap minus the new remainder: with a cap of 3300, 3300 remaining and 600
        // bought, it stores 3300 - 2700 = 600.
        useCount -= selValue;
        MainData.role.dataGather[countKey] = MaxCount - useCount;
        MainData.SaveGame();
        // Redraws so the slider range, the balance and the limit text reflect the purchase.
        UpdateView();
    }
}
