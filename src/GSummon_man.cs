/*
 * A sword unit with no block ability and no upgrades: InitData only sets animation names and
 * flags, and each attack picks one of two swings at random. Damage is dealt in HandlerEvent when
 * the animation's "Hit" event fires, and only to a target that is still alive. When a player takes
 * control, OpenUserInterface wires the attack and block buttons. UpdateUserSkill then runs each
 * update to re-pick the target among living units not on team 0.
 */
using System;
using DG.Tweening;
using DG;
using DragonBones;
using GProtocol;
using UnityEngine;
using UnityEngine.UI;
using Gamekit2D;
using WB01;
using Random = UnityEngine.Random;

public class GSummon_man : GUnit
{
    private string anim_Atk1 = "Swordwrath-Attack1";
    private string anim_Atk2 = "Swordwrath-Attack2";
    private string anim_Block = "Swordwrath-Block";
    private string anim_Checksword = "Swordwrath-Checksword";
    private string anim_Cleansword = "Swordwrath-Cleansword";
    private string anim_Jump1 = "Swordwrath-Jump1";
    private string anim_Jump2 = "Swordwrath-Jump2";
    private string anim_Leader = "Swordwrath-Leader";
    private string anim_Neutral_Arms = "Swordwrath-Neutral-Arms";
    private string anim_Pushup = "Swordwrath-Pushup";
    private string anim_Run = "Swordwrath-Run";
    private string anim_Stand1 = "Swordwrath-Stand1";
    private string anim_Stand2 = "Swordwrath-Stand2";
    private string anim_Walk = "Swordwrath-Walk";

    public GSummon_man()
    {
    }

    public override void InitData(WB01.GD.GD_Unit gd)
    {
        base.InitData(gd);
        aiData.animBlock = anim_Block;
        aiData.animStand = anim_Stand1;
        aiData.animRun = anim_Run;
        aiData.animWalk = anim_Walk;
        aiData.animDeath = "Swordwrath-Death1";
        aiData.animStrikeFly = "Swordwrath-Fallback";
        aiData.animStandUp = "Swordwrath-Get-up";
        aiData.animDeath_ArrowL = "Swordwrath-Death-Headshot";
        aiData.animDeath_ArrowR = "Swordwrath-Death-HeadshotForward";
        aiData.animDeath_SpearL = "Swordwrath-Death-Headshot-Spear";
        aiData.animDeath_SpearR = "Swordwrath-Death-HeadshotForward-Spear";
        // The integer roll of 0 to 99 splits the three cheers 33, 33 and 34 of 100.
        float roll = Random.Range(0, 100);
        if (roll < 33f)
        {
            aiData.animWin = "Swordwrath-Cheering1";
        }
        else if (roll < 66f)
        {
            aiData.animWin = "Swordwrath-Cheering2";
        }
        else
        {
            aiData.animWin = "Swordwrath-Cheering3";
        }
        // canBlock is false, yet User_Block still sets isBlocking and plays the block pose under
        // player control.
        aiData.canBlock = false;
        aiData.isCloser = true;
    }

    public override void AI_Enter_攻击()
    {
        // Under player control the strike may start with no enemy in reach, so no target to face.
        if (aiData.atkTarget != null) LookUnit(aiData.atkTarget.gameObject);
        // Each swing animation has even odds.
        var anim = Random.Range(0, 100) < 50 ? anim_Atk1 : anim_Atk2;
        PlayAnim(anim, gd.atkSpd, -1, 0.2f);
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        switch (eventObject.name)
        {
            case "Hit":
                // A player-controlled unit picks its closest target at the moment of impact.
                if (IsControlByUser())
                {
                    GetClosestTarget();
                }

                // A target that is already dead takes no further hit; otherwise damage is attack
                // minus defence, so 12 against 5 deals 7.
                if (aiData.atkTarget != null && gameObject.activeSelf && CanAttack(null) && !aiData.atkTarget.IsDead())
                {
                    int dmg = gd.atk - aiData.atkTarget.gd.def;
                    aiData.atkTarget.Behurt(this, dmg, transform.localPosition, IsFlipX(), true);
                }

                break;
        }
    }

    public override void OpenUserInterface()
    {
        // Only one unit can be player-controlled at a time; if one already is, nothing is opened.
        if (GBattle.instance.userControlUnit != null)
        {
            return;
        }

        base.OpenUserInterface();
        userInterface.btnAtk.gameObject.SetActive(true);
        userInterface.btnBlock.gameObject.SetActive(true);
        userInterface.btnAtkOnClick = User_Atk;
        userInterface.btnBlockTouch = User_Block;
        userInterface.onUpdateInterface = UpdateUserSkill;
    }

    public void UpdateUserSkill()
    {
        userInterface.btnBlock.GetComponent<Button>().enabled = aiData.sklCD <= 0;
        userInterface.btnBlock.GetComponent<Image>().color =
            aiData.sklCD <= 0 ? Color.white : Color.white * 0.5f;
        // The target is re-picked on every update: the first living non-team-0 unit that CanAttack
        // accepts, in GBattle.instance.units order.
        aiData.atkTarget = null;
        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            var unit = GBattle.instance.units[i];
            if (unit.gd.team == 0 || unit.IsDead())
                continue;
            if (CanAttack(unit))
            {
                aiData.atkTarget = unit;
                break;
            }
        }
    }

    public void User_Atk()
    {
        // Ignored unless the state allows input and the attack cooldown is over. It then starts
        // the cooldown, drops the block and enters 攻击 with a random swing.
        if (!StateEnableUserControl())
            return;
        if (aiData.atkCD > 0)
            return;
        lockUserControl = true;
        aiData.isBlocking = false;
        aiData.atkCD = gd.atkCD;
        var anim = Random.Range(0, 100) < 50 ? anim_Atk1 : anim_Atk2;
        PlayAnim(anim, gd.atkSpd, -1, 0.2f);
        sm.ChangeState(GUnit.AIState.攻击);
    }

    public void User_Block(bool touchDown)
    {
        // isBlocking follows the held button, but the pose changes only while standing, with the
        // block layered on 上半身 over the stand animation.
        aiData.isBlocking = touchDown;
        if (sm.curState == GUnit.AIState.站立)
        {
            if (aiData.isBlocking)
            {
                PlayAnim(aiData.animBlock, aiData.animStand, "上半身", 0.2f, 1, 1);
            }
            else
            {
                PlayAnim(aiData.animStand, 1, -1, 0.2f);
            }
        }
    }
}
