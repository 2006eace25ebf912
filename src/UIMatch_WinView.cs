using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class UIMatch_WinView : MonoBehaviour
{
    /// <summary>
    /// Static, so the reward amount is shared by every win view and set before UpdateReward.
    /// </summary>
    public static int rewardRMB = 0;
    public GameObject cell;
    float wd;
    public GameObject scaleGo;
    public GameObject btnOk;
    public GameObject bigreward;
    public Transform rewardIconParent;
    public Text txtWin, txtRMB;
    public Text txtTime;
    public Image imgSlider;
    private UIMatch owner;
    private UIEndless owner2;
    private ShiZhongJian owner3;
    public Image winImg;
    public GameObject btnDouble, btnBigReward;
    public Text txtBigReward;
    public bool isGuide;
    [HideInInspector]
    public int adRate = 1;

    private void Start()
    {
        wd = imgSlider.rectTransform.sizeDelta.x;
        var currLang = Lng._prevLang;
        if (currLang == "en")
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
    /// Only one owner is kept; the others are cleared so BtnOKClicked notifies one mode only.
    /// </summary>
    public void UpdateView(UIMatch owner, string winText)
    {
        this.owner = owner;
        owner2 = null;
        owner3 = null;
        txtWin.text = winText;
        // Each new win resets the multiplier so an earlier double does not carry over.
        adRate = 1;
    }

    public void UpdateView(UIEndless owner, string winText)
    {
        this.owner = null;
        owner2 = owner;
        owner3 = null;
        txtWin.text = winText;
        adRate = 1;
    }
    public void UpdateView(ShiZhongJian owner, string winText)
    {
        this.owner = null;
        owner2 = null;
        owner3 = owner;
        txtWin.text = winText;
        adRate = 1;
    }
    public void UpdateTime(float time)
    {
        txtTime.text = GameUtil.FormatTimeHHMMSS((int)time);
        UpdateReward();
    }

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
        // The currency reward is paid here at the current multiplier, while item rewards get their
        // extra in AllAdrate.
        MainData.role.rmb += rewardRMB * adRate;
        MainData.SaveGame();
        if (owner)
        {
            owner.WinMatch();
        }
        if (owner2)
        {
            owner2.WinEndless();
        }
        if (owner3)
        {
            owner3.WinShizhongjian();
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
    /// Adds only the extra (rate - 1) share, assuming the base amount was already granted; with
    /// rate 2 and a count of 50, 50 more are added.
    /// </summary>
    private void AllAdrate(int getrate)
    {
        if (MainData.role.winViewState != 0)//有奖
        {
            for (int i = 0; i < UIAwardBox.Instance.allawardList.Count; i++)
            {
                string get = UIAwardBox.Instance.allawardList[i];
                // Each award entry is "id,count"; ids 10001 to 10003 are currencies and all others
                // are item ids.
                string[] getAward = Regex.Split(get, ",", RegexOptions.None);
                int _allnums = int.Parse(getAward[1]);
                if (int.Parse(getAward[0]) == 10001)
                {
                    MainData.role.rmb += _allnums * (getrate - 1);
                }
                else if (int.Parse(getAward[0]) == 10002)
                {
                    MainData.role.crystals += _allnums * (getrate - 1);
                }
                else if (int.Parse(getAward[0]) == 10003)
                {
                    MainData.role.StoneMaterials += _allnums * (getrate - 1);
                }
                else
                {
                    int num = 0;
                    MainData.role.items.TryGetValue(int.Parse(getAward[0]), out num);
                    num = num + (_allnums * (getrate - 1));
                    MainData.role.items[int.Parse(getAward[0])] = num;
                }
                MainData.SaveGame();
                // Child 0 of rewardIconParent is the fixed icon, so award i uses child i + 1.
                var rewardGo = rewardIconParent.GetChild(i + 1).gameObject;
                var rewardIc = rewardGo.GetComponent<RewardIcon>();
                rewardIc.SetRateNum(get, getrate);
            }

        }
    }

    /// <summary>
    /// 胜利界面领取大奖
    /// </summary>
    public void WinBigReward()
    {
        var view = UIManager.instance.GetViewTop<UIBigADReward>();
        view.gameObject.SetActive(true);
        btnBigReward.SetActive(false); //隐藏
        view.SetData((rate) =>
        {
            adRate = rate;
            AllAdrate(adRate);
            var _rate = rewardRMB * rate;
            txtRMB.text = _rate.ToString();
            // The jackpot progress is consumed once the multiplier is applied.
            MainData.role.bigRewardRate = 0;
            MainData.SaveGame();
        }, () =>
        {
            // If the jackpot view is dismissed without a rate, the button comes back for another
            // try.
            btnBigReward.SetActive(true);
        }); //还原按钮
    }

    IEnumerator Addrewardicon()
    {
        yield return new WaitForSeconds(0.8f);
        txtBigReward.enabled = false;
        bigreward.SetActive(false);
        // A one-element array of zero, so only child 0 is shown here.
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
            string onecestr = UIAwardBox.Instance.allawardList[i];
            // Existing icons are reused first, and new cells are instantiated only when children
            // run out.
            var go = rewardIconParent.childCount > i + 1 ? rewardIconParent.GetChild(i + 1).gameObject : Instantiate(cell, rewardIconParent);
            go.GetComponent<RewardIcon>().SetData(onecestr);
            go.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }
        txtBigReward.enabled = true;
        if (owner3 == null)//非士中间
        {
            bigreward.SetActive(true);
        }

        float pgress = 0;
        float gtime = 0.0166666f;
        // 0.3 / 0.0166666 gives about 18 steps to reach the stored progress.
        float wcount = 0.3f / gtime; //0.3秒更新完 进度条
        float value = MainData.role.bigRewardRate;
        while (pgress < value)
        {
            pgress += (value / wcount);
            if (pgress >= value)
            {
                pgress = value;
            }
            // Height is fixed at 37, not taken from the bar's original size.
            imgSlider.rectTransform.sizeDelta = new Vector2(wd * pgress, 37);
            this.txtBigReward.text = Lng.GetText("大奖进度") + ":" + (int)(pgress * 100) + "%";
            yield return new WaitForSeconds(gtime);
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
        // At full progress the double button is replaced and the jackpot view opens automatically.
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
        // Shrinks by 10% every 0.02 seconds from 1.8, taking about six steps to drop to 1 or just
        // below.
        while (scaleGo.transform.localScale.x > 1)
        {
            Vector3 getv3 = scaleGo.transform.localScale;
            scaleGo.transform.localScale = getv3 * 0.9f;
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(0.5f);
        btnOk.SetActive(true);
    }
    public void ShowRmbView()
    {
        UIManager.instance.GetViewTop<RightDaoJuView>().ShowDetailWithType(10001);
    }
}
