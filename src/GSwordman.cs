/*
 * A sword unit that blocks, gains hp, speed and attack from upgrades, and uses a forward jump as
 * its skill. In the 技能 state, AI_Enter_技能 or User_Jump sets jumpSpd and plays a jump animation,
 * and AI_Update_技能 moves the unit forward each frame. The animation's "Hit" event in HandlerEvent
 * then deals a flat 30 damage and pushes the target. Outside the skill the same event deals attack
 * minus defence. Under player control, UpdateUserSkill re-picks the target, shows the jump
 * cooldown and drives the jump movement.
 */
using DG.Tweening;
using DG;
using DragonBones;
using GProtocol;
using UnityEngine;
using Gamekit2D;
using UnityEngine.UI;
using WB01;
using Random = UnityEngine.Random;

public class GSwordman : GUnit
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

    /// <summary>
    /// Forward jump speed in units per second, set when a jump starts and read by AI_Update_技能.
    /// </summary>
    float        jumpSpd;
    public Image imgJump;

    public GSwordman()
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
        aiData.canBlock = true;
        aiData.isCloser = true;
        var slotSkill = 技能.剑士_剑;
        SetSlotBySkillLv(slotSkill, gd.sd.skinName, "武器");
        slotSkill = 技能.剑士_头盔;
        SetSlotBySkillLv(slotSkill, gd.sd.skinName, "头盔");
        // sklRange 5 sets both the cast distance in CanCastSkill and, less 0.5, the jump speed.
        sklRange = 5;
        atkRange = 3;

    }

    public override void EquipSkill()
    {
        base.EquipSkill();
        // Each helmet level adds 20% of hpMax and 10% of spd, and each sword level adds 20% of
        // atk, all truncated. For example, hpMax 100 and spd 4 at level 1 give +20 hp and +0
        // speed.
        var lv = GetUnitLv(技能.剑士_头盔);
        gd.hpMaxPlus =(int)( gd.hpMax * lv * 0.2f);
        gd.spdPlus = (int)(gd.spd * lv * 0.1f);
        lv = GetUnitLv(技能.剑士_剑);
        gd.atkPlus = (int)(gd.atk * lv * 0.2f);
    }
    
    protected override void AI_防御检测()
    {
        base.AI_防御检测();
        // After the base check, finding a melee target, being in 进攻 mode or already having an
        // attack target each cancel blocking.
        if (AI_近战搜索目标() != null)
        {
            aiData.isBlocking = false;
        }
        if (aiData.aiMode == GBattle.AIMode.进攻 || aiData.atkTarget != null)
        {
            aiData.isBlocking = false;
        }
    }

    protected override bool CanCastSkill()
    {
        // Same distance rule as the spear unit, but only the front column (formationPos.x 0) may
        // jump.
        return aiData.sklCD == 0 && aiData.disY < 0.2f && aiData.disX <= aiData.sklRange && aiData.disX > 2 && formationPos.x == 0;
    }

    public override void AI_Enter_攻击()
    {
        // The AI path faces its target and needs one to be set; the player path may swing with no
        // target.
        if (!IsControlByUser())
        {
            LookUnit(aiData.atkTarget.gameObject);
        }
        
        // The multiplier is 1, so the swing plays at gd.atkSpd.
        float atkSpd = 1;
        var anim = Random.Range(0, 100) < 50 ? anim_Atk1 : anim_Atk2;
        PlayAnim(anim, gd.atkSpd * atkSpd, -1, 0.2f);
    }

    public override void AI_Enter_技能()
    {
        // Jump speed is sklRange - 0.5, which is 4.5 with sklRange 5.
        jumpSpd = sklRange - 0.5f;
        var anim = Random.Range(0, 100) < 50 ? anim_Jump1 : anim_Jump2;
        PlayAnim(anim, 2, -1, 0.1f);
    }

    public override void AI_Update_技能()
    {
        // Moves along the facing direction by jumpSpd * deltaTime per frame, then re-syncs depth.
        // For example, 4.5 at 60 fps moves 0.075 per frame.
        Vector3 vec = IsFlipX() ? Vector3.left : Vector3.right;
        vec *= jumpSpd * Time.deltaTime;

        var pos = transform.localPosition + vec;
        MoveTo(pos, gd.spd, null);
        SyncZ();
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

                if (aiData.atkTarget != null && gameObject.activeSelf && CanAttack(null))
                {
                    int dmg = gd.atk - aiData.atkTarget.gd.def;
                    // A hit during 技能 ignores attack and defence: it deals 30 and pushes the
                    // target 5 along x away from this unit. The push goes right if the target is
                    // to the right, and left otherwise, including at equal x.
                    if (sm.curState == GUnit.AIState.技能)
                    {
                        dmg = 30;
                        var pushDir = new Vector2(aiData.atkTarget.transform.localPosition.x >
                                            transform.localPosition.x
                            ?  1:-1, 0);
                        aiData.atkTarget.PushIt(pushDir * 5, 0);
                    }

                    aiData.atkTarget.Behurt(this, dmg, transform.localPosition, IsFlipX(), true);
                    // The achievement fires when the target is dead after this hit and the player
                    // controls this unit.
                    if (aiData.atkTarget.IsDead() && IsControlByUser())
                    {
                        GAchievement.FireAchievement(GAchievement.成就.剑士首胜);
                    }
                }

                break;
        }
    }

    protected virtual void HitTarget(GUnit target, int dmg, Vector3 hitPos, bool isFlipX)
    {
        aiData.atkTarget.Behurt(this, dmg, transform.localPosition, IsFlipX(), true);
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
        userInterface.btnJump.gameObject.SetActive(true);
        userInterface.btnAtkOnClick = User_Atk;
        userInterface.btnBlockTouch = User_Block;
        userInterface.btnJumpOnClick = User_Jump;
        userInterface.onUpdateInterface = UpdateUserSkill;
        // imgJump is set here so that UpdateUserSkill, which fills it, has an image to use.
        imgJump = userInterface.btnJump.transform.FindEx("Image").GetComponent<Image>();
    }

    public void UpdateUserSkill()
    {
        // The target is re-picked on every update: the first living non-team-0 unit that CanAttack
        // accepts, in list order.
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

        // Fill is remaining cooldown over full cooldown, clamped to 0..1, so 3 of 10 seconds left
        // shows 0.3.
        imgJump.fillAmount = Mathf.Clamp01(aiData.sklCD / gd.sklCD);
        // While jumping under player control, this callback is what advances the jump on each
        // update.
        if (sm.curState == GUnit.AIState.技能)
        {
            AI_Update_技能();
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
        float atkSpd = 1;
        var anim = Random.Range(0, 100) < 50 ? anim_Atk1 : anim_Atk2;
        PlayAnim(anim, gd.atkSpd * atkSpd, -1, 0.2f);
        sm.ChangeState(GUnit.AIState.攻击);
    }

    public void User_Block(bool touchDown)
    {
        // isBlocking follows the held button, but the pose changes only while standing, layered on
        // 上半身 over the stand animation.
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

    public void User_Jump()
    {
        if (!StateEnableUserControl())
            return;
        if (aiData.sklCD > 0)
            return;
        // Sets jumpSpd as AI_Enter_技能 does but plays the jump at speed 1 instead of 2. It then
        // enters 技能, whose Hit event deals the landing damage.
        jumpSpd = sklRange - 0.5f;
        aiData.sklCD = gd.sklCD;
        lockUserControl = true;
        aiData.isBlocking = false;
        var anim = Random.Range(0, 100) < 50 ? anim_Jump1 : anim_Jump2;
        PlayAnim(anim, 1, -1, 0.2f);
        sm.ChangeState(GUnit.AIState.技能);
        GAchievement.FireAchievement(GAchievement.成就.利剑之跃);
    }
}
