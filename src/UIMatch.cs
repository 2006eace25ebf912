/*
 * Drives the tournament screen for a 16-entrant bracket stored in MainData.role.match, where
 * entrant 0 is the player. Show resumes or creates the match, and difficulty and role selection
 * lead to the map. StartBattle opens the upgrade screen, whose close runs NextBattle. OnBattleEnd
 * advances the bracket on a win or shows the fail view on a loss. WinMatch and DeleteDataOK end
 * the match through the end view by setting cd to 0, so the next Show drops it and starts a new
 * one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WB01;
using WB01.GD;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class UIMatch : UIBase
{
    public Image FailImg;
    
    public InputField nicName;
    public GameObject diffView;
    public GameObject selectRoleView;

    public UIMatch_BaseView baseView;
    public UIMatch_VsView vsView;
    public UIMatch_WinView winView;
    public UIMatch_FailView failView;
    public UIMatch_CooldownView cooldownView;
    public UIMatch_EndView endView;

    public UIMatchMap uimap;

    public UIMatchMap_Cell vsL;
    public UIMatchMap_Cell vsR;

    public GBattle gb;
    
    private GBattle battle;

    private int eid = -1;

    public override void Show()
    {
        base.Show();

        ClearView();
        SetMap(false);

        //del if time passed
        if (MainData.role.match != null && MainData.role.match.cd == 0)
            MainData.role.match = null;

        if (MainData.role.match == null)
        {
            NewMatch();
        }
        else
        {
            // Resuming a match keeps its own difficulty; one saved without a difficulty plays on normal.
            MainData.role.match.diff = Mathf.Max(MainData.role.match.diff, 1);
        }
        
        GAudio.PlayBGM(5);
        
        // Only "en" gets the English fail image; every other language uses the default one.
        if (Lng._curLang == "en")
        {
            FailImg.sprite = Resources.Load<Sprite>("LangImage/bgFail_en");
            
        }
        else
        {
            FailImg.sprite = Resources.Load<Sprite>("LangImage/bgFail");
        }
        
    }

    public void ClearView()
    {
        diffView.SetActive(false);
        selectRoleView.SetActive(false);
        baseView.gameObject.SetActive(false);
        UIWinView.Instance.gameObject.SetActive(false);
        vsView.gameObject.SetActive(false);
        winView.gameObject.SetActive(false);
        failView.gameObject.SetActive(false);
        cooldownView.gameObject.SetActive(false);
        endView.gameObject.SetActive(false);
    }

    private void NewMatch()
    {
        var m = new GD_Match();
        MainData.role.match = m;

        m.sklP = 0;
        m.units = new List<int>();
        m.units.Add(1);
        m.units.Add(2);
        m.units.Add(3);
        m.units.Add(4);
        m.units.Add(5);
        m.units.Add(6);
        m.JobLvUp=new Dictionary<int, int>();
        m.startGold = 0;

        m.players16 = new List<int>();
        // Slots hold entrant ids 0 to 15 in order; 0 is the player, whose pair NextMatchTurn
        // always resolves in the player's favour.
        for (int i = 0; i < 16; i++) m.players16.Add(i);
        m.players8 = null;
        m.players4 = null;
        m.players2 = null;
        m.winer = -1;

        m.currentStep = 0;
        m.diff = 1;
        ShowDiff();

        // Random.Range with int bounds excludes the maximum, so with 4 scenes matchMode is 1 to 4;
        // that value is then used to look up matchScenes.
        m.matchMode =Random.Range(0, MainData.allSeeds.matchScenes.Count)+1;
        // Battle points restart at the scene's startBP and job upgrades are cleared for each new
        // opponent.
        MainData.role.match.sklP = MainData.allSeeds.matchScenes[m.matchMode].startBP;
        MainData.role.match.JobLvUp=new Dictionary<int, int>();
    }

    public void ShowDiff()
    {
        ClearView();
        // A player with no saved nickname enters one on the difficulty view first; otherwise role
        // selection opens directly and diff stays 1.
        if (string.IsNullOrEmpty(MainData.role.matchNicName)) 
            diffView.SetActive(true);
        else 
            selectRoleView.SetActive(true);
        SDKInterface.ShowBanner();
    }

    public void SetDiff(int diff)
    {
        // An empty nickname leaves both the view and the difficulty unchanged.
        if (string.IsNullOrEmpty(nicName.text)) return;
        MainData.role.matchNicName = nicName.text;
        MainData.role.match.diff = diff;
        diffView.SetActive(false);
        selectRoleView.SetActive(true);
    }

    public void SetMap(bool visible)
    {
        if (visible)
        {
            
        }
        else if (MainData.role.match != null)
        {
            baseView.UpdateView(this);
        }

        baseView.gameObject.SetActive(!visible);
        vsView.gameObject.SetActive(false);
        
        diffView.SetActive(false);
        if (visible)
        {
        }
    }

    public void ShowVSView()
    {
        baseView.gameObject.SetActive(false);
        vsView.gameObject.SetActive(true);
        vsView.UpdateView();
        diffView.SetActive(false);
    }

    public void StartBattle()
    {
        var scene = MainData.allSeeds.matchScenes[MainData.role.match.matchMode];
        var ui = UIManager.instance.GetView<UIUpgrade>();
        ui.Show(MainData.GMode.锦标赛);
        // The battle is built only when the upgrade screen closes.
        ui.funcOnClose = NextBattle;


    }

    public void NextBattle()
    {
        gameObject.SetActive(false);
        
        var gdBattle = new GD_Battle();
        gdBattle.InitWithMatch();
        var curRewardRMB = gdBattle.sd.rewardRMB;
        // Difficulty 2 adds 5 to the base reward and 3 multiplies it by 1.5 with truncation: a
        // base of 25 gives 30 on 2 and 37 on 3.
        if (MainData.role.match.diff == 2) curRewardRMB += 5;
        else if (MainData.role.match.diff == 3) curRewardRMB = (int)(curRewardRMB * 1.5F);
        // The same amount goes to each win screen, so they all show one figure.
        UIMatch_WinView.rewardRMB = curRewardRMB;
        UIBigADReward.baseReward = curRewardRMB;
        
        //胜利界面赋值数据
        winView.UpdateView(this,gdBattle.sd.winString);
        UIWinView.Instance.rewardRMB = curRewardRMB;
        UIWinView.Instance.winText = gdBattle.sd.winString;

        var ui = UIManager.instance.GetView<UIBattle>();
        battle = Object.Instantiate(gb, gb.transform.parent);

        battle.CreateNewBattle(gdBattle, ui, MainData.GMode.锦标赛, 1, (进攻策略)gdBattle.sd.AIAttack, (撤退策略)gdBattle.sd.AIFallback, gdBattle.sd.atkBP);

        // The result comes back through OnBattleEnd, where 0 means the player's side won.
        battle.onBattleEnd = OnBattleEnd;
        
        // The third argument is 0 here at the start, 1 after a win and 2 after a loss in
        // OnBattleEnd.
        MainData.AddGatherData(MainData.role.match.matchMode + "号对手", 1, 0, MainData.role.match.diff);
    }

    /// <summary>
    /// Pairs neighbouring slots and moves one of each pair into the next round. The player (0)
    /// always advances, and other pairs are settled by a coin flip. From [0,1,2,3] it writes 0 and
    /// then 2 or 3.
    /// </summary>
    void NextMatchTurn(List<int> from, List<int> to)
    {
        for (int i = 0; i < from.Count; i += 2)
        {
            int id1 = from[i];
            int id2 = from[i+1];
            if (id1 == 0 || id2 == 0)
                to.Add(0);
            else
                to.Add(Random.Range(0, 100) < 50 ? id1 : id2);
        }
    }

    public void OnBattleEnd(int winner)
    {
        gameObject.SetActive(true);
        var passTime = battle.passTime;
        battle.CloseBattle();
        ClearView();

        var gd = MainData.role.match;
        if (winner == 0)
        {
            MainData.AddGatherData(MainData.role.match.matchMode + "号对手", 1, 1, MainData.role.match.diff);
            
            // currentStep counts rounds won: the first win turns 16 into 8, the second 8 into 4,
            // and the third 4 into 2; a fourth win changes no list.
            gd.currentStep++;
            if (gd.currentStep == 1)
            {
                gd.players8 = new List<int>();
                NextMatchTurn(gd.players16, gd.players8);
            }
            else if (gd.currentStep == 2)
            {
                gd.players4 = new List<int>();
                NextMatchTurn(gd.players8, gd.players4);
            }
            else if (gd.currentStep == 3)
            {
                gd.players2 = new List<int>();
                NextMatchTurn(gd.players4, gd.players2);
            }

            // Each win adds 0.2, capped at 1, so 0.9 becomes 1.
            MainData.role.bigRewardRate += 0.2F;
            if (MainData.role.bigRewardRate > 1.0F) MainData.role.bigRewardRate = 1.0F;
            gd.matchMode =Random.Range(0, MainData.allSeeds.matchScenes.Count)+1;
            MainData.role.match.sklP = MainData.allSeeds.matchScenes[gd.matchMode].startBP;
            MainData.role.match.JobLvUp=new Dictionary<int, int>();
            // With winViewState 0 the award box opens and then UIWinView. Any other value grants
            // the box without its UI and uses the local win view, which offers the rewarded video
            // while bigRewardRate is below 1.
            if (MainData.role.winViewState == 0)
            {
                UIAwardBox.Instance.Show(() =>
                {
                    UIWinView.Instance.gettime = battle.passTime;
                    UIWinView.Instance.Show(
                        null,
                        this,
                        null,null);
                },MainData.role.match.currentStep,(int)MainData.GMode.锦标赛);
            }
            else
            {
                UIAwardBox.Instance.ShowNoUI(MainData.role.match.currentStep,(int)MainData.GMode.锦标赛);
                winView.SetGo();
                winView.gameObject.SetActive(true);
                winView.UpdateTime(passTime);
                if (MainData.role.bigRewardRate < 1.0F)
                {
                    SDKInterface.OpenWinViewLeftADVideo(() => { });
                }
            }
        }
        else
        {
            MainData.AddGatherData(MainData.role.match.matchMode + "号对手", 1, 2, MainData.role.match.diff);
            failView.gameObject.SetActive(true);
            failView.UpdateView(this);
            MainData.ShowBattleADPage();
        }
        MainData.SaveGame();
    }

    public void WinMatch()
    {
        ClearView();

        var gd = MainData.role.match;
        // cd 0 ends the match: the next Show discards it.
        gd.cd = 0;

        MainData.AddGatherData("比赛冠军", 1, 1, gd.diff);
        MainData.AddBadgesData("2", "0", gd.diff.ToString(), 1);
        
        switch (gd.diff)
        {
            case 1:
                GAchievement.FireAchievement(GAchievement.成就.赢取简单皇冠);
                break;
            case 2:
                GAchievement.FireAchievement(GAchievement.成就.赢取困难皇冠);
                break;
            case 3:
                GAchievement.FireAchievement(GAchievement.成就.赢取疯狂皇冠);
                break;
        }
        
        // AddMatchWin receives difficulty 1 to 3 as 0 to 2.
        MainData.role.AddMatchWin(gd.diff-1);
        // 0 tells the end view the match was won; DeleteDataOK passes 1.
        endView.Show(gd, 0);

        MainData.SaveGame();
    }

    public void RMBForContinue()
    {
        // Keeping the match after a loss costs 150 rmb; with less, nothing happens and the fail
        // view stays.
        if (MainData.role.rmb >= 150)
        {
            MainData.role.rmb -= 150;
            MainData.SaveGame();
            ClearView();
            SetMap(true);
        }
    }

    public void DeleteDataOK()
    {
        ClearView();

        // Giving up ends the match and reports it to the end view as a defeat.
        MainData.role.match.cd = 0;

        endView.Show(MainData.role.match,1);

        MainData.SaveGame();
    }

    public void ShowBaseView()
    {
        ClearView();
        baseView.UpdateView(this);
        baseView.gameObject.SetActive(true);
    }

    public void BackToLoginUI()
    {
        UIPopDialog.PopOKCANCEL(Lng.GetText("提示"),
            Lng.GetText("离开竞技场需要等待冷却时间结束才能再次进入，确定要退出吗？"), () =>
            {
                SDKInterface.CloseBanner();
                CloseUI();
                UIManager.instance.GetView<UILogin>().Show();
            }, null, Lng.GetText("确定"), Lng.GetText("取消"));
    }
    
    public void WinBack()
    {
        CloseUI();
        UIManager.instance.GetView<UILogin>().Show();
    }
}
