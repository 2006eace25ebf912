/*
 * Plays the tournament through the command runner and checks UI text and the live role. Players
 * come from a local Player that starts past story level 10. Tests cover points, rank and chests
 * after a win, penalties after a loss, paid continues, the entry cooldown and its reset items,
 * head locks and bonuses, the bracket map and the weekly reward. Enter and Fight must run in that
 * order. Enter leaves the game on the upgrade screen after matchmaking. Fight readies from there
 * and ends the battle through GBattle.BattleEnd with the given winner, 0 being the player's side
 * in the win tests.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using WB01.GD;
using Xunit;

namespace Game.Tests
{
    public class TournamentTests : Play
    {
        /// <summary>A player past story level 10 coming back to the menu.</summary>
        static new GD_Role Player(Action<GD_Role> setup) => Play.Player(r =>
        {
            // curSceneId 11 is set before setup, so a test can still change the story. The new
            // modifier hides Play.Player, so each test here gets this variant.
            r.story = new GD_Story { curSceneId = 11 };
            setup(r);
        });

        /// <summary>From the menu: enter, name, difficulty, head (1-6), then matchmaking into the upgrade screen.</summary>
        static string Enter(int diff = 1, int head = 1) => Do("call UILogin.SelectMode 2", "wait 1", "set nicName Hero", "call UIMatch.SetDiff " + diff,
            "click root/unlockhead(Clone)#" + head, "call UIMatch_SelectRoleView.ChooseRole", "wait 11.5");

        /// <summary>Ready on the upgrade screen, into the battle, which ends as a base falls.</summary>
        static string Fight(int winner) => Do("call UIUpgrade.BtnReady", "wait 5.5", "call GBattle.BattleEnd " + winner, "wait 2.5");

        [Fact]
        public void WonBattleRaisesPointsAndRankAndRankChestPays()
        {
            // A hard win adds 30 to 1090, giving 1120, which is shown with the gain and saved. It
            // also raises the rank to Silver and match_LevelId to 2.
            var r = Player(p => p.match_winpoint = 1090);
            Enter(2);
            Fight(0);
            // The win view pays 25 diamonds at difficulty 2.
            Assert.Contains("txtRMB \"25\"", Do("call UIAwardBox.GetAward 0", "call UIAwardBox.Next", "wait 5", "show UIWinView"));
            var end = Do("call UIWinView.BtnOKClicked", "wait 0.5", "show endView");
            Assert.Contains("shengdian \"Points:1120<color=green>(+30)</color>\"", end);
            Assert.Contains("Hard Crown", Do("show UIAchievementFire(Clone)"));
            Assert.Contains("duanwei \"Silver\"", Do("show endView/duanwei"));
            // Besides match level 2, the tuple expects GetMatchWinCount(1) and matchWin[0] each at
            // 1.
            Assert.Equal((2, 1, 1), (r.match_LevelId, r.GetMatchWinCount(1), r.matchWin[0]));
            var before = (r.rmb, r.crystals, r.StoneMaterials);
            Do("call UIMatchLevelBox.OpenBox");
            // The rank chest pays exactly one of 10 diamonds, 50 crystals or 100 stone materials,
            // leaving the other two as captured before.
            Assert.Contains((r.rmb, r.crystals, r.StoneMaterials), new[] { (before.rmb + 10, before.crystals, before.StoneMaterials),
                (before.rmb, before.crystals + 50, before.StoneMaterials), (before.rmb, before.crystals, before.StoneMaterials + 100) });
            Assert.Contains("\"match_winpoint\":1120", Save);
        }

        [Fact]
        public void InlineWinViewDoublesByAd()
        {
            var r = Player(p => { });
            Enter();
            // With winViewState set to 1 the win is shown through UIMatch_WinView's winView.
            r.winViewState = 1;
            Fight(0);
            var award = Array.ConvertAll(UIAwardBox.Instance.allawardList[0].Split(','), int.Parse);
            Assert.Contains("txtRMB \"40\"", Do("wait 5", "call UIMatch_WinView.WinDouble", "show winView"));
            Do("call UIMatch_WinView.BtnOKClicked");
            // The chest's first entry is parsed to id and count. Doubling pays 40 diamonds, plus
            // twice the count in rmb for id 10001, or twice the count in crystals for id 10002.
            // For example, "10002,50" gives 40 diamonds and 100 crystals.
            Assert.Equal(40 + (award[0] == 10001 ? 2 * award[1] : 0), r.rmb);
            Assert.Equal(award[0] == 10002 ? 2 * award[1] : 0, r.crystals);
            // With no points preset, this win ends at 1030.
            Assert.Contains("Points:1030", Do("show endView"));
        }

        [Fact]
        public void LostBattleTakesRankPenaltyAndContinueNeeds150()
        {
            // Continue with only 100 diamonds is refused and keeps the fail view. DeleteData then
            // takes 15 points (1105 to 1090), drops match level 2 to 1 and records the loss in
            // matchWin[1].
            var r = Player(p => { p.match_winpoint = 1105; p.match_LevelId = 2; p.rmb = 100; });
            Enter();
            Fight(1);
            Assert.Contains("failView", Do("call UIMatch_FailView.ContinueGame", "show UIMatch(Clone)"));
            Assert.Equal(100, r.rmb);
            var end = Do("call UIMatch_FailView.DeleteData", "show endView");
            Assert.Contains("shengdian \"Points:1090<color=red>(-15)</color>\"", end);
            Assert.Contains("shenglv \"Win rate:0%\"", end);
            Assert.Equal((1, 0, 1), (r.match_LevelId, r.matchWin[0], r.matchWin[1]));
            // After DeleteDataOK, the end view's root lists ten rank entries.
            Assert.Equal(10, Regex.Matches(Do("call UIMatch.DeleteDataOK", "show endView/root"), @"ranklistPrefb\(Clone\)").Count);
        }

        [Fact]
        public void PaidContinueFightsAgainAndPointsStopAt1000()
        {
            // With 200 diamonds, Continue takes 150, leaving 50, and ShowVSView matches again.
            // Losing at 1005 then shows 1000 and -0, so points stop at 1000.
            var r = Player(p => { p.match_winpoint = 1005; p.rmb = 200; });
            Enter();
            Fight(1);
            Assert.DoesNotContain("failView", Do("call UIMatch_FailView.ContinueGame", "show UIMatch(Clone)"));
            Assert.Equal(50, r.rmb);
            Do("call UIMatch.ShowVSView", "wait 11.5");
            Fight(1);
            Assert.Contains("Points:1000<color=red>(-0)</color>", Do("call UIMatch_FailView.DeleteData", "show endView"));
        }

        [Fact]
        public void CooldownHoldsEntryAndResetTakesFreePassThenDuelLetterThenShop()
        {
            // One item 10 is held, for the second reset.
            var r = Player(p => p.items[10] = 1);
            string EnterAndLeave() => Do("call UILogin.SelectMode 2", "wait 1", "call UIMatch.BackToLoginUI", "call UIPopDialog.BtnOK", "wait 1");
            EnterAndLeave();
            // After one entry and exit the cooldown holds the next entry. OK there uses the free
            // pass: the cooldown is 0, item 10 is kept and FreeMatch is 1.
            Assert.DoesNotContain("UIMatch(Clone)", Do("call UILogin.SelectMode 2", "wait 1", "call UIPopDialog.BtnOK", "show"));
            Assert.Equal((0.0, 1, 1), (r.cd_Entermatch, r.items[10], r.dataGather["FreeMatch"]));
            EnterAndLeave();
            // The second reset spends item 10. The third, with neither left, points to the shop
            // and leaves the cooldown set.
            Do("call UILogin.SelectMode 2", "call UIPopDialog.BtnOK");
            Assert.Equal((0.0, 0), (r.cd_Entermatch, r.items[10]));
            EnterAndLeave();
            Assert.Contains("Go to the shop", Do("call UILogin.SelectMode 2", "call UIPopDialog.BtnOK", "show UIPopDialog(Clone)"));
            Assert.Contains("UIShop(Clone)", Do("call UIPopDialog.BtnOK", "wait 1", "show"));
            Assert.NotEqual(0, r.cd_Entermatch);
        }

        [Fact]
        public void CooldownEndsAfterAnHour()
        {
            // A cooldown started 3601 seconds ago, one second past an hour, is already cleared
            // once the player loads, and the match UI opens at its name field.
            var r = Player(p => p.cd_Entermatch = GameUtil.SystemTime() - 3601);
            Assert.Equal(0, r.cd_Entermatch);
            Assert.Contains("nicName", Do("call UILogin.SelectMode 2", "wait 1", "show UIMatch(Clone)"));
        }

        [Fact]
        public void HeadsLockByWinsAndRank()
        {
            // At 1100 points and match level 2, head 3 needs a tournament win and offers no btnOK.
            // Head 5 can be chosen, and head 6 needs Gold rank.
            Player(p => { p.match_winpoint = 1100; p.match_LevelId = 2; });
            Do("call UILogin.SelectMode 2", "wait 1", "set nicName Hero", "call UIMatch.SetDiff 1");
            var locked = Do("click root/unlockhead(Clone)#3", "show selectRoleView");
            Assert.Contains("Unlocks after winning the tournament 0/1 times", locked);
            Assert.DoesNotContain("btnOK", locked);
            Assert.Contains("btnOK", Do("click root/unlockhead(Clone)#5", "show selectRoleView"));
            Assert.Contains("Unlocks at rank Gold", Do("click root/unlockhead(Clone)#6", "show selectRoleView"));
        }

        [Fact]
        public void HeadBonusesReachTheBattle()
        {
            Player(p => { });
            // Seeded so that matchmaking draws an opponent with the Giant head (population +5).
            UnityEngine.Random.InitState(1);
            Enter();
            var ui = Do("call UIUpgrade.BtnReady", "wait 5.5", "show UIBattle(Clone)");
            // The player's side starts with 400 money and a cap of 40. The enemy's cap adds its
            // head's peopleIncrease, with skin numbered from 1.
            Assert.Contains("lMoney \"400\"", ui);
            Assert.Contains("lPeople \"0/40\"", ui);
            var head = MainData.allSeeds.matchheads[MainData.role.match.GetEnemy().skin - 1];
            Assert.Equal(40 + head.peopleIncrease, GBattle.instance.gd.teamDict[1].maxPeople);
        }

        [Fact]
        public void BracketMapSeatsThePlayerAmongSixteen()
        {
            Player(p => { });
            var map = Do("call UILogin.SelectMode 2", "wait 1", "call UIMatchMap.UpdateView", "show uimap");
            // The sixteen-seat map places Monarch at R8. After the map view updates, the L1 seat
            // is filled and no error text is shown.
            Assert.Contains("16In8R8\n    nicname \"Monarch\"", map);
            map = Do("call UIMatch_MapView.UpdateView", "show uimap");
            Assert.DoesNotContain("error", map);
            Assert.Contains("16In8L1\n    nicname \"你\"", map);
            Assert.Contains("16In8R8\n    nicname \"Monarch\"", map);
        }

        [Fact]
        public void WeekRewardPaysTheRankAndMenuCountsDownTheSeason()
        {
            // With 1300 points and today as MatchWeekRewardDay, ShowUI pays 150 diamonds, 300
            // crystals and 300 stone materials, then clears MatchWeekStart.
            var r = Player(p => { p.match = new GD_Match(); p.MatchWeekStart = true; p.match_winpoint = 1300; p.dataGather["MatchWeekRewardDay"] = GameUtil.SystemDay(); });
            Assert.Contains("Season ends in", Do("show matchWeekTime"));
            Do("call UIWeekReward.ShowUI");
            Assert.Equal((150, 300, 300, false), (r.rmb, r.crystals, r.StoneMaterials, r.MatchWeekStart));
        }
    }
}
