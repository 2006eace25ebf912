/*
 * Tower-side archer built from unit data 18 for one team. Its positions are fixed outward of its
 * own tower, and its fire cycle is driven by DragonBones events. Entering the draw states and the
 * "Drawn" event set hasArrow and hasDrawn, the "Hit" event fires and clears them, and CanAttack
 * requires both flags. Shoot estimates flight time from the closing speed and shifts the aim point
 * by how far the target will move. AI_Update_拉弓_Hold fires a separate double-damage arrow whenever
 * the target is in range.
 */
using System;
using DragonBones;
using UnityEngine;
using WB01;
using WB01.GD;

/// <summary>
/// Archer stationed beside its own team's tower. It fires in any mode but standby (defence turns
/// it on) and leads moving targets when it shoots.
/// </summary>
public class GTowerArcher : GUnit
{
    /// <summary>
    /// Prefab cloned for each arrow fired.
    /// </summary>
    public GArrow arrow;

    string anim_Death1 = "Archidon-Death1";
    string anim_Death2 = "Archidon-Death2";
    string anim_Draw = "Archidon-Draw";
    string anim_Draw_For_Intro = "Archidon-Draw-For-Intro";
    string anim_Hold = "Archidon-Hold";
    string anim_reload = "Archidon-Reload";
    string anim_Run = "Archidon-Run";
    string anim_Run_Intro = "Archidon-Run-Intro";
    string anim_Stand1 = "Archidon-Stand1";
    string anim_Walk = "Archidon-Walk";
    string anim_Walk2 = "Archidon-Walk2";
    /// <summary>
    /// When false, UpdateAIModeChange forces 待命 and clears the target on every call, so AI_远程搜索目标
    /// returns null.
    /// </summary>
    public bool isOn = true;
    bool hasArrow;

    bool hasDrawn;

    /// <summary>
    /// Builds new unit data with the given team and data id 18, then runs the full InitData.
    /// </summary>
    public void InitByTeam(int team)
    {
        gd = new GD_Unit();
        gd.team = team;
        gd.sdId = 18;
        InitData(gd);
    }

    public override void InitData(GD_Unit gd)
    {
        base.InitData(gd);
        // The firing range comes from the data's scan range.
        atkRange = gd.scanRange;
        aiData.animStand = anim_Stand1;
        aiData.animRun = anim_Run;
        aiData.animWalk = anim_Walk;
        aiData.animDeath = anim_Death2;
        aiData.animCurDrawing = anim_Draw;
        aiData.canBlock = false;
        aiData.isCloser = false;
        aiData.canDrawing = true;

        // Range with integer bounds returns 0 to 99, giving roughly equal thirds: 0 to 32, 33 to
        // 65, and 66 to 99.
        float roll = UnityEngine.Random.Range(0, 100);
        if (roll < 33) aiData.animWin = "Archidon-Cheering1";
        else if (roll < 66) aiData.animWin = "Archidon-Cheering2";
        else aiData.animWin = "Archidon-Cheering3";

        SetSlotBySkillLv(技能.基地_射手, gd.sd.skinName, "箭袋");
        SetSlotBySkillLv(技能.基地_射手, gd.sd.skinName, "头盔");
        // Start position equals the idle position, which is Vector3.zero if the battle or towers
        // do not exist yet.
        transform.localPosition = GetStartPos();
        SyncZ();
    }

    public override void EquipSkill()
    {
        base.EquipSkill();
        int lv = GetUnitLv(技能.基地_射手);
        // This assigns rather than adds, e.g. atk 40 at level 2 gives atkPlus 20.
        gd.atkPlus = (int)(gd.atk * lv * 0.25f);
    }

    protected override Vector3 AI_计算远程攻击站位(GUnit target, float atkRange)
    {
        var pos= base.AI_计算远程攻击站位(target, atkRange);
        // Keeps the base result's y and z but pins x to the defence spot, so the archer never
        // advances to get in range.
        pos.x = GetDefPos().x;
        return pos;
    }

    protected override GUnit AI_远程搜索目标()
    {
        // In standby (also when switched off) no target is returned, so the archer stays idle;
        // in defence and attack it searches.
        if (aiData.aiMode != GBattle.AIMode.待命) return base.AI_远程搜索目标();
        return null;
    }

    public override void UpdateAIModeChange()
    {
        if (isOn) base.UpdateAIModeChange();
        else
        {
            // Repeated every call while off, so a mode change elsewhere cannot restart it.
            aiData.aiMode = GBattle.AIMode.待命;
            aiData.atkTarget = null;
        }
    }

    public override Vector3 GetDefPos()
    {
        // Team 0 stands 6 units left of TowerL and the other team 6 units right of TowerR. For
        // example, a left tower at x -20 puts the archer at x -26 before offsetPos. y is fixed at
        // 0.3 before the offset, and z copies the final y for depth.
        Vector3 p = gd.team == 0 ? GBattle.instance.TowerL.transform.localPosition + Vector3.left * 6 : GBattle.instance.TowerR.transform.localPosition + Vector3.right * 6;
        p.y = 0.3f;
        p += offsetPos;
        p.z = p.y;
        return p;
    }

    public override Vector3 GetIdlePos()
    {
        // Guards against the battle or towers not existing yet, e.g. when InitData runs before the
        // scene is ready.
        if (GBattle.instance == null || GBattle.instance.TowerL == null || GBattle.instance.TowerR == null) return Vector3.zero;

        // Same layout as GetDefPos but 10 units out from the tower.
        Vector3 p = gd.team == 0 ? GBattle.instance.TowerL.transform.localPosition + Vector3.left * 10 : GBattle.instance.TowerR.transform.localPosition + Vector3.right * 10;
        p.y = 0.3f;
        p += offsetPos;
        p.z = p.y;
        return p;
    }

    public override Vector3 GetStartPos()
    {
        return GetIdlePos();
    }

    public override Vector3 GetAttackPos()
    {
        return GetIdlePos();
    }

    public override void InitTitle(Transform titleRoot)
    {
        // The title is only hidden, never built, so the archer shows no overhead label.
        if (title != null)
        {
            title.gameObject.SetActive(false);
        }
    }

    public override void AI_Enter_拉弓()
    {
        // Marks an arrow nocked but not drawn, so CanAttack fails until the "Drawn" event or the
        // hold state sets hasDrawn.
        hasArrow = true;
        hasDrawn = false;
    }

    public override void AI_Enter_拉弓_Hold()
    {
        hasArrow = true;
        hasDrawn = true;
    }

    public override void AI_Update_拉弓_Hold()
    {
        base.AI_Update_拉弓_Hold();
        // Needs under 0.1 vertical gap and the horizontal distance within atkRange. The arrow
        // ignores the Shoot lead and deals double attack, with arc and power 10.
        if (aiData.disY < 0.1f && aiData.disX <= atkRange)
        {
            if (aiData.atkTarget != null)
            {
                if (!aiData.atkTarget.IsDead())
                {
                    GArrow arr = Instantiate(arrow, transform.parent);
                    float dmg = gd.atk * 2;
                    arr.Setup(false, dmg, gd.team, transform.localPosition.y, 10f, 10, transform.localPosition, gd.sd.dmgRateForStatus);
                }
            }
        }

        // Returns to 思考 every frame this runs, whether or not an arrow was fired.
        sm.ChangeState(AIState.思考);
    }

    protected override bool CanAttack(GUnit target = null, float atkRangeScale = 1, bool calcAtkCD = false)
    {
        var canAtk = base.CanAttack(target, atkRangeScale, calcAtkCD);
        // On top of the base check, needs both flags and a vertical gap under 0.05, tighter than
        // the hold state's 0.1.
        return canAtk && hasArrow && hasDrawn && aiData.disY < 0.05f;
    }

    public override void AI_Enter_攻击()
    {
        if (prevState1 != null)
        {
            // Sets prevState1 back to normal speed, since the "Drawn" event sets a timeScale of 0
            // on the draw animation.
            prevState1.timeScale = 1;
        }
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        if (type == "complete" || type == "loopComplete")
        {
            // A finished draw animation sends the AI back to 思考 and rewinds prevState1 to its
            // start.
            if (eventObject.animationState.name == anim_Draw)
            {
                sm.ChangeState(AIState.思考);
                if (prevState1 != null)
                {
                    prevState1.currentTime = 0;
                }
            }
        }
        switch (eventObject.name)
        {
            case "Hit":
                // Fires, then clears both flags so CanAttack fails until the next draw.
                Shoot();
                hasArrow = false;
                hasDrawn = false;
                break;
            case "Drawn":
                hasArrow = true;
                hasDrawn = true;
                // Freezes the draw animation on the drawn pose until the attack state resets the
                // speed.
                eventObject.animationState.timeScale = 0;
                break;
        }
    }

    public void Shoot()
    {
        if (aiData.atkTarget == null) return;
        // Facing opposite ways adds the target's speed, and facing the same way subtracts it. For
        // example, speed 4 gives 24 or 16.
        float speed = 20 + aiData.atkTarget.gd.spd;
        if (IsFlipX() == aiData.atkTarget.IsFlipX())
        {
            speed = 20 - aiData.atkTarget.gd.spd;
        }
        float dis = Mathf.Abs(transform.position.x - aiData.atkTarget.transform.position.x);
        // Estimated flight time. For example, 12 units apart at 24 gives 0.5.
        float t = dis / speed;

        float dir = 0;
        // Direction comes from movement since prevPos, so a still target gets no lead.
        if (aiData.atkTarget.transform.position.x - aiData.atkTarget.prevPos.x < 0) dir = -1;
        else if (aiData.atkTarget.transform.position.x - aiData.atkTarget.prevPos.x > 0) dir = 1;
        // Continuing the example, dir 1, t 0.5 and spd 4 shift the aim 2 units right.
        float moveDis = dir * t * aiData.atkTarget.gd.spd;

        Vector3 startPos = transform.localPosition + Vector3.up * 1.16f;
        // Aims 1.5 units above the target's feet, scaled by this archer's y scale.
        Vector3 endPos = aiData.atkTarget.transform.localPosition + Vector3.up * 1.5f * transform.localScale.y;
        endPos.x += moveDis;
        dis = Mathf.Abs(startPos.x - endPos.x);
        GArrow arr = Instantiate(arrow, startPos, Quaternion.identity, transform.parent);
        // The damage is plain atk, and the target's own y is passed with maxH 0.1.
        arr.Setup(false, gd.atk, gd.team, aiData.atkTarget.transform.localPosition.y, startPos, endPos, gd.sd.dmgRateForStatus, maxH: 0.1f);
    }
}
