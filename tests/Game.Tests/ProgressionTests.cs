/*
 * Checks how spending turns into progress: skill levels bought with diamonds, ad-granted points,
 * barracks unlocks and promotions, timed town upgrades and the daily currency exchanges. Most
 * tests build a returning player with Player, so the setup values go through a save and a reload.
 * Then they drive the screens with console commands and compare the balances left in the role.
 * Several tests then carry the result into the sword trial battle through TrialBattle, to see it
 * take effect there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WB01.GD;
using Xunit;

namespace Game.Tests
{
    public class ProgressionTests : Play
    {
        /// <summary>The sword trial (after story level 10): its upgrade screen, then into its battle.</summary>
        static string TrialBattle(params string[] upgrades) =>
            Do(new[] { "call UILogin.SelectMode 3", "wait 1", "call ShiZhongJian.StartBattle", "wait 1" }.Concat(upgrades)
                .Concat(new[] { "call UIUpgrade.BtnReady", "wait 1" }).ToArray());

        [Fact]
        public void StorySkillCostsDoublingDiamondsAndResetRefundsPoints()
        {
            // 100 diamonds at story level 3. The first two levels of skill 2 cost 30 and then 60,
            // leaving 10, and the third would cost 120.
            var r = Player(p => { p.rmb = 100; p.story = p.storySaves[0] = Story(3); });
            Do("call UILogin.SelectMode 1", "wait 2", "call UIWordMap.Chapter 0", "wait 1", "call UIStory.ShowUpgrade", "wait 1", "call UIUpgrade.ChangeSkl 2");
            // Two levels of the weapon skill switch the preview to weapon art 03.
            Assert.Contains("Swordwrath_武器_03", Do("call UIUpgrade.SklLvUp", "call UIUpgrade.SklLvUp"));
            Assert.Contains("zhuangshiTx \"10\"", Do("show UIUpgrade(Clone)/zhuangshiTx"));
            Assert.Contains("xiaohaoTx \"120\"", Do("show UIUpgrade(Clone)/xiaohaoTx"));
            Assert.Contains("Not enough diamonds", Do("call UIUpgrade.SklLvUp", "show UIPopDialog(Clone)"));
            // Cancelling the refusal and asking to reset shows a dialog that quotes 60 diamonds.
            Assert.Contains("60钻石", Do("call UIPopDialog.BtnCANCEL", "call UIUpgrade.ResetSkl", "wait 0.1", "show UIPopDialog(Clone)"));
            Assert.Contains("Watch an ad", Do("call UIPopDialog.BtnOK", "wait 0.1", "show UIPopDialog(Clone)"));
            // Confirming twice goes through the ad path, and both points come back as lMoney 2
            // with no diamonds spent, so rmb stays at 10.
            Assert.Contains("lMoney \"2\"", Do("call UIPopDialog.BtnOK", "wait 0.1", "show UIUpgrade(Clone)/lMoney"));
            Assert.Equal(0, r.story.GetSkillLv(技能.剑士_剑));
            Assert.Equal(10, r.rmb);
            Assert.Contains("\"sklP\":2,", Save);
        }

        [Fact]
        public void UpgradePreviewWearsEachLeveledPart()
        {
            // Weapon level 2 is expected to wear art _03 and helmet level 1 art _02, one number
            // above the level.
            Player(p => { p.story = p.storySaves[0] = Story(3); p.story.JobLvUp[(int)技能.剑士_剑] = 2; p.story.JobLvUp[(int)技能.剑士_头盔] = 1; });
            Do("call UILogin.SelectMode 1", "wait 2", "call UIWordMap.Chapter 0", "wait 1", "call UIStory.ShowUpgrade", "wait 1");
            // The check reads the DragonBones armature of avatar index 2 and looks up which
            // display each slot currently shows.
            var armature = UnityEngine.Object.FindObjectsOfType<UIUpgrade_Avatar>().First(a => a.index == 2).model1.GetComponent<DragonBones.UnityArmatureComponent>().armature;
            string Worn(string part) { var s = armature.GetSlot(part); return s._displayDatas[s.displayIndex].name; }
            Assert.Equal(("Swordwrath_武器_03", "Swordwrath_头盔_02"), (Worn("武器"), Worn("头盔")));
        }

        [Fact]
        public void EndlessSpendsPointsGetsOnePerAdAndResetCostsDiamonds()
        {
            var r = Player(p => { p.rmb = 100; p.endless = new GD_Endless { sklP = 1, JobLvUp = new Dictionary<int, int>(), curSceneId = 2, units = new List<GD_Unit>() }; });
            // The one stored point is spent on skill 1, so the next SklLvUp is refused.
            Do("call UILogin.SelectMode 1", "wait 2", "call UIWordMap.ToEndless", "wait 1", "call UIEndless.NextDayWithUpgrade", "wait 1", "call UIUpgrade.ChangeSkl 1", "call UIUpgrade.SklLvUp");
            Assert.Contains("Not enough skill points", Do("call UIUpgrade.SklLvUp", "show UIPopDialog(Clone)"));
            // Each ad grant adds one point, which shows as lMoney 1.
            Assert.Contains("lMoney \"1\"", Do("call UIPopDialog.BtnOK", "call UIUpgrade.GetSkl", "call UIPopDialog.BtnOK", "wait 0.1", "show UIUpgrade(Clone)/lMoney"));
            Do("call UIUpgrade.ResetSkl", "call UIPopDialog.BtnOK", "wait 0.1");
            // The reset costs 30 diamonds (100 to 70). It refunds the spent point, so with the ad
            // point sklP is 2 and the skill is back to level 0.
            Assert.Equal((70, 2, 0), (r.rmb, r.endless.sklP, r.endless.GetSkillLv(技能.矿工_包)));
            // Pressing ready with two points unspent brings up an alert instead of starting.
            Assert.Contains("alert", Do("call UIUpgrade.BtnReady", "wait 0.5", "show UIUpgrade(Clone)"));
        }

        [Fact]
        public void TournamentUpgradeCountsDownIntoBattle()
        {
            Player(p => p.story = Story(11));
            Do("call UILogin.SelectMode 2", "wait 2", "call UIMatch.StartBattle", "wait 1.5", "call UIUpgrade.ChangeSkl 3", "call UIUpgrade.SklLvUp");
            // Once a level is bought, the tournament upgrade screen counts down from 29 seconds.
            Assert.Contains("(29)", Do("show UIUpgrade(Clone)/startTx"));
            Assert.Equal(1, MainData.role.match.GetSkillLv(技能.剑士_头盔));
            int points = MainData.role.match.sklP;
            Do("click btnSeed(Clone)#2");
            // Clicking the second skill cell levels the sword once and takes one point from sklP.
            Assert.Equal((1, points - 1), (MainData.role.match.GetSkillLv(技能.剑士_剑), MainData.role.match.sklP));
            // Waiting out the 29 seconds enters the battle with no further input.
            var screen = Do("wait 29", "show");
            Assert.Contains("UIBattle(Clone)", screen);
            Assert.DoesNotContain("UIUpgrade", screen);
        }

        [Fact]
        public void SkillLevelReachesTheBattle()
        {
            var r = Player(p => { p.rmb = 100; p.story = Story(11); });
            // Skill 14 at level 1 raises the trial's base HP to 7500 and costs 30 of the 100
            // diamonds.
            Assert.Contains("基地生命值7500", TrialBattle("call UIUpgrade.ChangeSkl 14", "call UIUpgrade.SklLvUp"));
            Assert.Equal(70, r.rmb);
        }

        [Fact]
        public void TownLevelsReachTheBattle()
        {
            // Every town building is set to level 2 before the reload.
            Player(p => { p.story = Story(11); foreach (var k in p.ConstructionLvDic.Keys.ToList()) p.ConstructionLvDic[k] = 2; });
            Assert.Contains("基地生命值5500", TrialBattle());
            Assert.Contains("lMoney \"350\"", Do("show UIBattle(Clone)/lMoney"));
            Assert.Contains("lPeople \"0/45\"", Do("show UIBattle(Clone)/lPeople"));
            // A unit built from the first button has to show 84 HP under these town levels.
            Assert.Contains("生命值84", Do("call UIBattle_BtnAddHuman.UnitBuilding", "wait 5"));
        }

        [Fact]
        public void BarracksUnlockPutsUnitInSlotAndOnBattleHud()
        {
            var r = Player(p => { p.crystals = 700; p.items[12] = 25; p.story = Story(11); });
            // The barracks opens slot 2 and selects the second unit cell to unlock.
            Do("call UILogin.ShowBarracks", "wait 1", "call BarracksUI.ShowArmsSelectUI 2", "wait 0.5", "click m_cell(Clone)#2");
            Assert.Contains("cryTx \"x600\"", Do("show ArmsSelectUI/cryTx"));
            Do("call ArmsSelectUI.Unlock", "call ArmsSelectUI.ChangeUnit", "wait 0.2");
            Assert.Contains("model2", Do("show BarracksUI(Clone)/unit1"));
            // The unlock takes 600 of 700 crystals and 20 of 25 fragments (item 12), and unit 102
            // goes into slot 2.
            Assert.Equal((100, 5, 102), (r.crystals, r.items[12], r.currBattaleUnit[2]));
            Do("call BarracksUI.CloseUI", "wait 1");
            TrialBattle();
            // In battle the new unit's build button costs 120.
            Assert.Contains("cost \"120\"", Do("show UIBattle(Clone)/BtnCreateUnit_1"));
        }

        [Fact]
        public void UnlockShortOfFragmentsKeepsTheCrystals()
        {
            var r = Player(p => p.crystals = 750);
            Do("call UILogin.ShowBarracks", "wait 1", "call BarracksUI.ShowArmsSelectUI 2", "wait 0.5", "click m_cell(Clone)#2");
            // With enough crystals but no fragments, the unlock is refused before any crystals are
            // taken, and 102 stays locked.
            Assert.Contains("Not enough materials", Do("call ArmsSelectUI.Unlock", "show UIPopDialog(Clone)"));
            Assert.Equal(750, r.crystals);
            Assert.DoesNotContain(102, r.unlockUnits);
        }

        [Fact]
        public void PromotionCostsGrowWithStarsAndIsRefusedWhenShort()
        {
            var r = Player(p => { p.crystals = 200; p.items[12] = 25; });
            Do("call UILogin.ShowBarracks", "wait 1", "call BarracksUI.ShowArmsSelectUI 2", "wait 0.5", "call ArmsSelectUI.StarLevelUp", "wait 0.1");
            Assert.Contains("cryTx \"x300\"", Do("show ArmsSelectUI/cryTx"));
            // The first promotion takes 150 crystals and 3 fragments (200 to 50, 25 to 22). The
            // next one is priced at 300, which the remaining 50 cannot pay.
            Assert.Equal((50, 22), (r.crystals, r.items[12]));
            Assert.Contains("Not enough materials", Do("call ArmsSelectUI.StarLevelUp", "show UIPopDialog(Clone)"));
            // After the refusal the unit stays at star 2, and star 2 is what the save file holds.
            Assert.Equal((50, 2), (r.crystals, r.ownUnitList.First(u => u.id == 2).star));
            Assert.Contains("\"star\":2,", Save);
        }

        [Fact]
        public void TownUpgradeTakesStoneAndFinishesOnItsTimer()
        {
            var r = Player(p => p.StoneMaterials = 150);
            Do("call UILogin.ShowTownUi", "wait 1", "click cell_Town(Clone)/btnLevel#2", "call UITownLevelUI.HandleAction", "wait 1.1");
            // Upgrading building 2 takes 100 of the 150 stone and starts a timer of under two
            // minutes.
            Assert.Matches("timeTx \"0[01]:[0-9]{2}\"", Do("show cell_Town(Clone)#2"));
            Assert.Equal(50, r.StoneMaterials);
            // With no diamonds the speed-up is refused, and the building stays at level 1.
            Assert.Contains("Not enough diamonds", Do("click AddspeedBt", "call UIaddSpeedCns.Bt0action", "show UIPopDialog(Clone)"));
            Assert.Equal(1, r.ConstructionLvDic[2]);
            // Moving the timer start back 60 seconds makes the upgrade complete on the next tick.
            r.cd_ConstructLvTime -= 60;
            Assert.Contains("Level 2", Do("wait 1.1", "show cell_Town(Clone)#2"));
            Assert.Contains("\"ConstructionLvDic\":{\"1\":1,\"2\":2,", Save);
            r.rmb = 10;
            // Once the upgrade has finished, a speed-up spends nothing: rmb stays 10 and the level
            // stays 2.
            Do("call UIPopDialog.BtnCANCEL", "call UIaddSpeedCns.Bt0action");
            Assert.Equal((10, 2), (r.rmb, r.ConstructionLvDic[2]));
        }

        [Fact]
        public void TownSpeedUpByDiamondsThenLevelRuleAndStoneRefusal()
        {
            var r = Player(p => { p.StoneMaterials = 100; p.rmb = 4; });
            Do("call UILogin.ShowTownUi", "wait 1", "call UITownCell.ToLevelUp", "call UITownLevelUI.HandleAction", "wait 1.1");
            Assert.Contains("rmbTx \"x4\"", Do("call UITownCell.ShowAddSpeedUI", "show UIaddSpeedCns"));
            // Exactly 4 diamonds pay for the speed-up. The building jumps to level 2, rmb goes to
            // 0 and the timer is cleared.
            Assert.Contains("Level 2", Do("call UIaddSpeedCns.Bt0action", "wait 0.1", "show cell_Town(Clone)#1"));
            Assert.Equal((0, 0, 2), (r.rmb, r.cd_ConstructLvTime, r.ConstructionLvDic[1]));
            var panel = Do("call UITownCell.ToLevelUp", "show UITownLevelUI");
            Assert.Contains("Needs barracks level 1/2", panel);
            Assert.DoesNotContain("levelBt", panel);
            // The next level first needs barracks level 2 and hides the level button. With the
            // stone spent, HandleAction is refused for materials.
            Assert.Contains("Not enough materials", Do("call UITownLevelUI.HandleAction", "show UIPopDialog(Clone)"));
        }

        [Fact]
        public void CrystalExchangeRoundsToRateAndStopsAtDailyCap()
        {
            var r = Player(p => p.rmb = 2000);
            Do("call UILogin.ShowCrystalExchange", "wait 0.5", "set slider 101", "call CrystalExchangeUI.ChangeValue");
            // The slider value of 101 rounds down to 100 crystals at 2 crystals per diamond.
            Assert.Contains("Spend 50 diamonds for 100 crystals", Do("call CrystalExchangeUI.BuyCryMt", "show CrystalExchangeUI(Clone)"));
            for (int i = 0; i < 3; i++) Do("set slider 1000", "call CrystalExchangeUI.ChangeValue", "call CrystalExchangeUI.BuyCryMt");
            var screen = Do("show CrystalExchangeUI(Clone)");
            Assert.Contains("Daily exchange 0/3000", screen);
            Assert.DoesNotContain("buyBt", screen);
            // Three further 1000 buys stop at the 3000 daily cap. In total 3000 crystals cost 1500
            // diamonds, leaving 500, and the buy button disappears.
            Assert.Equal((3000, 500), (r.crystals, r.rmb));
        }

        [Fact]
        public void StoneExchangeCapGrowsWithShopLevel()
        {
            var r = Player(p => { p.rmb = 10; p.ConstructionLvDic[4] = 2; });
            var screen = Do("call UILogin.ShowStoneExchange", "wait 0.5", "set slider 12", "call CrystalExchangeUI.ChangeValue", "show CrystalExchangeUI(Clone)");
            // At shop level 2 the daily stone cap is 3300.
            Assert.Contains("Daily exchange 3300/3300", screen);
            // The slider value of 12 rounds to 10 stone, which costs 2 diamonds at 5 stone per
            // diamond.
            Assert.Contains("Spend 2 diamonds for 10 stone", screen);
            Do("call CrystalExchangeUI.BuyCryMt");
            Assert.Equal((10, 8), (r.StoneMaterials, r.rmb));
        }
    }
}
