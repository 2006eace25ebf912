/*
 * Runs the victory screen shared by three modes. Each UpdateView overload records UIMatch,
 * UIEndless or ShiZhongJian as the owner and clears the other two. BtnOKClicked adds the diamond
 * reward and calls back that owner. Calling UpdateTime, or UpdateReward directly, starts
 * Addrewardicon, which reveals the reward icons, animates the big-reward bar to
 * role.bigRewardRate, and finally shows the OK button. WinDouble and WinBigReward raise adRate and
 * grant the extra share of each award through AllAdrate. The static rewardRMB is only read here,
 * as the base diamond amount.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class UIMatch_WinView : MonoBehaviour
{
    public static int rewardRMB = 0;
    public GameObject cell;
    /// <summary>
    /// Full slider width captured in Start. The big-reward bar is drawn as this width times its
    /// progress.
    /// </summary>
    float sliderWidth;
    public GameObject scaleGo;
    public GameObject btnOk;
    public GameObject bigreward;
    public Transform rewardIconParent;
    public Text txtWin, txtRMB;
    public Text txtTime;
    public Image imgSlider;
    private UIMatch matchOwner;
    private UIEndless endlessOwner;
    private ShiZhongJian shiZhongJianOwner;
    public Image winImg;
    public GameObject btnDouble, btnBigReward;
    public Text txtBigReward;
    public bool isGuide;
    [HideInInspector]
    public int adRate = 1;

    private void Start()
    {
        sliderWidth = imgSlider.rectTransform.sizeDelta.x;
        // Only "en" gets the _en image variants; every other language uses the default images.
        if (Lng._curLang == "en")
        {
            winImg.sprite = Resources.Load<Sprite>("LangImage/胜利_en");
            btnDouble.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-28_en");
            btnBigReward.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-32_en");
        }
        else
        {
            winImg.sprite = Resources.Load<Sprite>("LangImage/胜利");
            btnDouble.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-28");
            btnBigReward.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-32");
        }
    }

    /// <summary>
    /// Only one owner field is left set, so BtnOKClicked calls back just that mode.
    /// </summary>
    public void UpdateView(UIMatch owner, string winText)
    {
        this.matchOwner = owner;
        endlessOwner = null;
        shiZhongJianOwner = null;
        txtWin.text = winText;
        adRate = 1;
    }

    public void UpdateView(UIEndless owner, string winText)
    {
        this.matchOwner = null;
        endlessOwner = owner;
        shiZhongJianOwner = null;
        txtWin.text = winText;
        adRate = 1;
    }
    public void UpdateView(ShiZhongJian owner, string winText)
    {
        this.matchOwner = null;
        endlessOwner = null;
        shiZhongJianOwner = owner;
        txtWin.text = winText;
        adRate = 1;
    }
    public void UpdateTime(float time)
    {
        txtTime.text = GameUtil.FormatTimeHHMMSS((int)time);
        UpdateReward();
    }

    /// <summary>
    /// Hides the reward area, every reward icon, the scale effect and all three buttons, so
    /// Addrewardicon starts from a blank state.
    /// </summary>
    public void SetGo()
    {
        bigreward.SetActive(false);
        for (int i = 0; i < rewardIconParent.childCount; i++)
        {
            rewardIconParent.GetChild(i).gameObject.SetActive(false);
        }
        scaleGo.SetActive(false);
        btnOk.SetActive(false);
        btnDouble.SetActive(false);
        btnBigReward.SetActive(false);
    }

    public void BtnOKClicked()
    {
        // Only the rewardRMB diamonds are added here, times adRate; for example, 50 after
        // WinDouble gives 100. Awards in allawardList are only changed here through AllAdrate.
        MainData.role.rmb += rewardRMB * adRate;
        MainData.SaveGame();
        // Unity's overloaded bool test skips an owner that is null or has been destroyed.
        if (matchOwner)
        {
            matchOwner.WinMatch();
        }
        if (endlessOwner)
        {
            endlessOwner.WinEndless();
        }
        if (shiZhongJianOwner)
        {
            shiZhongJianOwner.WinShizhongjian();
        }
        //啥都没点，下个关卡可以弹出插屏广告
        SDKInterface.CloseWinViewLeftVideo(() =>
        {
        });
    }

    public void UpdateReward()
    {
        adRate = 1;
        txtRMB.text = rewardRMB.ToString();
        StartCoroutine(Addrewardicon());
    }

    /// <summary>
    /// 胜利界面双倍
    /// </summary>
    public void WinDouble()
    {
        SDKInterface.BattleWin_ADVideo(() =>
        {
            adRate = 2;
            AllAdrate(adRate);
            txtRMB.text = (rewardRMB * adRate).ToString(); //双倍
            btnDouble.SetActive(false);
        });
    }

    /// <summary>
    /// For each award "id,count", adds count × (rate − 1): "id,10" at rate 2 adds 10 more, and at
    /// rate 1 adds nothing. Diamond, crystal and stone ids go to their role fields, and any other
    /// id goes to role.items. Nothing is added when winViewState is 0.
    /// </summary>
    private void AllAdrate(int rate)
    {
        if (MainData.role.winViewState != 0)//有奖
        {
            for (int i = 0; i < UIAwardBox.Instance.allawardList.Count; i++)
            {
                string award = UIAwardBox.Instance.allawardList[i];
                string[] parts = Regex.Split(award, ",", RegexOptions.None);
                int count = int.Parse(parts[1]);
                if (int.Parse(parts[0]) == (int)MainData.其它物品.钻石)
                {
                    MainData.role.rmb += count * (rate - 1);
                }
                else if (int.Parse(parts[0]) == (int)MainData.其它物品.水晶)
                {
                    MainData.role.crystals += count * (rate - 1);
                }
                else if (int.Parse(parts[0]) == (int)MainData.其它物品.石材)
                {
                    MainData.role.StoneMaterials += count * (rate - 1);
                }
                else
                {
                    int owned = 0;
                    // TryGetValue leaves owned at 0 when the id is missing, so a new item starts
                    // from the extra share alone.
                    MainData.role.items.TryGetValue(int.Parse(parts[0]), out owned);
                    owned = owned + (count * (rate - 1));
                    MainData.role.items[int.Parse(parts[0])] = owned;
                }
                MainData.SaveGame();
                // Icon i + 1 shows award i because child 0 is the fixed first icon that
                // Addrewardicon turns on.
                var rewardGo = rewardIconParent.GetChild(i + 1).gameObject;
                var rewardIc = rewardGo.GetComponent<RewardIcon>();
                rewardIc.SetRateNum(award, rate);
            }

        }
    }

    /// <summary>
    /// 胜利界面领取大奖
    /// </summary>
    public void WinBigReward()
    {
        // The button is hidden while the ad-reward view is open. The first callback applies the
        // chosen rate and resets bigRewardRate to 0; the second shows the button again.
        var view = UIManager.instance.GetViewTop<UIBigADReward>();
        view.gameObject.SetActive(true);
        btnBigReward.SetActive(false); //隐藏
        view.SetData((rate) =>
        {
            adRate = rate;
            AllAdrate(adRate);
            txtRMB.text = (rewardRMB * rate).ToString();
            MainData.role.bigRewardRate = 0;
            MainData.SaveGame();
        }, () =>
        {
            btnBigReward.SetActive(true);
        }); //还原按钮
    }

    IEnumerator Addrewardicon()
    {
        yield return new WaitForSeconds(0.8f);
        txtBigReward.enabled = false;
        bigreward.SetActive(false);
        // A one-element array holding 0, so the next two loops turn on child 0 and wait 0.5 s
        // once.
        int[] rewardiNums = new int[1];
        for (int i = 0; i < rewardiNums.Length; i++)
        {
            rewardIconParent.GetChild(rewardiNums[i]).gameObject.SetActive(true);
        }
        for (int i = 0; i < rewardiNums.Length; i++)
        {
            yield return new WaitForSeconds(0.5f);
        }
        for (int i = 0; i < UIAwardBox.Instance.allawardList.Count; i++)
        {
            string award = UIAwardBox.Instance.allawardList[i];
            // Reuses child i + 1 when it exists and otherwise instantiates a new cell, so icons
            // from an earlier win are refilled rather than added again.
            var go = rewardIconParent.childCount > i + 1 ? rewardIconParent.GetChild(i + 1).gameObject : Instantiate(cell, rewardIconParent);
            go.GetComponent<RewardIcon>().SetData(award);
            go.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }
        txtBigReward.enabled = true;
        // ShiZhongJian wins leave the big-reward area hidden.
        if (shiZhongJianOwner == null)//非士中间
        {
            bigreward.SetActive(true);
        }

        float progress = 0;
        float stepTime = 0.0166666f;
        // 0.3 / 0.0166666 gives about 18 steps of value/18, so the bar reaches bigRewardRate in
        // about 0.3 s whatever its value. For example, 0.6 grows by about 0.033 per step, and a
        // rate of 0 skips the loop.
        float stepCount = 0.3f / stepTime; //0.3秒更新完 进度条
        float value = MainData.role.bigRewardRate;
        while (progress < value)
        {
            progress += (value / stepCount);
            if (progress >= value)
            {
                progress = value;
            }
            imgSlider.rectTransform.sizeDelta = new Vector2(sliderWidth * progress, 37);
            this.txtBigReward.text = Lng.GetText("大奖进度") + ":" + (int)(progress * 100) + "%";
            yield return new WaitForSeconds(stepTime);
        }
        if (MainData.role.bigRewardRate < 1)
        {
            this.txtBigReward.text = Lng.GetText("大奖进度") + ":" + (int)(MainData.role.bigRewardRate * 100) + "%";
            MainData.ShowBattleADPage(); //出插屏广告
        }
        else
        {
            this.txtBigReward.text = Lng.GetText("开启大奖");
        }
        btnDouble.SetActive(true);
        btnBigReward.SetActive(false);
        // A full bar replaces the double button with the big-reward flow and opens it at once;
        // isGuide keeps the big-reward button hidden.
        if (MainData.role.bigRewardRate >= 1)
        {
            btnDouble.SetActive(false);
            if (!isGuide)
            {
                btnBigReward.SetActive(true);
            }
            WinBigReward();
        }
        yield return new WaitForSeconds(0.5f);
        scaleGo.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f); ;
        scaleGo.SetActive(true);
        // Shrinks by 10% every 0.02 s from 1.8. Since 1.8 × 0.9^6 ≈ 0.96, it stops after six
        // steps, slightly below 1.
        while (scaleGo.transform.localScale.x > 1)
        {
            scaleGo.transform.localScale = scaleGo.transform.localScale * 0.9f;
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(0.5f);
        btnOk.SetActive(true);
    }
    public void ShowRmbView()
    {
        UIManager.instance.GetViewTop<RightDaoJuView>().ShowDetailWithType((int)MainData.其它物品.钻石);
    }
}
