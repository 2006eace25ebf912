/*
 * Swordsman variant that handles the animation "Hit" event itself. It deals attack minus defence
 * normally, and a flat 30 plus a sideways push while in the 技能 state. Every other event goes to
 * GSwordman.
 */
using DragonBones;
using UnityEngine;

public class GSwordman_100 : GSwordman
{
    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        // The Hit event is handled here alone, in place of GSwordman's strike, so it lands once.
        if (eventObject.name != "Hit") base.HandlerEvent(type, eventObject);
        switch (eventObject.name)
        {
            case "Hit":
                // Under user control the target is refreshed at the moment of the hit.
                if (IsControlByUser()) GetClosestTarget();
                if (aiData.atkTarget != null && gameObject.activeSelf && CanAttack())
                {
                    // For example atk 20 against def 5 gives 15. The value is not clamped.
                    int dmg = gd.atk - aiData.atkTarget.gd.def;
                    if (sm.curState == AIState.技能)
                    {
                        dmg = 30;
                        // Pushes along x away from the swordsman by 5 units, with no vertical
                        // part.
                        Vector2 pushDir = new Vector2(aiData.atkTarget.transform.localPosition.x > transform.localPosition.x ? 1 : -1, 0f);
                        aiData.atkTarget.PushIt(pushDir * 5, 0f);
                    }
                    // Beyond the defaults, this passes isArrow true and mustBackHit true.
                    aiData.atkTarget.Behurt(this, dmg, transform.localPosition, IsFlipX(), true, 1f, true, false);
                    if (aiData.atkTarget.IsDead() && IsControlByUser())
                    {
                        GAchievement.FireAchievement(GAchievement.成就.剑士首胜);
                    }
                }
                break;
        }
    }
}
