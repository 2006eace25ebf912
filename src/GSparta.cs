/*
 * A spear unit built on GUnit that fights in melee, ignores a share of hits while in block stance,
 * and throws a spear as its skill. InitData sets animation names, ranges and equipment slots, and
 * EquipSkill turns upgrade levels into hp, attack and block-chance bonuses. Both the attack and
 * the skill finish through the animation's "Hit" event in HandlerEvent. In the 技能 state it spawns
 * a spear; otherwise it deals melee damage to aiData.atkTarget. Under player control,
 * OpenUserInterface wires the buttons to User_Atk, User_Block and User_Throw, and UpdateUserSkill
 * runs each update to pick a target and show the throw cooldown.
 */
using Gamekit2D;
using System;
using DG.Tweening;
using DG;
using DragonBones;
using GProtocol;
using UnityEngine;
using UnityEngine.UI;
using WB01;
using Random = UnityEngine.Random;

public class GSparta : GUnit
{
    private string anim_Attack1 = "Spearton-Attack1";
    private string anim_Block = "Spearton-Block";
    private string anim_Block_Atk1 = "Spearton-Block-Attack1";
    private string anim_Block_Atk2 = "Spearton-Block-Attack2";
    private string anim_Block_Atk3 = "Spearton-Block-Attack3";
    private string anim_Block_Crouch = "Spearton-Block-Crouch";
    private string anim_Block_Walk = "Spearton-Block-Walk";
    private string anim_Block2 = "Spearton-Block2";
    private string anim_Block3 = "Spearton-Block3";
    private string anim_Jump = "Spearton-Jump";
    private string anim_Lifted = "Spearton-Lifted";
    private string anim_Overhead = "Spearton-Overhead";
    private string anim_Pushup = "Spearton-Pushup";
    private string anim_Run = "Spearton-Run";
    private string anim_Shield_Throw = "Spearton-Shield-Throw";
    private string anim_Stand1 = "Spearton-Stand1";
    public string anim_Throw = "Spearton-Throw";

    public GArrow spear;
    /// <summary>
    /// Divisor for the aim lead in ShootWithAim: the spear leads the target by the horizontal
    /// distance divided by this value.
    /// </summary>
    public const float 提前量 = 4f;
    public Image imgThrow;
    /// <summary>
    /// Chance per hit, from 0 to 1, that a hit taken while blocking is ignored; EquipSkill raises
    /// it by 0.1 per shield level.
    /// </summary>
    private float blockRate = 0.1f;
    public GSparta()
    {
    }

    public override void InitData(WB01.GD.GD_Unit gd)
    {
        base.InitData(gd);
        aiData.animBlock = anim_Block;
        aiData.animStand = anim_Stand1;
        aiData.animRun = anim_Run;
        aiData.animWalk = anim_Block_Walk;
        aiData.animDeath = "Spearton-Death1";
        aiData.animStrikeFly = "Spearton-Fallback";
        aiData.animStandUp = "Spearton-Get-up";
        aiData.animDeath_ArrowL = "Spearton-Death-Headshot";
        aiData.animDeath_ArrowR = "Spearton-Death-HeadshotForward";
        aiData.animDeath_SpearL = "Spearton-Death-Headshot-Spear";
        aiData.animDeath_SpearR = "Spearton-Death-HeadshotForward-Spear";
        atkRange = 2.6f;
        // Random.Range with int arguments gives 0 to 99, so the three cheers split 33, 33 and 34
        // of 100 rolls.
        float roll = Random.Range(0, 100);
        if (roll < 33f)
        {
            aiData.animWin = "Spearton-Cheering1";
        }
        else if (roll < 66f)
        {
            aiData.animWin = "Spearton-Cheering2";
        }
        else
        {
            aiData.animWin = "Spearton-Cheering3";
        }
        aiData.canBlock = true;
        aiData.isCloser = true;
        // Each of the three skill levels sets the look of one named slot for the unit's skin.
        var slotSkill = 技能.矛兵_头盔;
        SetSlotBySkillLv(slotSkill, gd.sd.skinName, "头盔");
        slotSkill = 技能.矛兵_盾;
        SetSlotBySkillLv(slotSkill, gd.sd.skinName, "盾");
        slotSkill = 技能.矛兵_矛;
        SetSlotBySkillLv(slotSkill, gd.sd.skinName, "武器");
        // sklRange is the farthest throw distance that CanCastSkill accepts.
        sklRange = 15;

    }

    public override void EquipSkill()
    {
        base.EquipSkill();
        // Bonuses are derived from gd.hpMax and gd.atk. For example, hpMax 100 with helmet level 2
        // and shield level 1 gives hpMaxPlus 40 + 10 = 50.
        var baseHp = gd.hpMax;
        var lv = GetUnitLv(技能.矛兵_头盔);
        gd.hpMaxPlus = (int) (baseHp * lv * 0.2f);
        lv = GetUnitLv(技能.矛兵_盾);
        gd.hpMaxPlus += (int) (baseHp * lv * 0.1f);
        // Recomputed from the 0.1 base like the bonuses, so repeated calls do not stack it.
        blockRate = 0.1f + lv * 0.1f;
        lv = GetUnitLv(技能.矛兵_矛);
        // Each spear level adds 25% of attack, truncated: atk 10 at level 1 gives 2.
        gd.atkPlus = (int) (gd.atk * lv * 0.25f);
    }

    public override void Behurt(GUnit atker, float dmg, Vector3 hitPos, bool isAtkerFlipX, bool isArrow,
        float arrowRateForStatus = 1, bool mustBackHit = false, bool mustHeadShot = false)
    {
        // While blocking, a roll at or under blockRate swallows the hit with a floating text and
        // no damage; any other hit goes to GUnit.Behurt.
        if (IsBlocking())
        {
            if (Random.Range(0, 1f) <= blockRate)
            {
                GBattle.instance.PopText(Lng.GetText("格挡"), transform.localPosition + Vector3.up * 1.5f, Color.white * 0.9f);
                return;
            }
        }
        base.Behurt(atker, dmg, hitPos, isAtkerFlipX, isArrow, arrowRateForStatus, false, false);
    }
    /// <summary>
    /// Block pose depends on the formation column: column 0 uses the first pose, column 1 the
    /// second, any later column the third.
    /// </summary>
    public override string GetBlockAnim()
    {
        if (formationPos.x == 0)
        {
            return anim_Block;
        }

        if (formationPos.x == 1)
        {
            return anim_Block2;
        }

        return anim_Block3;
    }

    public override string GetBlockMark()
    {
        return "左上臂";
    }
    protected override bool CanCastSkill()
    {
        // Throws only when the cooldown is exactly 0, the vertical gap is under 0.2, and the
        // horizontal gap is more than 2 but at most sklRange.
        return aiData.sklCD == 0 && aiData.disY < 0.2f && aiData.disX <= aiData.sklRange && aiData.disX > 2;
    }

    public override void AI_Enter_攻击()
    {
        var anim = IsBlocking() ? anim_Block_Atk1 : anim_Attack1;
        var team = gd.team == 0 ? GBattle.instance.fTeam0 : GBattle.instance.fTeam1;
        // In column 1, if the ally in column 0 of the same row targets the same enemy, the third
        // block-attack pose replaces the usual one whether or not this unit is blocking.
        if (formationPos.x == 1 && team.map[formationPos.y][formationPos.x - 1].aiData.atkTarget == aiData.atkTarget)
        {
            anim = anim_Block_Atk3;
        }

        PlayAnim(anim, gd.atkSpd, -1, 0.2f);
    }

    public override void AI_Enter_技能()
    {
        PlayAnim(anim_Throw, 1, -1, 0.2f);
    }

    /// <summary>
    /// Column 0 heads for the enemy tower's x; later columns line up behind the ally one column
    /// ahead in the same row.
    /// </summary>
    public override Vector3 GetAttackPos()
    {
        Vector3 posTarg = Vector3.zero;
        if (formationPos.x == 0)
        {
            posTarg = gd.team == 0     
                ? new Vector3(GBattle.instance.TowerR.transform.localPosition.x, 0, 0)
                : new Vector3(GBattle.instance.TowerL.transform.localPosition.x, 0, 0);
        }
        else
        {
            var team = gd.team == 0 ? GBattle.instance.fTeam0 : GBattle.instance.fTeam1;
            var posX = team.map[formationPos.y][formationPos.x - 1].transform.localPosition.x;
            var posY = offsetPos.y;
            if (formationPos.x == 1)
            {
                // Column 1 sits 0.4 behind that ally, scaled by localScale.x, at the ally's y
                // minus 0.3. Later columns sit 1.2 behind at their own offset height.
                posX += (gd.team == 0 ? -0.4f : 0.4f) * transform.localScale.x;
                posY = team.map[formationPos.y][formationPos.x - 1].transform.localPosition.y - 0.3f;
            }
            else
            {
                posX += (gd.team == 0 ? -1.2f : 1.2f) * transform.localScale.x;
            }

            // offsetPos is subtracted here and added back below, so this branch ends at posX and
            // posY. For example, team 0, scale 1 and an ally at x 3 put column 1 at x 2.6, and
            // after the +0.3 at the ally's own y.
            posTarg = new Vector3(posX - offsetPos.x, posY - offsetPos.y, 0);
        }

        posTarg.y += 0.3f;
        posTarg += offsetPos;
        // z is set equal to y, the same depth rule GTower uses for its walls.
        posTarg.z = posTarg.y;
        return posTarg;
    }

    public void ShootWithAim()
    {
        // 测速 is last position minus current position, so it points against the target's motion and
        // is zero for a target that has not moved.
        Vector3 测速 = aiData.atkTarget.prevPos - aiData.atkTarget.transform.localPosition;

        // Because endPos subtracts this along left, the aim moves with the target. For example, a
        // target 8 units away moving right is aimed 2 units ahead of it. A zero vector normalizes
        // to zero, which gives no lead.
        Vector3 偏差 = 测速.normalized * Mathf.Abs(transform.localPosition.x - aiData.atkTarget.transform.localPosition.x) / 提前量;
        var 偏差x = 偏差.x;

        Vector3 startPos = transform.localPosition + Vector3.up * 1.16f;
        // Aims 1.7 above the target, multiplied by this unit's localScale.x.
        Vector3 endPos = aiData.atkTarget.transform.localPosition + Vector3.up * 1.7f * transform.localScale.x +
                      Vector3.left * 偏差x;
        var arrow = Instantiate(spear, startPos, Quaternion.identity, transform.parent);
        arrow.Setup(IsControlByUser(), 40, gd.team, aiData.atkTarget.transform.localPosition.y, startPos, endPos,
            gd.sd.dmgRateForStatus, 0.1f);
    }

    public void ShootNoAim()
    {
        Vector3 startPos = transform.localPosition + Vector3.up * 1.16f;
        // An unaimed throw flies 10 units along the facing direction and drops 0.5.
        Vector3 endPos = startPos + (IsFlipX() ? Vector3.left * 10 : Vector3.right * 10) + Vector3.down * 0.5f;
        var arrow = Instantiate(spear, startPos, Quaternion.identity, transform.parent);
        arrow.Setup(IsControlByUser(), 40, gd.team, transform.localPosition.y, startPos, endPos,
            gd.sd.dmgRateForStatus, 0.05f);
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        switch (eventObject.name)
        {
            case "Hit":
                // The "Hit" event of the throw animation releases the spear instead of a melee
                // strike: aimed at the AI's target, straight ahead under player control.
                if (sm.curState == GUnit.AIState.技能)
                {
                    // An AI throw with no target also flies straight ahead.
                    if (IsControlByUser() || aiData.atkTarget == null) ShootNoAim();
                    else ShootWithAim();
                    return;
                }
                if (IsControlByUser())
                {
                    // Under player control the target is refreshed at the moment of impact, not
                    // when the swing started.
                    GetClosestTarget();
                }

                if (aiData.atkTarget != null && gameObject.activeSelf && CanAttack(null))
                {
                    // Damage is attack minus the target's defence: 12 against 5 deals 7.
                    int dmg = gd.atk - aiData.atkTarget.gd.def;
                    aiData.atkTarget.Behurt(this, dmg, transform.localPosition, IsFlipX(), true);
                    // The achievement fires when the target is dead after this hit and the player
                    // controls this unit.
                    if(aiData.atkTarget.IsDead() && IsControlByUser())
                    {
                        GAchievement.FireAchievement(GAchievement.成就.矛士首胜);     
                    }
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
        userInterface.btnThrowSpear.gameObject.SetActive(true);
        userInterface.btnAtkOnClick = User_Atk;
        userInterface.btnBlockTouch = User_Block;
        userInterface.btnThrowSpearOnClick = User_Throw;
        userInterface.onUpdateInterface = UpdateUserSkill;
        // imgThrow is set here so that UpdateUserSkill, which fills it, has an image to use.
        imgThrow = userInterface.btnThrowSpear.transform.FindEx("Image").GetComponent<Image>();
    }

    public void UpdateUserSkill()
    {
        userInterface.btnBlock.GetComponent<Button>().enabled = aiData.sklCD <= 0;
        userInterface.btnBlock.GetComponent<Image>().color =
            aiData.sklCD <= 0 ? Color.white : Color.white * 0.5f;
        // The target is cleared and re-picked on every update. It becomes the first living unit
        // not on team 0 that CanAttack accepts, in GBattle.instance.units order.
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

        // Fill shows the remaining cooldown over the full cooldown, clamped to 0..1: 3 of 10
        // seconds left shows 0.3.
        imgThrow.fillAmount = Mathf.Clamp01(aiData.sklCD / gd.sklCD);
    }

    public void User_Atk()
    {
        // Ignored unless the state allows player input and the attack cooldown has run out. It
        // then starts the cooldown, drops the block, locks control and enters 攻击, whose Hit event
        // deals the damage.
        if (!StateEnableUserControl())
            return;
        if (aiData.atkCD > 0)
            return;
        lockUserControl = true;
        aiData.isBlocking = false;
        aiData.atkCD = gd.atkCD;
        PlayAnim(anim_Attack1, gd.atkSpd, -1, 0.2f);
        sm.ChangeState(GUnit.AIState.攻击);
    }

    public void User_Block(bool touchDown)
    {
        // isBlocking follows the held button in any state, but the animation changes only while
        // standing; the block pose plays on the 上半身 layer over the stand animation.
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

    public void User_Throw()
    {
        if (!StateEnableUserControl())
            return;
        if (aiData.sklCD > 0)
            return;
        // Starts the cooldown and enters 技能. Because the unit is user-controlled, its Hit event
        // then calls ShootNoAim.
        aiData.sklCD = gd.sklCD;
        lockUserControl = true;
        aiData.isBlocking = false;
        PlayAnim(anim_Throw, 1, -1, 0.2f);
        sm.ChangeState(GUnit.AIState.技能);
        GAchievement.FireAchievement(GAchievement.成就.投掷长矛);
    }
}
