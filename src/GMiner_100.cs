/*
 * Miner variant that dodges half of incoming hits and drives its own state choice each think step.
 * While OnGuide is set it only walks to a point just below the left tower. Otherwise it releases a
 * depleted mine, lets AI_Mine set moveDest in the three listed AI modes, picks moving or mining
 * over standing, and then calls PutMine.
 */
using UnityEngine;
using WB01;

public class GMiner_100:GMiner
{
    public override void Behurt(GUnit atker, float dmg, Vector3 hitPos, bool isAtkerFlipX, bool isArrow = true, float arrowRateForStatus = 1,
        bool mustBackHit = false, bool mustHeadShot = false)
    {
        // On the other half of rolls no damage is applied, and a floating text is shown 1.5 units
        // above the unit instead.
        if (Random.Range(0, 100) < 50)
        {
            base.Behurt(atker, dmg, hitPos, isAtkerFlipX, isArrow, arrowRateForStatus);
        }
        else
        {
            GBattle.instance.PopTextHurt("闪避", transform.localPosition + Vector3.up * 1.5f);
        }
    }

    public override void AI_思考()
    {
        if (IsControlByUser()) return;
        aiData.nextState = AIState.站立;
        if (OnGuide)
        {
            // Only x and y are compared here, so a difference in z alone does not trigger
            // movement.
            moveDest = GBattle.instance.TowerL.transform.localPosition + Vector3.down;
            if (moveDest.x != transform.localPosition.x || moveDest.y != transform.localPosition.y)
            {
                aiData.nextState = AIState.移动;
            }
            if (sm.curState != aiData.nextState)
            {
                sm.ChangeState(aiData.nextState);
            }
            return;
        }
        // A mine with no count left is released, so AI_Mine is free to choose another.
        if (onMine != null && onMine.mineCount <= 0)
        {
            onMine.RemoveMiner(this);
            onMine = null;
        }
        switch (GBattle.aiMode[gd.team])
        {
            case GBattle.AIMode.待命:
            case GBattle.AIMode.进攻:
            case GBattle.AIMode.防守:
                AI_Mine();
                break;
        }
        // Here the full Vector3 is compared, so z counts too.
        if (moveDest != transform.localPosition)
        {
            aiData.nextState = AIState.移动;
        }
        // Checked after the move test, so mining overrides moving.
        if (onMining)
        {
            aiData.nextState = AIState.技能;
        }
        if (sm.curState != aiData.nextState)
        {
            sm.ChangeState(aiData.nextState);
        }
        PutMine();
    }
}
