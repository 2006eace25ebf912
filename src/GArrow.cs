/*
 * An arrow or spear projectile. Each Setup overload records damage and team, selects a flight mode
 * and registers the projectile in GBattle.instance.arrows. Mode 0 follows Parabola from a launch
 * angle and power, while mode 1 fits a parabola through three points aimed at endPos. Each Update
 * moves the projectile, turns it along its motion and calls CheckHit. CheckHit damages the nearest
 * unit that IsArrowHurtMe accepts, sticks the projectile to that unit's upper-body bone, and
 * removes it, or removes it once it falls to launchY.
 */
using System.Collections.Generic;
using UnityEngine;

public class GArrow : GActor
{
    public float dmg;
    public int team;
    public float launchY;
    public float arc;
    public float power;

    public int mode;
    public Vector3 startPos;
    public Vector3 endPos;
    public TrailRenderer eff;
    public bool isArrow;
    public float dmgForStatus;  //击打后状态更新比率

    /// <summary>
    /// -1 marks an arrow as inactive, both before Setup and after RemoveMe, so Update skips it.
    /// </summary>
    float _dt = -1f;
    /// <summary>
    /// For long shots, the peak rises by the horizontal distance times this factor.
    /// </summary>
    float maxH = 0.1f;   //在较远的射击目标情况下，最大高度
    private bool isUserControl;
    public bool hasPoison;
    public bool mushHeadShot;

    public void Setup(bool isUserControl, float dmg, int team, float launchY, float arc, float power, Vector3 startPos, float dmgForStatus)
    {
        this.dmg = dmg;
        this.team = team;
        this.launchY = launchY;
        this.arc = arc;
        this.power = power;
        this.startPos = startPos;
        this.dmgForStatus = dmgForStatus;

        this.mode = 0;
        _dt = 0;
        this.isUserControl = isUserControl;
        GBattle.instance.arrows.Add(this);
    }

    public void Setup(bool isUserControl, float dmg, int team, float launchY, Vector3 startPos, Vector3 endPos, float dmgForStatus, float maxH = 0.1f)
    {
        this.dmg = dmg;
        this.team = team;
        this.launchY = launchY;
        this.startPos = startPos;

        this.endPos = endPos;
        // The target is clamped to no higher than the launch point.
        if (endPos.y > startPos.y) this.endPos.y = startPos.y;
        this.dmgForStatus = dmgForStatus;

        this.maxH = maxH;

        this.mode = 1;
        _dt = 0;
        this.isUserControl = isUserControl;
        GBattle.instance.arrows.Add(this);
    }

    public override void Update()
    {
        if (_dt == -1) return;

        switch (mode)
        {
            case 0:
                Update0();
                break;
            case 1:
                Update1();
                break;
        }
    }

    public void Update0()
    {
        Parabola.Setup(9.8f, launchY);
        var lastPoint = Parabola.CalcDownPoint(power, arc, startPos, _dt);
        _dt += Time.deltaTime;
        var nextPoint = Parabola.CalcDownPoint(power, arc, startPos, _dt);
        lastPoint.z = launchY;
        nextPoint.z = launchY;
        transform.localPosition = nextPoint;
        transform.right = (nextPoint - lastPoint).normalized;
        CheckHit();
    }

    public void Update1()
    {
        var p0 = startPos;
        Vector3 p1 = Vector3.zero;
        Vector3 p2 = endPos;
        float scrDis = Mathf.Abs(endPos.x - startPos.x);
        // For a horizontal distance of 10 with maxH 0.1, the control point sits 5 back from the
        // target and 1 unit higher.
        if (scrDis > 5)
        {
            //跳高
            p1 = p2 - (p2 - p0).normalized * scrDis * 0.5f;
            p1.y += scrDis * maxH;
            p2 = endPos;
        }
        else if (scrDis < 1.5f)
        {
            // Very close shots go 1 unit ahead, then descend to y 0 six units out.
            p1 = startPos + (endPos.x < startPos.x ? Vector3.left : Vector3.right);
            p2 = startPos + (endPos.x < startPos.x ? Vector3.left * 6f : Vector3.right * 6f);
            p2.y = 0;
        }
        else
        {
            //直线
            p1 = endPos;
            // Mid-range shots pass through the target and reach y 0 ten units past the start.
            p2 = startPos + (endPos.x < startPos.x ? Vector3.left * 10 : Vector3.right * 10);
            p2.y = 0;
        }

        // This solves y = ax² + bx + c through p0, p1 and p2, so the three x values must differ.
        var a = -((p0.x - p1.x) * (p2.y - p0.y) - (p2.x - p0.x) * (p0.y - p1.y)) / ((p0.x - p1.x) * (p1.x - p2.x) * (p2.x - p0.x));
        var b = ((p0.y - p1.y) - a * (p0.x * p0.x - p1.x * p1.x)) / (p0.x - p1.x);
        var c = p0.y - a * p0.x * p0.x - b * p0.x;

        _dt += Time.deltaTime;
        // Horizontal speed is a fixed 20 per second; z follows y for depth.
        var travelX = _dt * 20;
        var dirX = p2.x > p0.x ? 1 : -1;

        var cx = p0.x + dirX * travelX;
        var cy = a * cx * cx + b * cx + c;
        var lastPos = transform.localPosition;
        Vector3 nextPos = new Vector3(cx, cy, cy);
        transform.localPosition = nextPos;
        var dir = nextPos - lastPos;
        dir.z = 0;
        transform.right = dir;
        CheckHit();
    }

    public bool IsFlipX()
    {
        return startPos.x > endPos.x;
    }

    public void CheckHit()
    {
        var nearestDis = 9999f;
        GUnit hittedUnit = null;
        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            var unit = GBattle.instance.units[i];
            if (unit.IsArrowHurtMe(this))
            {
                var unitDis = Vector3.Distance(unit.transform.localPosition, this.transform.localPosition);
                // The closest eligible unit wins, so one arrow hits at most one unit.
                if (hittedUnit == null || unitDis < nearestDis)
                {
                    hittedUnit = unit;
                    nearestDis = unitDis;
                }
            }
        }

        if (hittedUnit != null)
        {
            hittedUnit.Behurt(null, dmg, transform.localPosition, IsFlipX(), isArrow, dmgForStatus, false, mushHeadShot);
            if (hasPoison)
            {
                hittedUnit.SetOnPosion(true);
            }
            // Disabling the component stops Update; reparenting then keeps the arrow stuck to the
            // body.
            enabled = false;
            eff.enabled = false;
            transform.parent = hittedUnit.transform.FindEx("上半身");
            if (hittedUnit.IsDead())
            {
                // Killing shots fired by the user unlock the archer or spear achievement, chosen
                // by isArrow.
                if (isUserControl)
                {
                    if (isArrow)
                    {
                        GAchievement.FireAchievement(GAchievement.成就.弓箭手首胜);
                    }
                    else
                    {
                        GAchievement.FireAchievement(GAchievement.成就.矛士首胜);
                    }
                }
                RemoveMe(0);
            }
            else
            {
                RemoveMe(0.5f);
            }
        }

        double halfDistance = Mathf.Abs(endPos.x - startPos.x) * 0.5;
        var flownDis = Mathf.Abs(transform.localPosition.x - startPos.x);
        // Past the halfway point, the arrow is removed once it drops to launchY. Mode 0 also
        // checks this before halfway.
        if (flownDis > halfDistance)
        {
            if (transform.localPosition.y <= launchY)
            {
                RemoveMe(2f);
            }
        }
        else
        {
            if (mode == 0)
            {
                if (transform.localPosition.y <= launchY)
                {
                    RemoveMe(2f);
                }
            }
        }
    }

    private void RemoveMe(float delay)
    {
        enabled = false;
        _dt = -1f;
        GBattle.instance.arrows.Remove(this);
        Destroy(this.gameObject, delay);
    }
}
