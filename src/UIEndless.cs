/*
 * Drives endless mode between battles. Show resumes a saved run at the next-day view or starts a
 * new run. NewEndless writes fresh run data, saves it and plays the story intro; then NextDay
 * clones a GBattle from gb and wires its end and exit callbacks back to this class. OnBattleEnd
 * handles both outcomes. A win advances and saves the run with its surviving units, achievements
 * and reward view. A loss records the result and deletes the run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WB01.GD;

public class UIEndless : UIBase
{
    public Image FailImg;
    public GameObject failView;
    public UIMatch_WinView winView;
    public UIEndless_NextDay nextDayView;
    public UIStory_StoryView storyView;
    public GBattle gb;

    public Text failDay;
    public Text failKill;

    GBattle battle;

    public override void Show()
    {
        base.Show();

        if (MainData.role.endless != null)
        {
            SDKInterface.ShowBanner();

            // Only a resumed run shows the banner here; a new run goes through fades and the story
            // instead.
            ShowNextDay(true);
        }
        else
        {
            NewEndless();
        }

        // Only English has its own failure image; every other language uses the default one.
        string lang = Lng._curLang;
        if(lang == "en")
        {
            FailImg.sprite = Resources.Load<Sprite>("LangImage/bgFail_en");
        }
        else
        {
            FailImg.sprite = Resources.Load<Sprite>("LangImage/bgFail");
        }
    }

    public void ShowNextDay(bool loadView)
    {
        ClearView();
        nextDayView.UpdateView(this, loadView);
        nextDayView.gameObject.SetActive(true);
    }

    //开始新的无尽游戏
    public void NewEndless()
    {
        // A new run starts on scene 1 with 300 starting gold, no skill points, no upgrades and no
        // saved units. It is saved at once, so quitting during the intro still leaves a run that
        // Show will resume.
        var endless = new GD_Endless();
        endless.sklP = 0;
        endless.JobLvUp = new Dictionary<int, int>();
        endless.startGold = 300;
        endless.curSceneId = 1;
        endless.units = new List<GD_Unit>();
        MainData.role.endless = endless;

        MainData.SaveGame();
        // The story plays inside the fade-out callback, and the first battle starts only from the
        // story's end callback.
        UIManager.instance.FadeOut(() =>
        {
            UIManager.instance.FadeIn(null, 0.15f);
            storyView.Play(() =>
            {
                UIManager.instance.FadeIn(null, 0.15f);
                NextDay();
            });
        }, 0.5f);
    }


    public void RestartEndless()
    {
        UIPopDialog.PopOKCANCEL(Lng.GetText("重新开始"), Lng.GetText("确定要放弃当前进度重新攻略深渊？"), () =>
        {
            SDKInterface.CloseBanner();
            NewEndless();
        }, null, Lng.GetText("确定"), Lng.GetText("取消"));
    }


    void ClearView()
    {
        winView.gameObject.SetActive(false);
        UIWinView.Instance.gameObject.SetActive(false);
        storyView.gameObject.SetActive(false);
        failView.SetActive(false);
        nextDayView.gameObject.SetActive(false);
    }

    //下一夜抵达页面
    public void NextDay()
    {
        this.gameObject.SetActive(false);
        var battleData = new GD_Battle();
        battleData.InitWithEndless();

        // Integer division adds 5 for each full block of 5 scenes. Scene 12 adds 12 / 5 * 5 = 10
        // to the scene reward, and scene 4 adds 0.
        UIMatch_WinView.rewardRMB = battleData.sd.rewardRMB + MainData.role.endless.curSceneId / 5 * 5;
        UIBigADReward.baseReward = UIMatch_WinView.rewardRMB;
        winView.UpdateView(this, battleData.sd.winString);

        UIWinView.Instance.rewardRMB = battleData.sd.rewardRMB + MainData.role.endless.curSceneId / 5 * 5;
        UIWinView.Instance.winText = battleData.sd.winString;

        var ui = UIManager.instance.GetView<UIBattle>();
        // Each night clones a new GBattle from gb under the same parent; the battle field keeps it
        // so the end and exit handlers can close it.
        battle = Instantiate<GBattle>(gb, gb.transform.parent);
        battle.CreateNewBattle(battleData, ui, MainData.GMode.无尽, 1, (进攻策略)battleData.sd.AIAttack, (撤退策略)battleData.sd.AIFallback, battleData.sd.atkBP);
        battle.onBattleEnd = OnBattleEnd;
        battle.onExitBattle = OnBattleExit;

        MainData.AddGatherData("深渊第" + MainData.role.endless.curSceneId + "关", 1, 0);
    }

    public void NextDayWithUpgrade()
    {
        ShowNextDay(false);
        SDKInterface.CloseBanner();
        UIManager.instance.GetView<UIUpgrade>().Show(MainData.GMode.无尽);
    }

    public void OnBattleExit()
    {
        Debug.Log("退出");
        this.gameObject.SetActive(true);
        battle.CloseBattle();
        ClearView();

        CloseUI();
        UIManager.instance.GetView<UIWordMap>().Show();
    }

    public void OnBattleEnd(int winTeam)
    {
        this.gameObject.SetActive(true);
        ClearView();
        if (winTeam == 0)
        {
            MainData.AddGatherData("僵尸第" + MainData.role.endless.curSceneId + "关", 1, 1);
            MainData.AddGatherData("僵尸第" + MainData.role.endless.curSceneId + "关时间", (int)battle.passTime, 1);
            // A won night raises both counters by 1, and the achievement checks below use the new
            // value. Winning the first night makes curSceneId 2, which fires the one-night
            // achievement.
            MainData.role.endless.curSceneId++;
            MainData.role.endless.passDay++;

            MainData.SetUnlockBadges();

            //获得下一夜奖励技能点
            MainData.role.endless.sklP++;

            // The saved list is rebuilt from scratch. Only living units not on team 1 are kept,
            // minus the elite, base and summon types, which UIBattle_ViewEndless's SetCell also
            // hides.
            MainData.role.endless.units.Clear();

            //桎梏等级清空
            MainData.role.endless.SetSkillLv(技能.桎梏, 0);

            // Set when 阿特尤斯 is among the saved units; the 阿特尤斯 achievement also needs curSceneId
            // above 10.
            var hasAT = false;
            //保存场上单位
            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                var unit = GBattle.instance.units[i];
                if (unit == null || unit.IsDead() || unit.gd.team == 1)
                {
                    continue;
                }

                switch (unit.gd.sdId)
                {
                    case (int)单位.精英斯巴达:
                    case (int)单位.精英矛兵:
                    case (int)单位.精英射手:
                    case (int)单位.精英巨人:
                    case (int)单位.玩家基地:
                    case (int)单位.法师召唤物:
                        continue;
                }

                MainData.role.endless.units.Add(unit.gd);

                if (unit.gd.sdId == (int)单位.阿特尤斯)
                {
                    hasAT = true;
                }
            }

            //成就
            if (MainData.role.endless.curSceneId > 1)
            {
                GAchievement.FireAchievement(GAchievement.成就.撑过1个夜晚);
            }
            if (MainData.role.endless.curSceneId > 5)
            {
                GAchievement.FireAchievement(GAchievement.成就.撑过5个夜晚);
            }
            if (MainData.role.endless.curSceneId > 10)
            {
                GAchievement.FireAchievement(GAchievement.成就.撑过10个夜晚);
            }
            if (MainData.role.endless.curSceneId > 20)
            {
                GAchievement.FireAchievement(GAchievement.成就.撑过20个夜晚);
            }
            if (MainData.role.endless.killCount > 100)
            {
                GAchievement.FireAchievement(GAchievement.成就.击败100个敌人);
            }
            if (MainData.role.endless.killCount > 1000)
            {
                GAchievement.FireAchievement(GAchievement.成就.击败1000个敌人);
            }
            if (MainData.role.endless.curSceneId > 10 && hasAT)
            {
                GAchievement.FireAchievement(GAchievement.成就.阿特尤斯活下来);
            }

            // Adds 0.2 for each won night, capped at 1: 0.9 becomes 1.1 and is clipped to 1.
            MainData.role.bigRewardRate += 0.2f;
            if (MainData.role.bigRewardRate > 1)
            {
                MainData.role.bigRewardRate = 1;
            }

            // With winViewState 0, the award box shows with a callback that opens UIWinView. Any
            // other value grants the award without that UI and shows this class's winView, and
            // offers a video ad while the rate is below 1.
            if (MainData.role.winViewState == 0)
            {
                UIAwardBox.Instance.Show(
             () =>
             {
                 UIWinView.Instance.gettime = battle.passTime;
                 UIWinView.Instance.Show(null, null, this, null);
             },
             battle.gd.sd.id,
             (int)MainData.GMode.无尽);
            }
            else
            {
                UIAwardBox.Instance.ShowNoUI(battle.gd.sd.id, (int)MainData.GMode.无尽);

                winView.SetGo();
                winView.gameObject.SetActive(true);
                winView.UpdateTime(battle.passTime);


                if (MainData.role.bigRewardRate < 1)
                {
                    SDKInterface.OpenWinViewLeftADVideo(() => { });
                }
            }

            //放到第一层
            battle.ui.transform.SetAsFirstSibling();
        }
        else
        {
            MainData.AddGatherData("僵尸第" + MainData.role.endless.curSceneId + "关", 1, 2);
            battle.CloseBattle();
            //fail
            failDay.text = Lng.GetText("抵达层数") + ":" + MainData.role.endless.passDay;
            failKill.text = Lng.GetText("消灭丧尸") + ":" + MainData.role.endless.killCount;
            // The fail texts are filled just before the run is cleared. With no run, the next Show
            // starts a new one through NewEndless.
            MainData.role.endless = null;
            failView.SetActive(true);
            SDKInterface.ShowBanner();

            MainData.ShowBattleADPage();
        }

        // Saved on both outcomes, so a win keeps the new units and scene and a loss keeps the
        // cleared run.
        MainData.SaveGame();
    }

    public void WinEndless()
    {
        battle.CloseBattle();
        ShowNextDay(false);
        UIManager.instance.GetView<UIUpgrade>().Show(MainData.GMode.无尽);
    }

    public void BkSure()
    {
        SDKInterface.CloseBanner();
        CloseUI();
        UIManager.instance.GetView<UIWordMap>().Show();
    }

    public void BackToLoginUI()
    {
        UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("离开深渊需要等待冷却时间结束才能再次进入，确定要退出吗？"), () =>
        {
            SDKInterface.CloseBanner();
            CloseUI();
            UIManager.instance.GetView<UIWordMap>().Show();
        }, null, Lng.GetText("确定"), Lng.GetText("取消"));
    }
}
