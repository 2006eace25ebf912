/*
 * Drives the abyss (endless) mode through the console player and checks the printed screens, the
 * live GD_Endless fields and the JSON in the save file. Each test starts from the menu and often
 * seeds MainData.role.endless with a hand-built run. It then enters the mode through Enter and
 * calls UI and battle methods by name, with waits so that timed transitions can finish. A renamed
 * UI object or label breaks these checks as surely as a change in the game rules.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WB01.GD;
using Xunit;

namespace Game.Tests
{
    public class EndlessTests : Play
    {
        /// <summary>From the menu to the world map, then into the abyss.</summary>
        static string Enter() => Do("call UILogin.SelectMode 1", "wait 2", "call UIWordMap.ToEndless", "wait 2", "show");

        [Fact]
        public void WonNightCarriesSurvivorsAndSavesTheRun()
        {
            ToMenu();
            // With no run stored, entering the mode opens the intro story, and three Next steps
            // lead into the first night.
            Assert.Contains("storyView", Enter());
            var log = Do("call UIStory_StoryView.Next", "wait 1.5", "call UIStory_StoryView.Next", "wait 1.5", "call UIStory_StoryView.Next", "wait 1.5");
            Assert.Contains("Abyss night 1", log);
            Assert.Contains("lMoney \"300\"", Do("show UIBattle(Clone)/lMoney"));
            // Two units are built, and the ten-second wait lets them come out so they are alive
            // when the night ends.
            Do("call UIBattle_BtnAddHuman.UnitBuilding", "call UIBattle_BtnAddHuman.UnitBuilding", "wait 10");
            // 敌人全灭时 GBattle 走的结束路径
            var screen = Do("call GBattle.BattleEnd 0", "wait 3", "show TOPLayer");
            Assert.Contains("Tap a chest", screen);
            Assert.Contains("1 Night", screen);
            // GetAward 0 takes the first chest and Next moves on to the dawn banner of the win
            // view.
            Assert.Contains("txtWin \"Dawn!", Do("call UIAwardBox.GetAward 0", "call UIAwardBox.Next", "wait 4", "show UIWinView"));
            screen = Do("call UIWinView.BtnOKClicked", "wait 1", "show");
            Assert.Contains("txtPassDay \"Floors reached:1\"", screen);
            Assert.Contains("txtNextDay \"(Floor 2)\"", screen);
            var e = MainData.role.endless;
            // After one won night curSceneId goes from 1 to 2, passDay from 0 to 1, and one skill
            // point is granted. Both built units survive with sdId 1.
            Assert.Equal((2, 1, 1), (e.curSceneId, e.passDay, e.sklP));
            Assert.Equal(new[] { 1, 1 }, e.units.Select(u => u.sdId));
            // The advanced floor is already in the save file, so the win is written before the
            // next night starts.
            Assert.Contains("\"curSceneId\":2,", Save);
            // 点数买自然助力：下一夜立起路障
            Do("call UIUpgrade.ChangeSkl 0", "call UIUpgrade.SklLvUp", "call UIUpgrade.CloseUI", "wait 1");
            log = Do("call UIEndless.NextDay", "wait 2", "show viewEndless", "call UIBattle_ViewEndless.CloseUI", "wait 2", "show World");
            Assert.Contains("Abyss night 2", log);
            // The next night's view shows the two carried sdId-1 survivors as a cell labelled X2.
            Assert.Contains("cellSeed \"X2\"", log);
            Assert.Contains("路障", log);
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void NightViewShownAgainListsEachTypeOnce()
        {
            ToMenu();
            MainData.role.endless = new GD_Endless { curSceneId = 3, passDay = 2, JobLvUp = new Dictionary<int, int>(), units = new List<GD_Unit> { new GD_Unit { sdId = 1, hp = 50 }, new GD_Unit { sdId = 2, hp = 50 } } };
            Enter();
            // NextDay shows the night view once and ShowEndless shows it again. The dump must then
            // hold exactly one cellSeed(Clone).
            var view = Do("call UIEndless.NextDay", "wait 1", "call UIBattle.ShowEndless", "show viewEndless");
            Assert.Single(Regex.Matches(view, @"cellSeed\(Clone\)"));
        }

        [Fact]
        public void ANightPastTwentyGivesTheChestOfTheSceneItPlayed()
        {
            ToMenu();
            // Floor 21 with 20 nights passed still has to reach the chest screen without an
            // exception and advance to 22.
            MainData.role.endless = new GD_Endless { curSceneId = 21, passDay = 20, JobLvUp = new Dictionary<int, int>(), units = new List<GD_Unit>() };
            Enter();
            var screen = Do("call UIEndless.NextDay", "wait 1", "call UIBattle_ViewEndless.CloseUI", "call GBattle.BattleEnd 0", "wait 3", "show TOPLayer");
            Assert.Contains("Tap a chest", screen);
            Assert.DoesNotContain("Exception", screen);
            Assert.Equal(22, MainData.role.endless.curSceneId);
        }

        [Fact]
        public void ThePriestOfNightFiveHealsOurWounded()
        {
            ToMenu();
            MainData.role.endless = new GD_Endless { curSceneId = 5, passDay = 4, JobLvUp = new Dictionary<int, int>(), units = new List<GD_Unit>() };
            Enter();
            var log = Do("call UIEndless.NextDay", "wait 1", "call UIBattle_ViewEndless.CloseUI", "call GBattle.BuildUnit 2 0", "wait 4");
            Assert.DoesNotContain("Exception", log);
            // Single throws unless BuildUnit 2 0 put exactly one GSwordman on the field.
            var sword = GBattle.instance.units.OfType<GSwordman>().Single();
            sword.gd.hp = 50;
            Do("wait 6");
            // A swordman set down to 50 hp must be above 50 after six seconds.
            Assert.True(sword.gd.hp > 50);
        }

        [Fact]
        public void LostNightShowsNightsAndKillsThenWipesTheRun()
        {
            ToMenu();
            MainData.role.endless = new GD_Endless { curSceneId = 4, passDay = 3, killCount = 42, JobLvUp = new Dictionary<int, int>(), units = new List<GD_Unit>() };
            var screen = Enter();
            Assert.Contains("txtKill \"Zombies killed:42\"", screen);
            Assert.Contains("txtNextDay \"(Floor 4)\"", screen);
            // BattleEnd 1 is the losing path. The fail screen reports passDay 3 as floors reached,
            // plus the stored 42 kills.
            screen = Do("call UIEndless.NextDay", "wait 1", "call UIBattle_ViewEndless.CloseUI", "call GBattle.BattleEnd 1", "wait 3", "show");
            Assert.Contains("failDay \"Floors reached:3\"", screen);
            Assert.Contains("failKill \"Zombies killed:42\"", screen);
            Assert.Null(MainData.role.endless);
            Assert.Contains("\"endless\":null", Save);
            // A restart behind a confirm dialog builds a new run on floor 1 with 300 start gold
            // and no units.
            Assert.Contains("storyView", Do("call UIEndless.RestartEndless", "call UIPopDialog.BtnOK", "wait 1", "show"));
            Assert.Equal((1, 300, 0), (MainData.role.endless.curSceneId, MainData.role.endless.startGold, MainData.role.endless.units.Count));
        }

        [Fact]
        public void CooldownIsFreeOnceADayThenCostsAnOrderThenOffersTheShop()
        {
            ToMenu();
            Enter();
            string Leave() => Do("call UIEndless.BackToLoginUI", "call UIPopDialog.BtnOK", "wait 1", "show UIWordMap(Clone)");
            // Leaving starts a 30-minute cooldown. The pattern also accepts 29:50 to 29:59 in case
            // a second ticks before the dump.
            Assert.Matches("cd_enterEndlessTx \"(30:00|29:5\\d)\"", Leave());
            // While the cooldown runs, ToEndless first raises a dialog. After OK, the second
            // ToEndless enters: the free entry.
            Assert.Contains("UIEndless(Clone)", Do("call UIWordMap.ToEndless", "call UIPopDialog.BtnOK", "call UIWordMap.ToEndless", "wait 2", "show"));
            Leave();
            // One item 11 lets the next entry through and is used up.
            MainData.role.items[11] = 1;
            Assert.Contains("UIEndless(Clone)", Do("call UIWordMap.ToEndless", "call UIPopDialog.BtnOK", "call UIWordMap.ToEndless", "wait 2", "show"));
            Assert.Equal(0, MainData.role.items[11]);
            Leave();
            Assert.Contains("buy an Abyss Order", Do("call UIWordMap.ToEndless", "call UIPopDialog.BtnOK", "wait 0.1", "show UIPopDialog(Clone)"));
            Assert.Contains("UIShop(Clone)", Do("call UIPopDialog.BtnOK", "wait 1", "show"));
            Assert.True(MainData.role.cd_EnterEndless > 0);
            // 30 分钟过后地图上的倒计时自己清掉
            MainData.role.cd_EnterEndless = GameUtil.SystemTime() - 1801;
            // 1801 seconds is one second past the 30-minute window, so the map lets the player
            // straight in.
            Assert.Contains("UIEndless(Clone)", Do("wait 1", "call UIWordMap.ToEndless", "wait 2", "show"));
        }
    }
}
