/*
 * Exercises reward features end to end by driving the running game through text commands:
 * tournament head achievements, badges, the daily sign board, the lucky wheel and the offline
 * reward. Many tests reach a state by editing the saved JSON between two menu starts, as MenuWith
 * does, so the game loads the edited values instead of earning them through play. Checks read
 * either the text that Do returns for a shown object or the save file again through Saved. Each
 * check of a saved value therefore sees what was last written to disk, not an earlier copy.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class RewardTests : Play
    {
        /// <summary>
        /// Parses the file again on each access. A value read after a command reflects the latest
        /// write, and an edited copy stays detached until it is written back.
        /// </summary>
        JObject Saved => JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "SaveData.dat")));

        /// <summary>A first start makes the save; then it is changed as an older play would have left it, and the game starts again.</summary>
        string MenuWith(Action<JObject> edit)
        {
            // The edit works on whatever this first start wrote. Fields an edit indexes into, such
            // as dataGather or achievements, must already exist there, or the nested indexer
            // assignment throws.
            ToMenu();
            var save = Saved;
            edit(save);
            // The whole file is replaced with the edited tree, so any field the edit leaves alone
            // keeps the value from the first start.
            File.WriteAllText(Path.Combine(dataDir, "SaveData.dat"), save.ToString());
            // The second start loads the edited save. Its returned text is what callers such as
            // ComeBackAfter pass on.
            return ToMenu();
        }

        /// <summary>Story past level 10 opens the tournament; its head choice fires the head achievements that the wins reach.</summary>
        string ToHeads(int wins, int level, params int[] achievements)
        {
            MenuWith(s =>
            {
                // curSceneId 11 puts the story past level 10 so the tournament mode can be
                // entered.
                s["story"] = JObject.FromObject(new { curSceneId = 11, diff = 1 });
                // Only the first of the three matchHistory entries comes from wins. For example,
                // ToHeads(3, 1) differs from ToHeads(1, 1) only there.
                s["matchHistory"] = new JArray(wins, 0, 0);
                s["match_LevelId"] = level;
                // A zero cooldown and no match in progress let SelectMode 2 open a fresh entry.
                s["cd_Entermatch"] = 0;
                s["match"] = null;
                // Each listed achievement is marked as already got (value 1) under its number as a
                // string key, the same form as the key "28" read below.
                foreach (var a in achievements) s["achievements"][a.ToString()] = 1;
            });
            // TOPLayer is shown last because a fired achievement appears there.
            return Do("call UILogin.SelectMode 2", "wait 3", "set nicName Bob", "call UIMatch.SetDiff 1", "wait 1", "show TOPLayer");
        }

        [Fact]
        public void AchievementFiresOnceIsSavedAndListed()
        {
            // One win at match level 1 fires Archidon Head, and the save records it under key 28.
            Assert.Contains("txtTitle \"Archidon Head\"", ToHeads(1, 1));
            Assert.Equal(1, (int)Saved["achievements"]["28"]);
            // Six more seconds bring no new fire. A second start with the same state does not fire
            // it either, so the saved flag stops repeats across restarts.
            Assert.DoesNotContain("UIAchievementFire", Do("wait 6", "show TOPLayer"));
            Assert.DoesNotContain("UIAchievementFire", ToHeads(1, 1));
            // Leaving the tournament asks for confirmation, hence BtnOK before the menu can open
            // the achievement list.
            Do("call UIMatch.BackToLoginUI", "call UIPopDialog.BtnOK", "wait 1", "call UILogin.ShowAchievement", "wait 1");
            var list = Do("show UIAchievement(Clone)");
            Assert.Contains("title \"Archidon Head\"\n    info \"Unlock the Archidon head\"\n    succMark", list);
            // Removing the one expected entry and finding no other succMark shows that only this
            // achievement is marked in the list.
            Assert.DoesNotContain("succMark", list.Replace("title \"Archidon Head\"\n    info \"Unlock the Archidon head\"\n    succMark", ""));
        }

        [Fact]
        public void BadgeEarnedByItsConditionIsCollectedOnce()
        {
            // With one win and achievements 0 to 2 preset, badge 6 stays 0 and tab4 has no red
            // point. The three-win start below flips both.
            ToHeads(1, 1, 0, 1, 2);
            Assert.Equal(0, (int)Saved["Badges"]["6"]);
            Do("call UIMatch.BackToLoginUI", "call UIPopDialog.BtnOK", "wait 1");
            Assert.DoesNotContain("RedpointImg", Do("show tab4"));

            ToHeads(3, 1);
            Assert.Equal(1, (int)Saved["Badges"]["6"]);
            Do("call UIMatch.BackToLoginUI", "call UIPopDialog.BtnOK", "wait 1");
            Assert.Contains("RedpointImg", Do("show tab4"));
            Do("call UILogin.ShowTownUi", "call UITown.zhanliping", "wait 1");
            // Index 5 opens the detail whose title is checked next as Achiever.
            UnityEngine.Object.FindObjectsOfType<ZhanliPin_Item>()[5].ShowHuijiView();
            var detail = Do("show HuiJi_Detail");
            Assert.Contains("title \"Achiever\"", detail);
            Assert.Contains("AwardGo", detail);
            // Collecting adds 100 to rmb and removes the tab4 red point. Reopening the detail then
            // shows no AwardGo, so the award is paid once.
            Do("call HuiJi_Detail.GetAward", "call HuiJi_Detail.CloseUi");
            Assert.Equal(100, (int)Saved["rmb"]);
            Assert.DoesNotContain("RedpointImg", Do("show tab4"));

            UnityEngine.Object.FindObjectsOfType<ZhanliPin_Item>()[5].ShowHuijiView();
            Assert.DoesNotContain("AwardGo", Do("show HuiJi_Detail"));
            // After a start at match level 2, BadgesAwardDic holds 2 for badge 6.
            ToHeads(3, 2);
            Assert.Equal(2, (int)Saved["BadgesAwardDic"]["6"]);
        }

        [Fact]
        public void SignInOnceADayDoubledAfterAnAd()
        {
            ToMenu();
            // Sign followed by SignDouble leaves 200 in rmb, matching the doubled amount the popup
            // reports.
            Do("call UILogin.ShowUISignBoard", "wait 1", "call UISignBoard.Sign", "call UISignBoard.SignDouble", "wait 1");
            Assert.Contains("context \"Got Diamondsx200\"", Do("show TOPLayer"));
            Assert.Equal(200, (int)Saved["rmb"]);
            ToMenu();
            // After a restart on the same day the menu no longer offers btnDay, so the board can
            // be signed once a day.
            Assert.DoesNotContain("btnDay", Do("show UILogin(Clone)"));
        }

        [Fact]
        public void NextDaySignsTheNextRewardAndDayFifteenWraps()
        {
            // An old value in SignBoard makes today a new sign day. At step 1, SignFree gives item
            // 1 a count of 2 and advances the step to 2.
            MenuWith(s => { s["dataGather"]["SignBoard"] = 20000101; s["dataGather"]["SignBoard_Step"] = 1; });
            Assert.Contains("btnDay", Do("show UILogin(Clone)"));
            Do("call UILogin.ShowUISignBoard", "wait 1", "call UISignBoard.SignFree");
            Assert.Equal(2, (int)Saved["items"]["1"]);
            Assert.Equal(2, (int)Saved["dataGather"]["SignBoard_Step"]);

            // From step 14 the next sign wraps the step to 0 instead of reaching 15.
            MenuWith(s => { s["dataGather"]["SignBoard"] = 20000101; s["dataGather"]["SignBoard_Step"] = 14; });
            Do("call UILogin.ShowUISignBoard", "wait 1", "call UISignBoard.SignFree");
            Assert.Equal(0, (int)Saved["dataGather"]["SignBoard_Step"]);
        }

        [Fact]
        public void WheelSpinsThreeTimesADayThenRefuses()
        {
            ToMenu();
            Do("call UILogin.ShowUILuckyWheel", "wait 1");
            // The trailing newline keeps a longer name that only starts with btnWheel from
            // matching.
            Assert.Contains("btnWheel\n", Do("show UILuckyWheel(Clone)"));
            Do("call UILuckyWheel.LuckyWheelStart", "wait 5");
            Assert.Contains("title \"Congratulations\"", Do("show TOPLayer"));
            // Each round closes the previous result, spins, closes the next popup and waits out
            // the 5 s spin. Together with the first spin this makes three.
            for (int i = 0; i < 2; i++)
                Do("call UIPopDialog.BtnOK", "call UILuckyWheel.LuckyWheelStart", "call UIPopDialog.BtnOK", "wait 5");
            var wheel = Do("call UIPopDialog.BtnOK", "show UILuckyWheel(Clone)");
            Assert.Contains("txtLeft \"0 left today\"", wheel);
            Assert.Contains("txtSum \"Opened 3 times\"", wheel);
            // After three spins the button is gone from both the wheel and the menu, so three is
            // the daily limit.
            Assert.DoesNotContain("btnWheel", wheel);
            Do("call UILuckyWheel.CloseUI");
            Assert.DoesNotContain("btnLucky", Do("show UILogin(Clone)"));
        }

        [Fact]
        public void NewDayGivesAFreeSpinAndTenSpinsPayAMilestone()
        {
            // Sum 9, an old day and a used-up count of 3 model yesterday's limit. The new day
            // allows one free spin, which brings the sum to 10.
            MenuWith(s => { s["dataGather"]["LuckyWheel_Sum"] = 9; s["dataGather"]["LuckyWheel_day"] = 20000101; s["dataGather"]["LuckyWheel_Count"] = 3; });
            Do("call UILogin.ShowUILuckyWheel", "wait 1", "call UILuckyWheel.LuckyWheelStart", "wait 5", "call UIPopDialog.BtnOK");
            int rmb = (int)Saved["rmb"];
            // Child4 marks the 10-spin milestone as ready. After GetSumReward 10 it becomes
            // Child2, and rmb rises by 100 from the value read after the spin.
            Assert.Contains("Child4", Do("show cellRoot/Child0"));
            Do("call UILuckyWheel.GetSumReward 10");
            Assert.Contains("context \"Got 100 diamonds\"", Do("show TOPLayer"));
            Assert.Equal(rmb + 100, (int)Saved["rmb"]);
            var cell = Do("show cellRoot/Child0");
            Assert.Contains("Child2", cell);
            Assert.DoesNotContain("Child4", cell);
        }

        /// <summary>
        /// Moves prevTimeTick back by the given hours in Unix seconds (3 hours is 10800) and
        /// restarts, so the offline reward is computed on load.
        /// </summary>
        string ComeBackAfter(int hours) => MenuWith(s => s["prevTimeTick"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - hours * 3600);

        [Fact]
        public void OfflineRewardDoubledAfterAnAd()
        {
            ComeBackAfter(3);
            // Three hours away offers 60. The ad pays twice that, 120, and the reward is gone
            // afterwards.
            Assert.Contains("rmbNum \"x60\"", Do("show UIOfflineReward(Clone)"));
            Do("call UIOfflineReward.ShowAD");
            Assert.Equal(120, (int)Saved["rmb"]);
            Assert.DoesNotContain("rmbNum", Do("show UIOfflineReward(Clone)"));
        }

        [Fact]
        public void OfflineRewardStopsAtTheDaysCap()
        {
            // After 60 is collected, a second three-hour absence offers nothing and rmb stays 60,
            // so the day's offline diamonds stop there.
            ComeBackAfter(3);
            Do("call UIOfflineReward.GetReward");
            Assert.Equal(60, (int)Saved["rmb"]);
            ComeBackAfter(3);
            Assert.DoesNotContain("rmbNum", Do("show UIOfflineReward(Clone)"));
            Assert.Equal(60, (int)Saved["rmb"]);
        }
    }
}
