/*
 * Archer variant. A user-triggered shot is allowed when StateEnableUserControl passes or the unit
 * is in AIState.攻击, and it deals triple attack. Arrows set up through SetupArr get an even chance
 * of mushHeadShot.
 */
using DragonBones;
using UnityEngine;

public class GArcher_100 : GArcher
{
    public override void UserShoot()
    {
        if (!StateEnableUserControl() && sm.curState != AIState.攻击) {
            return;
        }
        Vector3 startPos = transform.localPosition + Vector3.up * 1.16f;
        var arr =  Instantiate(arrow, startPos, Quaternion.identity, transform.parent);
        arr.Setup(true, gd.atk * 3, 0, transform.localPosition.y, _arc, _power, startPos,
            0.3f);
    }

    protected override void SetupArr(GArrow arr, Vector3 startPos, Vector3 endPos)
    {
        base.SetupArr(arr, startPos, endPos);
        // The integer Range(0, 100) yields 0 to 99, so values 0 to 49 (exactly half) set the flag.
        arr.mushHeadShot = UnityEngine.Random.Range(0, 100) < 50;
    }
}
