/*
 * A giant melee unit with one attack. InitData fills the animation names and reach, and EquipSkill
 * scales hp and attack by skill levels. Entering 攻击 plays Attack1, and that animation's "Hit"
 * event calls Smash, which damages the target and the enemies in its row just ahead of the giant.
 * A user-controlled giant gets an attack button through OpenUserInterface, and User_Atk starts the
 * cooldown and switches to 攻击.
 */
using DragonBones;
using UnityEngine;
using WB01.GD;

/// <summary>
/// 巨人：近战重击，一棒砸中面前一片敌人并把他们打退；自己不会被击飞，也不会被爆头
/// </summary>
public class GGaint : GUnit
{
    protected string anim_Atk1 = "Giant-Attack1";
    protected string anim_Atk2 = "Giant-Attack2";
    string anim_Stand = "Giant-Stand";
    string anim_Walk = "Giant-Walk";

    public override void InitData(GD_Unit gd)
    {
        base.InitData(gd);
        aiData.animStand = anim_Stand;
        aiData.animRun = anim_Walk;
        aiData.animWalk = anim_Walk;
        aiData.animDeath = "Giant-Death";
        aiData.animDeath_ArrowL = aiData.animDeath;
        aiData.animDeath_ArrowR = aiData.animDeath;
        aiData.animDeath_SpearL = aiData.animDeath;
        aiData.animDeath_SpearR = aiData.animDeath;
        // BeStrikeFly never lifts the giant, so the strike-fly and stand-up slots reuse the stand
        // animation.
        aiData.animStrikeFly = anim_Stand;
        aiData.animStandUp = anim_Stand;
        aiData.animWin = "Giant-Cheering";
        aiData.canBlock = false;
        aiData.isCloser = true;
        SetSlotBySkillLv(技能.巨人_武器, gd.sd.skinName, "武器");
        atkRange = 3f;
        // Runs after base.InitData, so this multiplies the value the base set up by five.
        摩擦力 *= 5f;
    }

    public override void EquipSkill()
    {
        base.EquipSkill();
        // 体型每级+10%生命，武器每级+20%攻击
        gd.hpMaxPlus = (int) (gd.hpMax * GetUnitLv(技能.巨人_体型) * 0.1f);
        // Both results are truncated by the int cast. With atk 55 at 巨人_武器 level 2, atkPlus is
        // 55*2*0.2 = 22. With atk 12 at level 1 it is 2.4, kept as 2.
        gd.atkPlus = (int) (gd.atk * GetUnitLv(技能.巨人_武器) * 0.2f);
    }

    // 只会被推开，不会被打飞
    public override void BeStrikeFly(Vector3 power, float fixZ = 0f)
    {
        // Zeroing y turns every launch into a level push through PushIt. The z fix is passed on
        // unchanged.
        power.y = 0f;
        PushIt(power, fixZ);
    }

    public override bool CheckHeadShot(Vector3 hitPos)
    {
        return false;
    }

    public override void AI_Enter_攻击()
    {
        // A user-controlled giant keeps the facing the player gave it.
        if (!IsControlByUser() && aiData.atkTarget != null)
        {
            LookUnit(aiData.atkTarget.gameObject);
        }
        PlayAnim(anim_Atk1, gd.atkSpd, -1, 0.2f);
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        // When the player is in control, GetClosestTarget runs at the moment of impact, before the
        // target checks below.
        if (eventObject.name == "Hit")
        {
            if (IsControlByUser())
            {
                GetClosestTarget();
            }
            // activeSelf stops a hit event from landing after the giant's object was switched off.
            if (aiData.atkTarget != null && gameObject.activeSelf && !aiData.atkTarget.IsDead() && CanAttack(null))
            {
                Smash(aiData.atkTarget);
            }
        }
    }

    /// <summary>
    /// 砸中目标，以及目标这一行里巨人面前攻击距离内的其他敌人；建筑只受伤不被击退
    /// </summary>
    void Smash(GUnit target)
    {
        float dir = target.transform.localPosition.x >= transform.localPosition.x ? 1 : -1;
        // For example, atkRange 3 at localScale.x 1.5 gives a reach of 4.5 units.
        float reach = atkRange * transform.localScale.x;
        // Loops over a copy, so a hit that changes GBattle.units mid-loop does not break it;
        // GRoadblock.Die, for one, calls RemoveUnit.
        foreach (var u in GBattle.instance.units.ToArray())
        {
            if (u.gd.team == gd.team || u.IsDead()) continue;
            float dx = (u.transform.localPosition.x - transform.localPosition.x) * dir;
            // The target is always hit. Others need to be ahead and within reach, on the target's
            // row (y within 0.5). With the giant at x 0, dir 1 and reach 3: an enemy at x 2 on the
            // same row is hit, one at x -1 is skipped, and one at x 2 but 0.6 off in y is skipped.
            if (u != target && (dx < 0 || dx > reach || Mathf.Abs(u.transform.localPosition.y - target.transform.localPosition.y) > 0.5f))
            {
                continue;
            }
            if (!(u is GTower || u is GRoadblock))
            {
                // The knock is 4 units along dir and 3 up.
                u.BeStrikeFly(new Vector3(dir * 4f, 3f), 0);
            }
            // The damage passed is atk minus the victim's def, for example 120 - 30 = 90.
            u.Behurt(this, gd.atk - u.gd.def, transform.localPosition, IsFlipX(), false);
        }
    }

    public override void OpenUserInterface()
    {
        // Only one unit can be under user control at a time.
        if (GBattle.instance.userControlUnit != null) return;
        base.OpenUserInterface();
        userInterface.btnAtk.gameObject.SetActive(true);
        userInterface.btnAtkOnClick = User_Atk;
    }

    public void User_Atk()
    {
        // atkCD is set to gd.atkCD here, and further swings are refused until it returns to 0.
        if (!StateEnableUserControl() || aiData.atkCD > 0) return;
        lockUserControl = true;
        aiData.atkCD = gd.atkCD;
        sm.ChangeState(AIState.攻击);
    }
}
