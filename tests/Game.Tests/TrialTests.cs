/*
 * Exercises the trial mode end to end by sending command strings such as call, wait and show
 * through Do and checking the text that comes back and the saved state. Player makes a role past
 * story level 10, Trial opens the trial screen from the menu, Enter starts a battle past the
 * upgrade view, and EndAt ends it through the pause menu at a chosen survived time. The tests
 * cover the daily tries limit, pay by time, the blessing in later story battles and the reset on a
 * new day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WB01.GD;
using Xunit;

namespace Game.Tests
{
    public class TrialTests : Play
    {
        /// <summary>A player coming back to a save past story level 10, set up as given.</summary>
        static new GD_Role Player(Action<GD_Role> setup = null) => Play.Player(r =>
        {
            r.story = Story(11);
            r.storySaves[0] = r.story;
            // Setup runs last, so a test can still override the story or the saves.
            setup?.Invoke(r);
        });

        static string Trial() => Do("call UILogin.MainSelect 6", "wait 1", "show ShiZhongJian(Clone)");

        static string Enter() => Do("call ShiZhongJian.StartBattle", "wait 1", "call UIUpgrade.BtnReady", "wait 1");

        /// <summary>The win view after a trial ended by the pause menu at the given time survived; its OK leads back to the menu.</summary>
        static string EndAt(float seconds)
        {
            // passTime is set before the pause menu opens, so the pay is worked out from this
            // value: EndAt(10) shows 20, while about 130 seconds in the test below shows 40.
            GBattle.instance.passTime = seconds;
            var win = Do("call UIBattle.ShowViewPause", "call UIBattle_ViewPause.ExitSaveGame", "wait 3",
                "call UIAwardBox.GetAward 0", "call UIAwardBox.Next", "wait 3", "show UIWinView");
            // The win view text is taken first; clicking OK afterwards returns to the menu so the
            // next Trial call starts from there.
            Do("call UIWinView.BtnOKClicked", "wait 1");
            return win;
        }

        [Fact]
        public void EntryIsShutUntilLevel10ThenTwoTriesADay()
        {
            ToMenu();
            var shut = Trial();
            Assert.Contains("Unlocks after level 10", shut);
            Assert.DoesNotContain("startbtn", shut);
            // The role is made only after the first check, so the locked screen is seen on the
            // default role.
            var r = Player();
            Assert.Contains("btx \"You can take 1 trial today\"", Trial());
            Enter();
            Assert.Contains("txtRMB \"20\"", EndAt(10));
            var second = Trial();
            // Once the first try is used up, the second is offered behind an ad.
            Assert.Contains("videoImg", second);
            Assert.Contains("Watch an ad", second);
            Enter();
            // Entering through the ad screen still reaches the battle.
            Assert.Contains("UIBattle(Clone)", Do("show"));
            EndAt(10);
            var third = Trial();
            Assert.Contains("Come back tomorrow", third);
            Assert.DoesNotContain("startbtn", third);
            // Both tries are counted in limitSZJ, and a third is refused.
            Assert.Equal(2, r.dataGather["limitSZJ"]);
        }

        [Fact]
        public void StartOpensTrialUpgradeThenBattleWithTimer()
        {
            Player();
            Trial();
            var up = Do("call ShiZhongJian.StartBattle", "wait 1", "show UIUpgrade(Clone)");
            Assert.Contains("Statue Income / Lv0", up);
            Assert.Contains("\"shizhongjian\":{\"sklP\":0,\"JobLvUp\":{},\"startGold\":300,\"curSceneId\":1", Save);
            Assert.Contains("Sword in the Stone Trial", Do("call UIUpgrade.BtnReady", "wait 1"));
            // The prefix "00:00:1" matches any time from 10 to 19 seconds.
            Assert.Contains("timeTx \"00:00:1", Do("wait 12", "show UIBattle(Clone)/timeTx"));
        }

        [Fact]
        public void TrialEndPaysByTimeKeepsBestAndReturnsToMenu()
        {
            var r = Player(p => p.rmb = 100);
            Trial();
            Enter();
            // Nothing is built, so the statue falls after about two minutes; the chests' countdown then opens the win view.
            var win = Do("wait 160", "show UIWinView");
            Assert.InRange(r.TimeShizhongJian, 120, 140);
            Assert.Contains("txtTime \"Battle time: " + GameUtil.FormatTimeHHMMSS(r.TimeShizhongJian), win);
            // 20 a full minute.
            Assert.Contains("txtRMB \"40\"", win);
            Assert.Contains("UILogin(Clone)", Do("call UIWinView.BtnOKClicked", "wait 1", "show"));
            // The 100 set up at the start plus the 40 paid gives 140.
            Assert.Equal(140, r.rmb);
            Assert.Contains("\"TimeShizhongJian\":" + r.TimeShizhongJian + ",", Save);
        }

        /// <summary>
        /// Each case gives a best trial time and what it should grant: at 299 seconds the gold is
        /// 320 with no bonus, at 600 it is 370 with defence, and at 900 attack is added.
        /// </summary>
        [Theory]
        [InlineData(299, "320", false, false)]
        [InlineData(600, "370", true, false)]
        [InlineData(900, "370", true, true)]
        public void BlessingRaisesGoldDefenceAndAttackInLaterBattles(int time, string gold, bool def, bool atk)
        {
            Player(p => p.TimeShizhongJian = time);
            Do("call UILogin.SelectMode 1", "wait 2", "call UIWordMap.Chapter 0", "wait 1", "call UIStory.CreateBattle 2", "wait 1", "call UIBattle.HideStartDesc");
            Assert.Contains("lMoney \"" + gold + "\"", Do("wait 10.5", "show UIBattle(Clone)/lMoney"));
            // Defence and attack are checked by their log lines after one unit is built.
            var log = Do("call UIBattle_BtnAddHuman.UnitBuilding", "wait 4");
            Assert.Equal(def, log.Contains("获得祝福后防御3"));
            Assert.Equal(atk, log.Contains("获得祝福后攻击8"));
        }

        [Fact]
        public void NextDayResetsBlessingAndTries()
        {
            int yesterday = GameUtil.SystemDay() - 1;
            var r = Player(p =>
            {
                p.TimeShizhongJian = 900;
                // Both day stamps are yesterday and both tries are used, so opening the trial
                // today should clear the best time and give back a try.
                p.dataGather["TimeShizhongJian"] = p.dataGather["limitSZJDay"] = yesterday;
                p.dataGather["limitSZJ"] = 2;
            });
            var screen = Trial();
            Assert.Equal(0, r.TimeShizhongJian);
            Assert.DoesNotContain("Blessing received", screen);
            Assert.Contains("You can take 1 trial today", screen);
        }
    }
}
