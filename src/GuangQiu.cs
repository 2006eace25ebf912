/*
 * Moves an orb horizontally at a fixed speed once SetInit has run, checking every frame for the
 * nearest unit that says the orb can hurt it. The first such hit deals the stored damage with no
 * attacker and destroys the orb. Otherwise the orb expires about two seconds after launch.
 */
using UnityEngine;

public class GuangQiu : GActor
{
    float mSpeed = 8f;
    /// <summary>
    /// Below zero means inactive: Update does nothing until SetInit sets it to 0, and RemoveMe sets
    /// it back to -1 so no movement or hits happen before destruction.
    /// </summary>
    float _dt = -1;
    public float dmg;
    public int team;
    public float launchY;
    float maxH = 0.1f;
    GUnit atkTarget;
    public Vector3 startPos;
    bool isflipx;//是否向左发出
    public float dmgForStatus;
    bool isUserControl;//是否受用户控制

    public void SetInit(bool isUserControl, float dmg, int team, float launchY, Vector3 startPos, float dmgForStatus, bool IsFlipX,
                        GUnit atkTarget)
    {
        this.dmg = dmg;
        this.team = team;
        this.launchY = launchY;
        this.startPos = startPos;
        this.dmgForStatus = dmgForStatus;
        transform.localPosition = startPos;
        _dt = 0;
        this.isUserControl = isUserControl;
        isflipx = IsFlipX;
        this.atkTarget = atkTarget;
    }


    public override void Update()
    {
        if (_dt >= 0)
        {
            _dt += Time.deltaTime;
            int dirX = 1;
            if (isflipx)
            {
                dirX = -1;
            }

            // At 8 units per second the orb covers about 16 units before the 2-second timeout.
            transform.localPosition += new Vector3(Time.deltaTime * mSpeed * dirX, 0, 0);
            CheckHit();
        }
    }

    public void CheckHit()
    {
        float minDis = 9999f;
        GUnit hited = null;
        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            GUnit u = GBattle.instance.units[i];
            if (u.IsGuangqiuHurtMe(this))
            {
                float d = Vector3.Distance(u.transform.localPosition, transform.localPosition);
                if (hited == null || d < minDis)
                {
                    hited = u;
                    minDis = d;
                }
            }
        }

        if (hited != null)
        {
            hited.Behurt(null, dmg, transform.localPosition, isflipx, true);
            RemoveMe(0);
        }
        else
        {
            if (_dt > 2)
                RemoveMe(0f);
        }
    }


    void RemoveMe(float delay)
    {
        _dt = -1;
        Destroy(gameObject, delay);
    }
}
