/*
 * Checks the start screen, every main-menu tab, debug currencies, the language switch, rank
 * thresholds and loading of an older PlayerPrefs save. Each check starts from a freshly built menu
 * in its own data folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : Play
    {
        [Fact]
        public void StartScreenLeadsToMenuWithNewRole()
        {
            Start();
            Assert.Contains("UIStart", Do("show"));
            ToMenu();
            var screen = Do("show");
            Assert.Contains("UILogin", screen);
            // A new role shows 0 in lrmb and gets the offline reward popup, and its save file is
            // written on first reaching the menu.
            Assert.Contains("lrmb \"0\"", screen);
            Assert.Contains("UIOfflineReward", screen);
            Assert.True(File.Exists(Path.Combine(dataDir, "SaveData.dat")));
        }

        [Fact]
        public void EachTabOpensItsScreen()
        {
            string[] screens = { "UIAchievement", "UIGuoKu", "UIMatch", "BarracksUI", "UITown", "UIShop", "ShiZhongJian" };
            for (int i = 0; i < screens.Length; i++)
            {
                // MainSelect i must open screens[i]. The menu is rebuilt on each round so one
                // tab's screen cannot satisfy the next check.
                ToMenu();
                var log = Do("call UILogin.MainSelect " + i, "wait 1", "show");
                Assert.DoesNotContain("error", log);
                Assert.Contains(screens[i] + "(Clone)", log);
            }
        }

        [Fact]
        public void DebugCurrenciesShowAndSurviveRestartUntilReset()
        {
            ToMenu();
            Do("call UILogin.ShowDebug", "call UILogin_ViewDebug.Get10WRMB");
            Assert.Contains("lrmb \"100000\"", Do("show topRight"));
            ToMenu();
            // After a restart the 100000 also shows in shicaiTx and is held in crystals.
            Assert.Contains("shicaiTx \"100000\"", Do("show topRight"));
            Assert.Equal(100000, MainData.role.crystals);
            Do("call UILogin.ShowDebug", "call UILogin_ViewDebug.ClearSaveData");
            // ClearSaveData resets rmb to 0 both on screen and in the written JSON.
            Assert.Contains("lrmb \"0\"", Do("show topRight"));
            Assert.Contains("\"rmb\":0,", Save);
        }

        [Fact]
        public void LanguageSwitchTurnsMenuAndIsKept()
        {
            ToMenu();
            Do("call UILogin.ToSettingView", "click btnCn", "wait 1");
            Assert.Contains("通关故事模式第10关解锁", Do("show"));
            ToMenu();
            Assert.Contains("通关故事模式第10关解锁", Do("show"));
            Do("call UILogin.ToSettingView", "click btnEn", "wait 1");
            Assert.Contains("Unlocks after clearing story level 10", Do("show"));
            Assert.Equal("en", PlayerPrefs.GetString("GameLng"));
        }

        [Fact]
        public void DuanweiThresholds()
        {
            ToMenu();
            Assert.Null(MainData.GetDuanwei(-1));
            // Points paired with the expected rank id at each edge: 1099 is still rank 1, 1100
            // starts rank 2, and 2000 and above stay rank 6. Negative points give no rank at all.
            foreach (var (pt, id) in new[] { (0, 1), (1099, 1), (1100, 2), (1250, 3), (1699, 4), (1999, 5), (2000, 6), (99999, 6) })
                Assert.Equal(id, MainData.GetDuanwei(pt).id);
        }

        [Fact]
        public void OldPlayerPrefsSaveIsLoadedWhenNoSaveFile()
        {
            // In the fresh data folder only the PlayerPrefs key exists. Reaching the menu loads it
            // and writes it out to SaveData.dat.
            PlayerPrefs.SetString("SaveData", "{\"rmb\":777,\"crystals\":5,\"dataGather\":{}}");
            ToMenu();
            Assert.Contains("lrmb \"777\"", Do("show topRight"));
            Assert.Contains("\"rmb\":777,", Save);
        }
    }
}
