/*
 * Runs the victory screen. Show fills the reward list from UIAwardBox, hides the buttons, stores
 * whichever mode owner called it and rates stars against the scene's time and kill targets. It
 * then starts Addrewardicon, a coroutine that reveals the reward icon, animates the big-reward
 * bar, offers the double or big-reward button, and finally shows OK. adRate links the ad callbacks
 * to BtnOKClicked: it starts at 1, becomes 2 after the double ad or the chosen rate after the big
 * reward, and scales rewardRMB when the player confirms.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WB01;
using WB01.SD;

public class UIWinView : MonoBehaviour
{
    public Text killNumtx;
    public GameObject[] starGo;
    public float gettime;//获取时间

    public Transform root;
    public GameObject cell;
    public Text unlockTx;
    Vector2 fullBarSize;
    public GameObject scaleGo;

    public GameObject btnOk;

    //获取大奖

    public GameObject bigreward;
    public Transform rewardIconParent;
    public Text txtWin;
    public Text txtRMB;
    public Text txtTime;
    public Image imgSlider;

    [HideInInspector]
    public int adRate = 1;

    UIStory storyOwner;
    UIMatch matchOwner;
    UIEndless endlessOwner;
    ShiZhongJian shiZhongJianOwner;
    public int rewardRMB;
    public string winText;

    static UIWinView _instance;
    public static UIWinView Instance
    {
        get
        {
            if (null == _instance)
            {
                // FindObjectsOfTypeAll also returns inactive objects, so the view is found while
                // hidden. If no instance is loaded, the [0] index throws.
                _instance = Resources.FindObjectsOfTypeAll(typeof(UIWinView))[0] as UIWinView;
            }

            return _instance;
        }
    }



    public void Show(UIStory storyOwner, UIMatch matchOwner, UIEndless endlessOwner, ShiZhongJian shiZhongJianOwner)
    {
        // New cells are appended to root; BtnOKClicked is where every child of root is destroyed.
        for (int i = 0; i < UIAwardBox.Instance.allawardList.Count; i++)
        {
            var strid = UIAwardBox.Instance.allawardList[i];
            GameObject newcell = Instantiate(cell, root);
            newcell.GetComponent<RewardIcon>().SetData(strid);
        }

        if (Lng._curLang == "en")
        {
            btnDouble.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-28_en");
            btnBigReward.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-32_en");
        }
        else
        {
            btnDouble.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-28");
            btnBigReward.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-32");
        }
        unlockTx.text = string.Empty;
        // Buttons and reward icons are hidden before the view appears, so the coroutine can reveal
        // them in order.
        SetGo();
        gameObject.SetActive(true);
        this.storyOwner = storyOwner;
        this.matchOwner = matchOwner;
        this.endlessOwner = endlessOwner;
        this.shiZhongJianOwner = shiZhongJianOwner;
        txtWin.text = winText;
        adRate = 1;
        txtTime.text = Lng.GetText("战斗耗时：") + GameUtil.FormatTimeHHMMSS((int)gettime);
        UpdateReward();

        for (int i = 0; i < starGo.Length; i++)
        {
            starGo[i].SetActive(i == 0);
        }
        // With only a ShiZhongJian owner, sceneData stays a new SD_Scene, and the star checks
        // compare against its initial field values.
        var sceneData = new SD_Scene();
        if (storyOwner != null)
        {
            // curSceneId is shifted down by one to index scenes, while currentStep indexes them as
            // it is.
            sceneData = (MainData.allSeeds.scenes[MainData.role.story.curSceneId - 1]);
            Debug.Log("通关用时" + gettime + "------" + sceneData.costTime);
            Debug.Log("通关杀敌" + MainData.role.battleKillNum + "------" + sceneData.killNum);
        }
        else if (matchOwner != null)
        {
            sceneData = (MainData.allSeeds.scenes[MainData.role.match.currentStep]);
            Debug.Log("通关用时" + gettime + "------" + sceneData.costTime);
            Debug.Log("通关杀敌" + MainData.role.battleKillNum + "------" + sceneData.killNum);
        }
        else if (endlessOwner != null)
        {
            sceneData = (MainData.allSeeds.scenes[MainData.role.endless.curSceneId - 1]);
            Debug.Log("通关用时" + gettime + "------" + sceneData.costTime);
            Debug.Log("通关杀敌" + MainData.role.battleKillNum + "------" + sceneData.killNum);
        }
        // Beating both targets gives three stars and beating one gives two. For example, 90 s
        // against a 120 s limit, with 30 kills against a target of 40, shows two. Kills must be
        // strictly above the target.
        if (gettime < sceneData.costTime && MainData.role.battleKillNum > sceneData.killNum)
        {
            starGo[1].SetActive(true);
            starGo[2].SetActive(true);
        }
        else if (gettime < sceneData.costTime || MainData.role.battleKillNum > sceneData.killNum)
        {
            starGo[1].SetActive(true);
        }
        killNumtx.text = Lng.GetText("击败敌军：") + MainData.role.battleKillNum;

        if (MainData.role.bigRewardRate < 1)
        {
            SDKInterface.OpenWinViewLeftADVideo(delegate ()
            {
            });
        }
    }

    void Start()
    {
        // The full bar size is read once, and the coroutine scales only its width from it.
        fullBarSize = imgSlider.rectTransform.sizeDelta;
    }
    /// <summary>
    /// 展示按钮之前need
    /// </summary>
    public void SetGo()
    {
        bigreward.SetActive(false);
        for (int i = 0; i < rewardIconParent.childCount; i++)
        {
            rewardIconParent.GetChild(i).gameObject.SetActive(false);
        }
        scaleGo.transform.localScale = new Vector3(1, 1, 1);
        scaleGo.SetActive(false);
        btnOk.SetActive(false);

        btnDouble.SetActive(false);
        btnBigReward.SetActive(false);
    }



    public void BtnOKClicked()
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Destroy(root.GetChild(i).gameObject);
        }
        // Currency is added only here, so a multiplier counts only if it was set before OK is
        // pressed.
        MainData.role.rmb += rewardRMB * adRate;
        MainData.SaveGame();

        // Unity's null check treats destroyed owners as absent, so only the live owners stored by
        // Show get their win call.
        if (matchOwner)
        {
            matchOwner.WinMatch();
        }
        if (endlessOwner)
        {
            endlessOwner.WinEndless();
        }
        if (storyOwner)
        {
            storyOwner.WinOK();
        }
        if (shiZhongJianOwner)
        {
            shiZhongJianOwner.WinShizhongjian();
        }
        gameObject.SetActive(false);
        SDKInterface.CloseWinViewLeftVideo(delegate ()
        {
        });

    }

    public void UpdateReward()
    {
        adRate = 1;
        txtRMB.text = rewardRMB.ToString();
        StartCoroutine(Addrewardicon());
    }

    public void WinDouble()
    {
        SDKInterface.BattleWin_ADVideo(delegate ()
        {
            adRate = 2;
            txtRMB.text = (rewardRMB * adRate).ToString();
            btnDouble.SetActive(false);
        });
    }

    public void WinBigReward()
    {
        UIBigADReward.baseReward = rewardRMB;
        var big = UIManager.instance.GetViewTop<UIBigADReward>();
        big.gameObject.SetActive(true);
        btnBigReward.SetActive(false);
        big.SetData(delegate (int rate)
        {
            // Choosing a rate uses up the big reward: the bar value goes to 0 and is saved at
            // once, while the currency itself waits for OK.
            adRate = rate;
            txtRMB.text = (rewardRMB * rate).ToString();
            MainData.role.bigRewardRate = 0;
            MainData.SaveGame();
        }, delegate ()
        {
            btnBigReward.SetActive(true);
        });
    }

    IEnumerator Addrewardicon()
    {
        yield return new WaitForSeconds(0.8f);
        txtBigReward.enabled = false;
        bigreward.SetActive(false);
        // Holds the indexes of the children to reveal; only child 0 of rewardIconParent is shown.
        int[] rewardiNums = new int[1] { 0 };
        for (int i = 0; i < rewardiNums.Length; i++)
        {
            rewardIconParent.GetChild(rewardiNums[i]).gameObject.SetActive(true);
        }
        for (int i = 0; i < rewardiNums.Length; i++)
        {
            yield return new WaitForSeconds(0.5f);
        }
        txtBigReward.enabled = true;
        if (shiZhongJianOwner == null)
        {
            bigreward.SetActive(true);
        }

        //动态发展进度条
        float progress = 0;
        // The bar fills over about 0.3 s in steps of 1/60 s, so stepCount is 18. A rate of 0.6
        // grows by about 0.033 per step and is clamped to exactly 0.6 at the end.
        float stepTime = 1 / 60f;
        float stepCount = 0.3f / stepTime;
        float value = MainData.role.bigRewardRate;
        // A rate of 0 or less skips the loop and leaves the bar width untouched.
        while (progress < value)
        {
            progress += value / stepCount;
            if (progress >= value)
            {
                progress = value;
            }
            imgSlider.rectTransform.sizeDelta = new Vector2(fullBarSize.x * progress, fullBarSize.y);
            txtBigReward.text = Lng.GetText("大奖进度") + ":" + (int)(progress * 100) + "%";
            yield return new WaitForSeconds(stepTime);
        }
        if (MainData.role.bigRewardRate < 1)
        {
            txtBigReward.text = Lng.GetText("大奖进度") + ":" + (int)(MainData.role.bigRewardRate * 100) + "%";
            MainData.ShowBattleADPage();
        }
        else
        {
            txtBigReward.text = Lng.GetText("开启大奖");
        }

        btnDouble.SetActive(true);
        btnBigReward.SetActive(false);
        // A full bar replaces the double button with the big-reward offer and opens it at once. In
        // guide mode the button stays hidden, but the offer still opens.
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
        scaleGo.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
        scaleGo.SetActive(true);
        // Shrinks by 10% every 0.02 s until the scale is 1 or less. From 1.8 this takes 6 steps
        // and ends near 0.96.
        while (scaleGo.transform.localScale.x > 1)
        {
            scaleGo.transform.localScale = scaleGo.transform.localScale * 0.9f;
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(0.5f);
        // OK appears last, so a win can be confirmed only after the animations finish.
        btnOk.SetActive(true);
    }
    public GameObject btnDouble;
    public GameObject btnBigReward;
    public Text txtBigReward;
    public bool isGuide;
    public void ShowRmbView()
    {
        UIManager.instance.GetViewTop<RightDaoJuView>().ShowDetailWithType((int)MainData.其它物品.钻石);
    }
}
