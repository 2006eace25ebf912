/*
 * A healer that reuses the ranged unit's search, movement and attack flow. AI_远程搜索目标 returns the
 * most hurt teammate within scanRange instead of an enemy. The attack state plays the heal
 * animation facing that teammate, and each "Hit" event restores gd.atk hp while the target lives
 * and is on the same team.
 */
using DragonBones;
using UnityEngine;
using WB01.GD;

/// <summary>
/// 牧师：站在后排，不攻击敌人，只给射程内伤得最重的队友回血
/// </summary>
public class GPastor : GUnit
{
    string anim_Heal = "Pastor-Heal";

    public override void InitData(GD_Unit gd)
    {
        base.InitData(gd);
        aiData.animStand = "Pastor-Stand";
        aiData.animRun = "Pastor-Walk";
        aiData.animWalk = "Pastor-Walk";
        aiData.animDeath = "Pastor-Death";
        aiData.animDeath_ArrowL = aiData.animDeath_ArrowR = aiData.animDeath_SpearL = aiData.animDeath_SpearR = aiData.animDeath;
        aiData.animStrikeFly = "Pastor-Fallback";
        aiData.animStandUp = "Pastor-Get-up";
        aiData.animWin = "Pastor-Cheering";
        aiData.isCloser = false;
        atkRange = 4;
        shootRangeY = 4;
    }

    // 远程单位的“目标”换成伤得最重的队友，GUnit 的走位和攻击判定照常使用
    protected override GUnit AI_远程搜索目标()
    {
        GUnit target = null;
        foreach (var u in GBattle.instance.units)
        {
            // Skips itself, other teams, the dead, anyone at full hp, and buildings.
            if (u == this || u.gd.team != gd.team || u.IsDead() || u.gd.hp >= u.gd.hpMax || u is GTower || u is GRoadblock) continue;
            if (Mathf.Abs(u.transform.localPosition.x - transform.localPosition.x) > gd.scanRange) continue;
            // Compares hp fractions, not raw hp: 30/100 = 0.3 wins over 90/200 = 0.45. With a
            // strict < the earlier unit stays on a tie.
            if (target == null || (float) u.gd.hp / u.gd.hpMax < (float) target.gd.hp / target.gd.hpMax) target = u;
        }
        return target;
    }

    public override void AI_Enter_攻击()
    {
        LookUnit(aiData.atkTarget.gameObject);
        PlayAnim(anim_Heal, gd.atkSpd, -1, 0.2f);
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        var target = aiData.atkTarget;
        // The team check means a "Hit" never heals when atkTarget is an enemy.
        if (eventObject.name == "Hit" && target != null && !target.IsDead() && target.gd.team == gd.team)
        {
            target.BeHealth(this, gd.atk);
        }
    }
}
