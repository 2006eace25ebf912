/*
 * Flies a projectile straight at a followed unit in the x-y plane at 10 units per second. On
 * arrival it sets that unit's team to its own, spawns an effect there and destroys itself. It also
 * destroys itself once the target is gone or dead.
 */
using UnityEngine;

public class GEnchantment_Arrow : GActor
{
    public GUnit target;
    float spd = 10;
    int team;

    public void Setup(GUnit followTarget, int team)
    {
        target = followTarget;
        this.team = team;
    }

    public override void Update()
    {
        base.Update();

        if (target == null || target.IsDead())
        {
            RemoveMe();
            return;
        }

        float step = spd * Time.deltaTime;
        Vector3 self = transform.position;
        Vector3 targetPos = target.transform.position;
        self.z = 0;
        targetPos.z = 0;
        // Arrival counts as soon as the remaining gap is smaller than one frame's step, so the
        // projectile snaps onto the target instead of overshooting it.
        if (Vector3.Distance(self, targetPos) < step)
        {
            target.gd.team = team;
            transform.position = target.transform.position;
            RemoveMe();
            GSpritesData.CreateEff(11, target.transform.parent, target.transform.localPosition);
        }
        else
        {
            Vector3 dir = targetPos - self;
            dir.Normalize();
            transform.position = self + dir * step;
        }
    }

    void RemoveMe()
    {
        enabled = false;
        GameObject.Destroy(gameObject);
    }
}
