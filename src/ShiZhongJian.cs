/*
 * Menu and flow for the MainData.GMode.石中剑 battle mode. Show marks blessing tiers from the best
 * recorded time and reads a daily allowance of 2 attempts under "limitSZJ". StartBattle creates
 * the mode's save data if missing and opens UIUpgrade, whose close calls EnterBattle. EnterBattle
 * spends an attempt, clones the gb template into a live battle and hooks OnBattleEnd and
 * OnBattleExit. Those handlers, and SaveTimeshizhongjian, use the battle field, so they rely on
 * EnterBattle having run first.
 */
using System;
using System.Collections.Generic;
using WB01.GD;
using WB01.SD;
using UnityEngine;
using UnityEngine.UI;

public class ShiZhongJian : UIBase
{
    public TextEx endTx;
    public TextEx tx;
    public TextEx tx1;
    public TextEx tx2;
    public GameObject videoImg;
    public GameObject startbtn;
    public TextEx btx;
    public GameObject layer; //层数层
    public GameObject layer1; //层数层
    public GameObject layer2; //层数层
    public GameObject mainView;

    public UIMatch_WinView winView;
    public GBattle gb;
    public Action EnterCallfunc;
    public Action updateMainImg;
    int getcount = 0;
    private GBattle battle;
 
    public override void Show()
    {
        base.Show();
        // The three thresholds are checked independently. A best time of 650 lights layer and
        // layer1 but not layer2.
        if (MainData.role.TimeShizhongJian >= 300)
        {
            layer.SetActive(true);
            tx.text = Lng.GetText("已获得祝福");
            tx.color = Color.green;
        }
        if (MainData.role.TimeShizhongJian >= 600)
        {
            layer1.SetActive(true);
            tx1.text = Lng.GetText("已获得祝福");
            tx1.color = Color.green;
        }
        if (MainData.role.TimeShizhongJian >= 900)
        {
            layer2.SetActive(true);
            tx2.text = Lng.GetText("已获得祝福");
            tx2.color = Color.green;
        }

        string getdataString = "limitSZJ";
        // a is the number of attempts left today out of 2. It is kept in getcount for StartBattle.
        var a = MainData.SurplusCount(2, getdataString, "limitSZJDay");
        getcount = a;
        // The video marker shows only when one attempt is left, the ad-gated second try.
        videoImg.SetActive(a == 1);
        if (a == 2)
        {
            btx.text = Lng.GetText("今日可以进行1次试炼");
        }
        else if (a == 1)
        {
            btx.text = Lng.GetText("观看广告可再次进行试炼");
        }
        else if (a == 0)
        {
            btx.text = Lng.GetText("明日再来挑战试炼吧！");
        }
        // Without story data the scene id counts as 1. The start button appears only past scene
        // 10, and then only if attempts remain.
        int prevSceneID = 1;
        if (MainData.role.story != null)
            prevSceneID = MainData.role.story.curSceneId;
        if (prevSceneID >10)
        {
            
            startbtn.SetActive(a>0);

            endTx.text = Lng.GetText("已结束");
        }
        else
        {
            startbtn.SetActive(false);
            endTx.text = Lng.GetText("风语大陆第10关后解锁");
            btx.text = Lng.GetText(string.Empty);
        }
       
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void Back()
    {
        if (updateMainImg != null)//更新界面
        {
            updateMainImg();
        }

        CloseUI();
    }
    public void StartBattle()
    { 
       

        // On the ad-gated attempt the SDK is called with an empty callback. The setup below runs
        // regardless.
        if (getcount == 1)
        {
            SDKInterface.AddSZJCount (()=>
            {
            });
        }
        if (MainData.role.shizhongjian == null)
        {
            GD_ShiZhongJian szj = new GD_ShiZhongJian();
            // First-time data is seeded from OtherScenes[1] and saved at once.
            szj.sklP =  MainData.allSeeds.OtherScenes[1].startBP;
            szj.JobLvUp = new Dictionary<int, int>();
            szj.curSceneId = 1;
            szj.startGold = MainData.allSeeds.OtherScenes[1].startGold;
            MainData.role.shizhongjian = szj;
            MainData.SaveGame();
        }
        
        UIUpgrade ui = UIManager.instance.GetView<UIUpgrade>();

        ui.Show(MainData.GMode.石中剑);
         
        // The attempt is spent only when the upgrade view closes and EnterBattle runs.
        ui.funcOnClose = EnterBattle;
    } 
    void DecreaseCount()
    {
        string getdataString = "limitSZJ";
        var lastcount = MainData.SurplusCount(2, getdataString, "limitSZJDay");
        lastcount -= 1;
        // Stores attempts used. With 2 remaining, remaining becomes 1 and 1 is stored.
        MainData.role.dataGather[getdataString] = 2 - lastcount;
        MainData.SaveGame();
    }

    public void EnterBattle()
    {
        DecreaseCount();
        GD_Battle battleData = new GD_Battle();
        battleData.InitWithShizhongJian();

        // Reward and win text are pushed to the static and singleton win views before the battle
        // starts.
        UIMatch_WinView.rewardRMB = battleData.sd.rewardRMB;
        UIBigADReward.baseReward = UIMatch_WinView.rewardRMB;
        winView.UpdateView(this,battleData.sd.winString);

        UIWinView.Instance.rewardRMB = (battleData.sd.rewardRMB);
        UIWinView.Instance.winText = (battleData.sd.winString);

        UIBattle uiBattle = UIManager.instance.GetView<UIBattle>();
        battle = GameObject.Instantiate(gb, gb.transform.parent);
        battle.CreateNewBattle(battleData, uiBattle, MainData.GMode.石中剑, 1,
            (进攻策略)battleData.sd.AIAttack, (撤退策略)battleData.sd.AIFallback, battleData.sd.atkBP);
        battle.onBattleEnd = OnBattleEnd;
        battle.onExitBattle = OnBattleExit;


        MainData.AddGatherData("石中剑" + MainData.role.shizhongjian.curSceneId + "关", 1, 0);
        if (EnterCallfunc != null)
        {
            EnterCallfunc();

        }

        // The menu hides during battle; OnBattleEnd reactivates it.
        gameObject.SetActive(false);
    }

    private void ClearView()
    {
        mainView.SetActive(false);
        winView.gameObject.SetActive(false);
        UIWinView.Instance.gameObject.SetActive(false);
    }
    public void WinShizhongjian()
    { 

        
        OnBattleExit();
        
    }

    public void OnBattleEnd(int winTeam)
    {
        gameObject.SetActive(true);
        ClearView();
        // The reward is 20 per whole 60 units of passTime, clamped to 20..300. For example, 250
        // gives 4*20=80, 30 gives 0 and is raised to 20, and 1000 gives 320 and is cut to 300.
        var reward = (int)(battle.passTime / 60) * 20;
        if (reward > 300)
        { reward = 300; }
        else if (reward < 20)
        {
            reward = 20;
        }
        // With winViewState 0 the award box comes first, and the best time is saved in its
        // callback. Otherwise the inline winView is shown and the time is saved at once.
        if (MainData.role.winViewState == 0)
        {
         

            UIWinView.Instance.rewardRMB =reward;
            UIAwardBox.Instance.Show(() => {
                UIWinView.Instance.gettime = battle.passTime;
                UIWinView.Instance.Show(null, null, null, this);
                SaveTimeshizhongjian();
            },MainData.role.shizhongjian.curSceneId, (int)MainData.GMode.石中剑);
        }
        else
        {
            UIMatch_WinView.rewardRMB = reward;
            UIAwardBox.Instance.ShowNoUI(MainData.role.shizhongjian.curSceneId, (int)MainData.GMode.石中剑);
            winView.SetGo();
            winView.gameObject.SetActive(true);
            winView.UpdateTime(battle.passTime);
            SaveTimeshizhongjian();
            if (MainData.role.bigRewardRate < 1)
            {

                SDKInterface.OpenWinViewLeftADVideo(() => {

                });
            }
            
        }
        // Moving the battle UI to first sibling makes it draw behind its siblings.
        battle.ui.transform.SetAsFirstSibling();
    }

    public void OnBattleExit()
    {
        battle.CloseBattle();
        CloseUI();
        UIManager.instance.GetView<UILogin>().Show();
    }

    /// <summary>
    /// Keeps only the best whole-number time. It does not call SaveGame itself.
    /// </summary>
    void SaveTimeshizhongjian()
    {
        Debug.Log("坚持时间" + battle.passTime);
        if ((int)battle.passTime > MainData.role.TimeShizhongJian)
        {
            MainData.role.TimeShizhongJian = (int)battle.passTime;
        }
    }

}
