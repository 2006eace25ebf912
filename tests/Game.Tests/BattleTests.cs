/*
 * Drives whole battles by passing command strings (call, wait, click, show, tap, set) to Do, then
 * checks the static game state in GBattle and MainData and the text Do returns for show commands.
 * Every test first runs ToBattle or ToLevelThree, which shape the saved role and step through the
 * screens before the fight in a fixed order with waits between, so later commands find the battle
 * HUD in place. WaitEnd and the polling loops advance game time in steps until a condition holds
 * or a cap is reached. Tests also reach into GBattle.instance between commands to place units, set
 * gold or population, or hurt a statue.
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
    public class BattleTests : Play
    {
        /// <summary>A new story's first battle (the save as given), past its intro, its start card and its guide.</summary>
        static void ToBattle(Action<GD_Role> setup = null)
        {
            // A setup goes to Player, which takes an Action on the GD_Role; with none, ToMenu is
            // called instead and the role stays as given.
            if (setup != null) Player(setup);
            else ToMenu();
            // The order follows the screens: mode 1, chapter 0, entering the story's battle, three
            // Next presses through the intro, then the start card and the guide; each wait gives
            // game time for the next screen before its call.
            Do("call UILogin.SelectMode 1", "wait 2", "call UIWordMap.Chapter 0", "wait 1", "call UIStory.EnterBattle", "wait 1",
                "call UIStory_StoryView.Next", "wait 1.2", "call UIStory_StoryView.Next", "wait 1.2", "call UIStory_StoryView.Next", "wait 1.5",
                "call UIBattle.HideStartDesc", "call UIBattle_ViewGuide.BtnPassGuide");
        }

        /// <summary>Game time until the battle ends (at most max seconds), then the closing camera and the mode's screen.</summary>
        static void WaitEnd(float max)
        {
            // Game time goes in 2-second steps, so the end is seen up to 2 s late; with max 240
            // that is at most 120 waits, after which the loop stops even if the battle goes on.
            for (float t = 0; t < max && !GBattle.IsBattleEnd(); t += 2) Do("wait 2");
            // These 4 seconds run whether the loop stopped on the end or on max.
            Do("wait 4");
        }

        /// <summary>
        /// Gives the first team-0 unit of type T in the units list; First throws
        /// InvalidOperationException when none is there yet, so callers build one and wait before
        /// calling it.
        /// </summary>
        static T Ours<T>() where T : GUnit => (T)GBattle.instance.units.First(u => u.gd.team == 0 && u is T);

        /// <summary>
        /// Prefixes the battle HUD's path, so Hud("lMoney") runs "show UIBattle(Clone)/lMoney" and
        /// returns the text that the asserts search for name "value" pairs.
        /// </summary>
        static string Hud(string part) => Do("show UIBattle(Clone)/" + part);

        [Fact]
        public void LeftAloneTheEnemyBuildsAttacksAndOurStatueFalls()
        {
            ToBattle();
            // 3.5 s of game time lets the dialog's popup text appear before it is shown.
            Assert.Contains("popText \"Destroy the enemy statue to win!\"", Do("wait 3.5", "show viewDialog"));
            WaitEnd(240);
            // Index 1 of aiMode is the enemy team; with no orders from our side it must have
            // switched to 进攻.
            Assert.Equal(GBattle.AIMode.进攻, GBattle.aiMode[1]);
            Assert.Contains("failView", Do("show UIStory(Clone)"));
            // A loss leaves the story at scene 1.
            Assert.Equal(1, MainData.role.story.curSceneId);
        }

        [Fact]
        public void AGiantBoughtWithDiamondsTakesTheEnemyStatue()
        {
            // 100 diamonds go into rmb before the battle; the buy below leaves 20, so the giant
            // costs 80.
            ToBattle(p => p.rmb = 100);
            Assert.Contains("nameTx \"Giant Bones\"", Do("click Item_9", "show ProductBuyUI(Clone)"));
            Assert.Contains("num \"1\"", Do("call ProductBuyUI.buy", "show Item_9"));
            Assert.Equal(20, MainData.role.rmb);
            Do("click Item_9");
            Assert.Contains("lPeople \"4/40\"", Hud("lPeople"));
            Assert.Contains("num \"0\"", Do("show Item_9"));
            // Item_9 has placed the giant (the count drops from 1 to 0), and BtnAttack sends our
            // side forward.
            Do("click BtnAttack");
            WaitEnd(120);
            // A win moves the story on to scene 2, and the saved text carries the same value.
            Assert.Equal(2, MainData.role.story.curSceneId);
            Assert.Contains("\"curSceneId\":2,", Save);
        }

        /// <summary>A saved story's third level (no guide), past its upgrade screen and its start card.</summary>
        static void ToLevelThree(Action<GD_Role> setup = null)
        {
            // One value from Story(3) goes both to the current story and to the first save slot;
            // setup runs after, so callers can add items on top.
            Player(p => { p.story = p.storySaves[0] = Story(3); setup?.Invoke(p); });
            // Unlike ToBattle there are no intro Next steps and no guide; UIUpgrade.BtnReady
            // passes the upgrade screen before the start card.
            Do("call UILogin.SelectMode 1", "wait 2", "call UIWordMap.Chapter 0", "wait 1", "call UIStory.EnterBattle", "wait 1",
                "call UIUpgrade.BtnReady", "wait 1", "call UIBattle.HideStartDesc");
        }

        [Fact]
        public void OnAFullArmyTheEnemyOfLevelThreeAttacksAndOurStatueFalls()
        {
            ToLevelThree();
            // Team 1's data is read to compare its population when its mode changes.
            var team = GBattle.instance.gd.teamDict[1];
            // Polls for up to 200 s of game time, one second a step, while the enemy stays in 待命.
            for (int t = 0; t < 200 && GBattle.aiMode[1] == GBattle.AIMode.待命; t++) Do("wait 1");
            Assert.Equal(GBattle.AIMode.进攻, GBattle.aiMode[1]);
            // The enemy leaves 待命 only once curPeople has reached maxPeople.
            Assert.Equal(team.maxPeople, team.curPeople);
            WaitEnd(300);
            Assert.Contains("failView", Do("show UIStory(Clone)"));
        }

        [Fact]
        public void FortifyStatueShieldsAndHealsOnlyOurStatue()
        {
            // One of item 5 is in the role's items before the battle, so Item_5 can be clicked on
            // the HUD.
            ToBattle(p => p.items[5] = 1);
            Do("click Item_5");
            var ours = GBattle.instance.TowerL.gd;
            var theirs = GBattle.instance.TowerR.gd;
            // The same 100 damage with no attacker and no hit point goes to both statues.
            GBattle.instance.TowerL.Behurt(null, 100, Vector3.zero, false, false);
            GBattle.instance.TowerR.Behurt(null, 100, Vector3.zero, false, false);
            // Our statue is shielded: the hit leaves it at or above its maximum.
            Assert.True(ours.hp >= ours.hpMax);
            int hp = theirs.hp;
            Assert.True(hp < theirs.hpMax);
            // After 3 s the enemy statue has not healed, while ours is held exactly at its
            // maximum.
            Do("wait 3");
            Assert.Equal(hp, theirs.hp);
            Assert.Equal(ours.hpMax, ours.hp);
        }

        [Fact]
        public void ClicksAndAttacksSoundOnlyWithTheSoundSwitchOn()
        {
            // effectVoice 0 is the sound switch off in the role.
            ToBattle(p => p.effectVoice = 0);
            // lastSound is cleared so any sound played afterwards would set it.
            GAudio.lastSound = null;
            // Two build orders, an attack and 40 s of fighting must all pass without a sound.
            Do("click BtnCreateUnit_1/btn", "click BtnCreateUnit_1/btn", "click BtnAttack", "wait 40");
            Assert.Null(GAudio.lastSound);
            // The pause view's toggle is set on, its handler applied and the game resumed; 5 s
            // then gives a fighting unit time to attack.
            Do("call UIBattle.ShowViewPause", "set togSOUND true", "call UIBattle_ViewPause.OnChangeEffectVoice", "call UIBattle_ViewPause.BackGame", "wait 5");
            Assert.Equal("attack", GAudio.lastSound);
            // A HUD button now sounds too.
            Do("click BtnIdle");
            Assert.Equal("click", GAudio.lastSound);
        }

        [Fact]
        public void OutnumberedNearItsStatueTheEnemyFallsBackToDefence()
        {
            ToLevelThree(p => p.items[7] = 1);
            Do("wait 20");
            // Level 3: attacks only at full strength (14), falls back below half of ours.
            Assert.Equal(GBattle.AIMode.待命, GBattle.aiMode[1]);
            // Item_7 adds to our side and BtnAttack sends it forward, so our numbers near the
            // enemy statue pass twice the enemy's.
            Do("click Item_7", "click BtnAttack");
            // Polls for up to 30 s; the mode must go from 待命 straight to 防守.
            for (int t = 0; t < 30 && GBattle.aiMode[1] == GBattle.AIMode.待命; t++) Do("wait 1");
            Assert.Equal(GBattle.AIMode.防守, GBattle.aiMode[1]);
        }

        [Fact]
        public void BuildingSpendsGoldQueuesWaitsForRoomAndCancelRefunds()
        {
            ToBattle();
            // Three orders for unit 1 and one for unit 0; afterwards the queue of unit 1 shows 2
            // and 50 gold remains.
            Do("click BtnCreateUnit_1/btn", "click BtnCreateUnit_1/btn", "click BtnCreateUnit_0/btn", "click BtnCreateUnit_1/btn");
            Assert.Contains("lMoney \"50\"", Hud("lMoney"));
            Assert.Contains("tCount \"2\"", Hud("BtnCreateUnit_1"));
            // Cancelling one queued unit-1 order gives back 100: gold goes from 50 to 150 and the
            // count from 2 to 1.
            Do("click BtnCreateUnit_1/btnCancel");
            Assert.Contains("lMoney \"150\"", Hud("lMoney"));
            Assert.Contains("tCount \"1\"", Hud("BtnCreateUnit_1"));
            // The first unit comes out after 4.2 s, and 3 s later a second.
            Assert.Contains("lPeople \"1/40\"", Do("wait 4.2", "show UIBattle(Clone)/lPeople"));
            Assert.Contains("lPeople \"2/40\"", Do("wait 3", "show UIBattle(Clone)/lPeople"));
            // A full field: the button takes no order, and a queued one waits at the head for room.
            var team = GBattle.instance.gd.teamDict[0];
            // With 40 of 40 on the field the click takes no order, so the button shows no tCount.
            team.curPeople = 40;
            Do("click BtnCreateUnit_0/btn");
            Assert.DoesNotContain("tCount", Hud("BtnCreateUnit_0"));
            // At 39 the order is taken; at 40 again it stays queued, still counted after 4 s.
            team.curPeople = 39;
            Do("click BtnCreateUnit_0/btn");
            team.curPeople = 40;
            Assert.Contains("tCount \"1\"", Do("wait 4", "show UIBattle(Clone)/BtnCreateUnit_0"));
            // Freeing one place lets the queued unit out within 0.2 s: 39 + 1 gives 40/40.
            team.curPeople = 39;
            Assert.Contains("lPeople \"40/40\"", Do("wait 0.2", "show UIBattle(Clone)/lPeople"));
        }

        [Fact]
        public void ASwordStrikeLandsOnItsHitEventLessTheStatuesDefence()
        {
            ToBattle();
            Do("click BtnCreateUnit_1/btn", "wait 4.2");
            var u = Ours<GSwordman>();
            // Our swordsman is moved next to the enemy statue (TowerR) so its swing reaches it.
            u.transform.localPosition = new Vector3(18.5f, 1.5f, 1.5f);
            var statue = GBattle.instance.TowerR.gd;
            // The tap on the second 剑士 puts it under the player's hand, and BtnAtk starts its
            // swing.
            Do("tap 剑士(Clone)#2", "call UIBattle_UserInterface.BtnAtk_OnClick", "wait 0.3");
            // At 0.3 s the swing has not reached its hit event, so the statue is still whole.
            Assert.Equal(statue.hpMax, statue.hp);
            Do("wait 0.3");
            // (atk 20 - def 3), twice under the player's hand, struck once.
            Assert.Equal(statue.hpMax - 34, statue.hp);
        }

        [Fact]
        public void HeadshotsAddBackHitsDoubleAndABlockTakesAThird()
        {
            ToBattle();
            // 3.5 s lets the enemy's swordsman appear.
            Do("wait 3.5");
            var e = GBattle.instance.units.First(u => u.gd.team == 1 && u is GSwordman);
            // front is the attacker's flip that meets the enemy face to face: the opposite of its
            // own flip.
            var front = !e.IsFlipX();
            // Strikes the enemy for 10 at the given height times its y scale above its position,
            // and returns the hp it lost.
            int Hurt(float height, bool atkerFlipX)
            {
                int hp = e.gd.hp;
                e.Behurt(null, 10, e.transform.localPosition + Vector3.up * height * e.transform.localScale.y, atkerFlipX);
                return hp - e.gd.hp;
            }
            // A body hit from the front takes the plain 10.
            Assert.Equal(10, Hurt(0.5f, front));
            // At height 1.6 the hit is a headshot and takes 32, and the battle shows the Headshot
            // text.
            Assert.Equal(32, Hurt(1.6f, front));
            Assert.Contains("\"Headshot\"", Do("show GBattle(Clone)"));
            // The same body hit from behind doubles: 20.
            Assert.Equal(20, Hurt(0.5f, !front));
            // Poison takes 1 at once and 1 a second after, hitting from no side (no back hit).
            int before = e.gd.hp;
            e.SetOnPosion(true);
            Do("wait 1.1");
            Assert.Equal(before - 2, e.gd.hp);
            e.SetOnPosion(false);
            // Blocking, a 10 hit takes 3: a third of 10, with the fraction dropped.
            e.aiData.isBlocking = true;
            Assert.Equal(3, Hurt(0.5f, front));
        }

        [Fact]
        public void ATappedUnitTakesOrdersThenGoesBackToItsStance()
        {
            // One of item 7 is kept for the archer part further down.
            ToBattle(p => p.items[7] = 1);
            Do("click BtnCreateUnit_1/btn", "wait 7");
            var u = Ours<GSwordman>();
            // Tapping the second swordsman opens the control panel with btnJump and hands that
            // unit to the player.
            Assert.Contains("btnJump", Do("tap 剑士(Clone)#2", "show userInterface"));
            Assert.Same(u, GBattle.instance.userControlUnit);
            float x = u.transform.localPosition.x;
            // A jump carries it more than 2 to the right within 1.5 s.
            Do("call UIBattle_UserInterface.BtnJump_OnClick", "wait 1.5");
            Assert.True(u.transform.localPosition.x - x > 2);
            x = u.transform.localPosition.x;
            // A drag of (1, 0) held for 1 s walks it more than 2 further right.
            Do("call ImageTouchReciver.Drag 1 0", "wait 1", "call ImageTouchReciver.OnMouseUp");
            Assert.True(u.transform.localPosition.x - x > 2);
            Do("call UIBattle_UserInterface.BtnBlock_Touch True");
            Assert.True(u.IsBlocking());
            // Closing the panel hides userInterface and gives the unit back, so userControlUnit is
            // null.
            Do("call UIBattle_UserInterface.BtnBlock_Touch False", "call UIBattle_UserInterface.CloseUserInterface");
            Assert.Contains("error: no active object", Do("show userInterface"));
            Assert.Null(GBattle.instance.userControlUnit);
            // An archer shoots where the player drags back from.
            Do("click Item_7", "wait 5", "tap 弓手(Clone)#1");
            Assert.Contains("btnShootArrow", Do("show userInterface"));
            // The shooting pad is driven directly: pressed at the origin, dragged to (-300, -90)
            // and released, so the pull is back to the lower left.
            var pad = UnityEngine.Object.FindObjectOfType<UIBattle_TouchShootArrow>();
            Input.mousePosition = Vector3.zero;
            pad.OnMouseDown();
            Input.mousePosition = new Vector3(-300, -90);
            pad.OnMouseDrag();
            pad.OnMouseUp();
            Do("wait 0.3");
            // An arrow of team 0 must now be right of the archer under the player's hand, the
            // opposite way to the drag.
            Assert.Contains(GBattle.instance.arrows, a => a.team == 0 && a.transform.localPosition.x > GBattle.instance.userControlUnit.transform.localPosition.x);
        }

        [Fact]
        public void ASummonedSwordsmanSwingsUnderThePlayersHandWithNoEnemyInReach()
        {
            ToBattle();
            // Entry 15 of the unit seeds is made for team 0, and 5 s later tapped as 召唤(Clone).
            GBattle.instance.CreateUnit(MainData.allSeeds.units[15], 0);
            // With no enemy in reach the attack button must still play the attack sound and leave
            // no exception in the log.
            var log = Do("wait 5", "tap 召唤(Clone)", "call UIBattle_UserInterface.BtnAtk_OnClick", "wait 1");
            Assert.Contains("[Sound] attack", log);
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void TheAISpearmanThrowsWhereTheSwordsmanComingWillBe()
        {
            ToBattle();
            // 6 s lets the enemy's swordsman appear.
            Do("wait 6");
            var e = GBattle.instance.units.First(u => u.gd.team == 1 && u is GSwordman);
            // Our spearman is placed 8 to the left of that swordsman before BtnAttack sends our
            // side forward.
            GBattle.instance.AddHuman(4).transform.localPosition = e.transform.localPosition + Vector3.left * 8;
            Do("click BtnAttack");
            GArrow spear = null;
            // Checks every 0.03 s, up to 30 times, for the first spear thrown by team 0.
            for (int f = 0; f < 30 && spear == null; f++)
            {
                Do("wait 0.03");
                spear = GBattle.instance.arrows.FirstOrDefault(a => a.team == 0);
            }
            // Led by the swordsman's walk towards it: short of where he stood.
            Assert.InRange(spear.endPos.x, e.transform.localPosition.x - 2, e.transform.localPosition.x);
        }

        [Fact]
        public void AnAttackingSwordsmanStrikesAFighterBeforeTheMinerBesideIt()
        {
            ToBattle();
            Do("wait 9");
            var m = GBattle.instance.units.First(u => u.gd.team == 1 && u is GMiner);
            var e = GBattle.instance.units.First(u => u.gd.team == 1 && u is GSwordman);
            // The first added unit only adds to our side; its place is left as it comes.
            GBattle.instance.AddHuman(2);
            // The second stands in another row than the enemy swordsman, so no row bonus draws it to him.
            var ours = GBattle.instance.AddHuman(2);
            // Stands 0.3 right of the enemy miner, so miner and swordsman are both near.
            ours.transform.localPosition = m.transform.localPosition + Vector3.right * 0.3f;
            Do("click BtnAttack", "wait 1.5");
            // After 1.5 s the miner is untouched while the swordsman has been hurt.
            Assert.Equal(m.gd.hpMax, m.gd.hp);
            Assert.True(e.gd.hp < e.gd.hpMax);
        }

        [Fact]
        public void AttackingArchersKeepBehindTheSpearmanInFront()
        {
            ToBattle();
            // AddHuman(4) is the spearman and AddHuman(3) the archer, as the casts and names
            // elsewhere in these tests show.
            var sp = GBattle.instance.AddHuman(4);
            var ar = GBattle.instance.AddHuman(3);
            // The spearman, held by the player at its post, leads.
            Do("wait 5", "tap 矛兵(Clone)", "click BtnAttack", "wait 3");
            // Our side advances to the right, so behind means a smaller x.
            Assert.True(ar.transform.localPosition.x < sp.transform.localPosition.x);
        }

        [Fact]
        public void AShortShotThatHitsNobodyIsCleared()
        {
            ToBattle();
            var archer = (GArcher)GBattle.instance.AddHuman(3);
            // The arrow starts 1.16 above the archer and is aimed at a point only one unit to its
            // right.
            var start = archer.transform.localPosition + Vector3.up * 1.16f;
            var a = UnityEngine.Object.Instantiate(archer.arrow, start, Quaternion.identity, archer.transform.parent);
            a.Setup(false, 10, 0, archer.transform.localPosition.y, start, start + Vector3.right, 1);
            var statue = GBattle.instance.TowerR.gd;
            // After 3 s the statue is untouched and the arrow is gone from the battle's list.
            Do("wait 3");
            Assert.Equal(statue.hpMax, statue.hp);
            Assert.DoesNotContain(a, GBattle.instance.arrows);
        }

        [Fact]
        public void InDefenceTheStatuesArchersShootTheEnemyAtIt()
        {
            ToBattle();
            // 400 gold is set so the four unit-1 orders below can be paid.
            GBattle.instance.gd.teamDict[0].gold = 400;
            Do("click BtnCreateUnit_1/btn", "click BtnCreateUnit_1/btn", "click BtnCreateUnit_1/btn", "click BtnCreateUnit_1/btn", "click BtnDef");
            // Four garrisoned behind the statue man two archers (lanes 1.63 and 2.97); only they fight
            // in defence, and the one in the lane of the swordsmen at the statue (1.6) kills them.
            for (int t = 0; t < 120 && MainData.role.battleKillNum == 0; t += 2) Do("wait 2");
            Assert.True(MainData.role.battleKillNum > 0);
        }
    }
}
