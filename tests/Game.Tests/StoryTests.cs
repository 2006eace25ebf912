/*
 * Plays story mode through the command runner and checks both the shown UI text and MainData.role.
 * Tests cover the first level's win and loss, save slots, unit unlocks, reward chests, the big
 * reward wheel, the scene-one tutorial, the guide battle and the move to chapter two. The helpers
 * chain: ToMap builds a player or plain menu start and opens the first chapter's map. WinLevel
 * uses ToMap with a save at a level and goes through the upgrade screen. End finishes the running
 * battle by killing a tower on GBattle.instance. Saved results are checked as JSON text through
 * Save, and ChestDiamonds sums the chest list so expected totals hold whatever the chests drew.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using WB01.GD;
using Xunit;

namespace Game.Tests
{
    public class StoryTests : Play
    {
        /// <summary>Menu, world map, the first chapter's level map; the save as given.</summary>
        static string ToMap(Action<GD_Role> setup = null)
        {
            // With a setup the role is built by Player from it; without one the plain menu start
            // is used.
            if (setup != null) Player(setup);
            else ToMenu();
            // The bare show at the end returns the whole scene text, which callers search for
            // level names and counters.
            return Do("call UILogin.SelectMode 1", "wait 2", "call UIWordMap.Chapter 0", "wait 1", "show");
        }

        /// <summary>The first level's three intro pictures, then its battle.</summary>
        static string Intro() => Do("call UIStory_StoryView.Next", "wait 1.2", "call UIStory_StoryView.Next", "wait 1.2", "call UIStory_StoryView.Next", "wait 1.5");

        /// <summary>The battle ends as a statue's fall ends it: the enemy's for a win, ours for a loss.</summary>
        static string End(bool win)
        {
            (win ? GBattle.instance.TowerR : GBattle.instance.TowerL).Die();
            // Killing TowerR ends the battle as a win and TowerL as a loss. The 4 s wait lets the
            // result views appear before TOPLayer is read.
            return Do("wait 4", "show TOPLayer");
        }

        /// <summary>A saved story at the given level: into it through the upgrade screen, won.</summary>
        static string WinLevel(int level, Action<GD_Role> setup = null)
        {
            // story and storySaves[0] are one object, so play at this level lands in slot 0. setup
            // runs afterwards and can override fields such as rmb or bigRewardRate.
            ToMap(p => { p.story = p.storySaves[0] = Story(level); setup?.Invoke(p); });
            // A saved level opens UIUpgrade first. BtnReady starts the battle, and HideStartDesc
            // clears the level title before End.
            Do("call UIStory.EnterBattle", "wait 1", "call UIUpgrade.BtnReady", "wait 1", "call UIBattle.HideStartDesc");
            return End(true);
        }

        /// <summary>
        /// Each entry is an "id,count" string, and only id 10001 entries are summed; ["10001,10",
        /// "10002,50"] gives 10. The sum covers the whole list, including chests opened earlier.
        /// </summary>
        static int ChestDiamonds() => UIAwardBox.Instance.allawardList.Select(a => a.Split(',')).Where(a => a[0] == "10001").Sum(a => int.Parse(a[1]));

        static string WaitFor(string text, string path, float max)
        {
            var s = "";
            // Polls every 0.5 s until the text appears or max seconds pass, and returns the last
            // shown text. Max 6 allows up to 12 polls, and an empty text returns "" at once
            // without polling.
            for (float t = 0; t < max && !s.Contains(text); t += 0.5f) s = Do("wait 0.5", "show " + path);
            return s;
        }

        [Fact]
        public void NewStoryWonAtLevelOneUnlocksArcherPaysAndOpensLevelTwo()
        {
            var map = ToMap();
            Assert.Contains("Dawn Village", map);
            Assert.DoesNotContain("Windspeak Plains", map);
            // A new story's first level plays the three intro pictures straight after entering,
            // with no upgrade screen.
            Do("call UIStory.EnterBattle", "wait 1");
            Intro();
            Do("call UIBattle.HideStartDesc");
            End(true);
            Assert.Contains("nameTx \"Archer\"", Do("show UIunlockModel(Clone)"));
            // The Archer panel comes with unit 3 added to unlockUnits.
            Assert.Contains(3, MainData.role.unlockUnits);
            Do("call UIunlockModel.CloseUI", "call UIAwardBox.GetAward 0", "call UIAwardBox.Next", "wait 4");
            var win = Do("show UIWinView");
            // The win view shows 11 diamonds and one star, and WinDouble raises that to 22. After
            // leaving, rmb is 22 plus the opened chest's diamonds.
            Assert.Contains("txtRMB \"11\"", win);
            Assert.Contains("star1", win);
            Assert.DoesNotContain("star2", win);
            Assert.Contains("txtRMB \"22\"", Do("call UIWinView.WinDouble", "show UIWinView"));
            map = Do("call UIWinView.BtnOKClicked", "wait 1", "show");
            Assert.Contains("Windspeak Plains", map);
            Assert.DoesNotContain("Exception", map);
            Assert.Equal(22 + ChestDiamonds(), MainData.role.rmb);
            Assert.Contains("txtRMB \"" + MainData.role.rmb + "\"", map);
            // The save moves to scene 2, and the world map counts 2 of the first chapter's 20
            // levels.
            Assert.Contains("\"curSceneId\":2,", Save);
            Assert.Contains("FirstNum \"2/20\"", Do("call UIStory.BackToWordMap", "wait 1", "show"));
        }

        [Fact]
        public void LossShowsFailViewKeepsLevelTwoShutAndRetriesThroughUpgrade()
        {
            ToMap();
            Do("call UIStory.EnterBattle", "wait 1");
            Intro();
            Do("call UIBattle.HideStartDesc");
            End(false);
            Assert.Contains("failView", Do("show UIStory(Clone)"));
            var map = Do("call UIStory.FailOK", "wait 1", "show");
            Assert.DoesNotContain("Windspeak Plains", map);
            Assert.DoesNotContain("UIBattle", map);
            // A loss leaves curSceneId at 1, pays nothing and keeps level 2 hidden, both in memory
            // and in the save.
            Assert.Equal((1, 0), (MainData.role.story.curSceneId, MainData.role.rmb));
            Assert.Contains("\"curSceneId\":1,", Save);
            // A retry goes through UIUpgrade, and the intro still plays before the level title.
            Assert.Contains("UIUpgrade(Clone)", Do("call UIStory.EnterBattle", "wait 1", "show"));
            Do("call UIUpgrade.BtnReady", "wait 1");
            Intro();
            Assert.Contains("Level 1: Dawn Village", Do("show UIBattle(Clone)/startDescText"));
            var world = Do("call UIBattle.ShowViewPause", "call UIBattle_ViewPause.ExitSaveGame", "wait 2", "call UIStory.BackToWordMap", "wait 1", "call UIWordMap.Chapter 1", "wait 1", "show");
            // Chapter index 1 stays locked after exiting with save from the pause menu.
            Assert.Contains("SecondNum \"Locked\"", world);
            Assert.DoesNotContain("UIStory", world);
        }

        [Fact]
        public void SaveSlotsNewInTheCardsSlotContinueTheFurthestDelete()
        {
            // Slot 0 holds a level-3 story that is also the current one.
            ToMap(p => p.story = p.storySaves[0] = Story(3));
            Assert.Contains("title0 \"Level 3(Easy)\"", Do("click btnSaves", "show loadView"));
            // Card 1's new game button opens the difficulty view. NewStory 2 then starts level 1
            // in slot 1, which its card later shows as Hard.
            Assert.Contains("diffView", Do("click saveCard1/btnNewGame", "show UIStory(Clone)"));
            Do("call UIStory.NewStory 2", "wait 1");
            Intro();
            Assert.Contains("Level 1: Dawn Village", Do("show UIBattle(Clone)/startDescText"));
            Assert.Same(MainData.role.storySaves[1], MainData.role.story);
            Do("call UIBattle.ShowViewPause", "call UIBattle_ViewPause.ExitSaveGame", "wait 2");
            Assert.Contains("title1 \"Level 1(Hard)\"", Do("click btnSaves", "show loadView"));
            // Deleting card 1 leaves slot 0 and nulls the other two of the three saved slots.
            Do("click saveCard1/loadGameView/btnDelete");
            Assert.Contains("\"storySaves\":[{", Save);
            Assert.Contains("},null,null]", Save);
            // With the current slot deleted, the battle plays slot 0 at level 3 even though
            // ChangeScene asked for scene 2.
            Do("call UIStory.ChangeScene 2", "call UIStory.EnterBattle", "wait 1", "call UIUpgrade.BtnReady", "wait 1");
            Assert.Same(MainData.role.storySaves[0], MainData.role.story);
            Assert.Contains("Level 3:", Do("show UIBattle(Clone)/startDescText"));
        }

        [Fact]
        public void SaveCardContinuesItsOwnSlotAtItsDifficultyAndTheMapPlaysIt()
        {
            // Slot 0 is at level 2 on diff 2 and slot 1 at level 5 on diff 3, with slot 1 current.
            // Continue on card 0 must switch story to slot 0.
            ToMap(p => { p.storySaves[0] = Story(2); p.storySaves[0].diff = 2; p.story = p.storySaves[1] = Story(5); p.storySaves[1].diff = 3; });
            Do("click btnSaves", "click saveCard0/loadGameView/btnContinue", "wait 1", "call UIUpgrade.BtnReady", "wait 1", "call UIBattle.HideStartDesc");
            Assert.Same(MainData.role.storySaves[0], MainData.role.story);
            Assert.Contains("Level 2:", Do("show UIBattle(Clone)/startDescText"));
            End(true);
            Do("call UIAwardBox.Next", "wait 4", "call UIWinView.BtnOKClicked", "wait 1");
            // After level 2 is won, card 0 shows Level 3 at Hard. Entering from the map keeps slot
            // 0 and diff 2.
            Assert.Contains("title0 \"Level 3(Hard)\"", Do("click btnSaves", "show loadView"));
            Do("call UIStory.EnterBattle", "wait 1", "call UIUpgrade.BtnReady", "wait 1");
            Assert.Same(MainData.role.storySaves[0], MainData.role.story);
            Assert.Equal(2, MainData.role.story.diff);
            Assert.Contains("Level 3:", Do("show UIBattle(Clone)/startDescText"));
        }

        [Fact]
        public void UnitPanelOnlyAtItsLevel()
        {
            // Winning level 4 shows the Spearman panel and adds unit 4. Winning level 3 shows no
            // panel and goes straight to the chests.
            Assert.Contains("nameTx \"Spearman\"", WinLevel(4));
            Assert.Contains(4, MainData.role.unlockUnits);
            var top = WinLevel(3);
            Assert.DoesNotContain("UIunlockModel", top);
            Assert.Contains("UIAwardBox", top);
        }

        [Fact]
        public void ChestsFreeFirstThenDiamondsShortOpensAdShopCountdownOpensOne()
        {
            // Starting from 60 diamonds, the first chest is free and the second costs 50 (60 to
            // 10, plus contents). The third, tried with 99, is refused, so it costs more than 99.
            WinLevel(3, p => p.rmb = 60);
            var r = MainData.role;
            Do("call UIAwardBox.GetAward 0");
            Assert.Equal(60 + ChestDiamonds(), r.rmb);
            Do("call UIAwardBox.GetAward 1");
            Assert.Equal(10 + ChestDiamonds(), r.rmb);
            r.rmb = 99;
            Assert.Contains("Not enough diamonds", Do("call UIAwardBox.GetAward 2", "show UIPopDialog(Clone)"));
            Assert.Contains("UIADShop(Clone)", Do("call UIPopDialog.BtnOK", "wait 0.5", "show TOPLayer"));
            // The refused chest leaves rmb at 99 and the list at the two chests opened.
            Assert.Equal((99, 2), (r.rmb, UIAwardBox.Instance.allawardList.Count));

            // Left alone, the chest view opens one chest itself within 16 s and moves on to
            // UIWinView.
            WinLevel(3);
            var top = Do("wait 16", "show TOPLayer");
            Assert.Single(UIAwardBox.Instance.allawardList);
            Assert.Contains("UIWinView", top);
            Assert.DoesNotContain("UIAwardBox", top);
        }

        [Fact]
        public void FirstChestIsDrawnByWeightFromEveryChest()
        {
            WinLevel(3);
            // ShowNoUI 3 1 redraws the list ten times. Finding one first entry outside the three
            // listed shows the first chest is not limited to them.
            var firsts = Enumerable.Range(0, 10).Select(_ => { Do("call UIAwardBox.ShowNoUI 3 1"); return UIAwardBox.Instance.allawardList[0]; }).ToList();
            Assert.Contains(firsts, a => !new[] { "10001,10", "10002,50", "10003,100" }.Contains(a));
        }

        [Fact]
        public void FullMeterOpensBigRewardWheelThatMultipliesTheReward()
        {
            // A bigRewardRate of 0.8 lets this win fill the meter, so the wheel opens after the
            // chest.
            WinLevel(3, p => p.bigRewardRate = 0.8f);
            Do("call UIAwardBox.GetAward 0", "call UIAwardBox.Next");
            Assert.Contains("UIBigADReward(Clone)", Do("wait 3", "show TOPLayer"));
            Do("call UIBigADReward.OnAD", "wait 15", "call UIBigADReward.BtnClose", "wait 1", "call UIWinView.BtnOKClicked", "wait 1");
            var rate = UIWinView.Instance.adRate;
            Assert.True(rate >= 3);
            // adRate is at least 3 and multiplies the level's 13 diamonds; rate 3 gives 39 plus
            // chest diamonds. The meter is then reset to 0.
            Assert.Equal(13 * rate + ChestDiamonds(), MainData.role.rmb);
            Assert.Equal(0, MainData.role.bigRewardRate);
        }

        [Fact]
        public void SceneOneTutorialRunsStepByStep()
        {
            ToMap();
            Do("call UIStory.EnterBattle", "wait 1");
            Intro();
            Assert.Contains("First, recruit a miner", Do("call UIBattle.HideStartDesc", "wait 1.2", "show viewGuide"));
            Do("click BtnCreateUnit_0/btn");
            // The WaitFor limits give the steps up to 6, 20 and 8 seconds for their units and
            // texts to appear.
            Assert.Contains("This is your miner", WaitFor("This is your miner", "viewGuide", 6));
            Assert.Contains("Next, recruit some swordsmen", WaitFor("swordsmen", "viewGuide", 20));
            Do("click BtnCreateUnit_1/btn");
            Assert.Contains("The swordsmen have gathered", WaitFor("gathered", "viewGuide", 8));
            // The guide pauses time once the swordsmen gather, and BtnAttack resumes it and clears
            // the guide table.
            Assert.Equal(0, Time.timeScale);
            Assert.DoesNotContain("table", Do("click BtnAttack", "wait 0.2", "show viewGuide"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void GuideBattleFromMenuWonPaysThroughTheWheel()
        {
            ToMenu();
            // FGuide asks to start the tutorial. Accepting runs its battle, and a win leads to the
            // wheel, which pays 300 and records FirstGuide 1 in the save.
            Assert.Contains("Start tutorial", Do("call UILogin.FGuide", "show UIPopDialog(Clone)"));
            Assert.Contains("Welcome to the war tutorial", Do("call UIPopDialog.BtnOK", "wait 2.5", "show viewGuide"));
            End(true);
            Assert.Contains("UIBigADReward(Clone)", Do("wait 2", "show TOPLayer"));
            Do("call UIBigADReward.OnAD", "wait 15", "call UIBigADReward.BtnClose", "call UIMatch_WinView.BtnOKClicked");
            Assert.Equal(300, MainData.role.rmb);
            Assert.Contains("\"FirstGuide\":1", Save);
        }

        [Fact]
        public void GuideSkippedBeforeOrDuringItsBattle()
        {
            ToMenu();
            // Cancel asks again about skipping. OK then records FirstGuide 1 without any battle.
            Assert.Contains("Skipping the tutorial", Do("call UILogin.FGuide", "call UIPopDialog.BtnCANCEL", "show UIPopDialog(Clone)"));
            Do("call UIPopDialog.BtnOK");
            Assert.Contains("\"FirstGuide\":1", Save);
            // PassGuide in the pause menu also leaves the guide battle and returns to the menu's
            // mode choice.
            Do("call UILogin.FGuide", "call UIPopDialog.BtnOK", "wait 2.5", "call UIBattle.ShowViewPause", "call UIBattle_ViewPause.PassGuide", "call UIPopDialog.BtnOK", "wait 2");
            var menu = Do("show");
            Assert.Contains("selectMode", menu);
            Assert.DoesNotContain("UIBattle", menu);
        }

        [Fact]
        public void LevelTwentyWonOpensChapterTwoAndItsFirstLevel()
        {
            WinLevel(20);
            Do("call UIAwardBox.GetAward 0", "call UIAwardBox.Next", "wait 4", "call UIWinView.BtnOKClicked", "wait 1");
            // Winning level 20 moves the count to 21 of 40 and opens chapter index 1 at level 21.
            Assert.Contains("SecondNum \"21/40\"", Do("call UIStory.BackToWordMap", "wait 1", "show"));
            Assert.Contains("Ashen Wastes", Do("call UIWordMap.Chapter 1", "wait 1", "show"));
            Do("call UIStory.EnterBattle", "wait 1", "call UIUpgrade.BtnReady", "wait 1");
            Assert.Contains("Level 21: Ashen Wastes", Do("show UIBattle(Clone)/startDescText"));
        }
    }
}
