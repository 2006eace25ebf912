/*
 * Configures a ranged zombie with a 15-unit attack range that fires a copy of the arrow prefab
 * when its attack animation raises the Hit event. Shoot aims at the target's current position
 * raised by a height offset. The aim is shifted by a lead taken from the target's movement since
 * prevPos, scaled by the horizontal gap between the two units.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;
using WB01.GD;
public class GZombie_Poison : GUnit
{
    #region anims
    string anim_Atk1 = "Zombie-Attack1";
    string anim_Atk2 = "Zombie-Attack2";
    string anim_Death1 = "Zombie-Death1";
    string anim_Death2 = "Zombie-Death2";
    string anim_Deathinto_Crawl = "Zombie-Deathinto-Crawl";
    string anim_Crawl = "Zombie-Crawl";
    string anim_Crawl_Death = "Zombie-Crawl-death";
    string anim_Crawl_Stand = "Zombie-Idle";
    string anim_Crawl_Atk1 = "Zombie-Crawler-Attack1";
    string anim_Crawl_Atk2 = "Zombie-Crawler-Attack2";
    string anim_Rise_Up_Crawl = "Zombie-Rise-Up";
    string anim_Fall = "Zombie-Generic-Fall";
    string anim_Fall_Flip = "Zombie-Generic-Fall-Flip";
    string anim_Kai_Stand = "Zombie-Kai-Stand";
    string anim_Kai_Summon = "Zombie-Kai-Summon";
    string anim_Kai_Walk2 = "Zombie-Kai-Walk2";
    string anim_Pounce = "Zombie-Pounce";
    string anim_Pounce_Walk = "Zombie-Pounce-Walk";
    string anim_Rise_Up_Stand = "Zombie-Rise-Up-Stand";
    string anim_Spearton_Atk1 = "Zombie-Spearton-Attack1";
    string anim_Spearton_Stand = "Zombie-Spearton-Stand";
    string anim_Stand = "Zombie-Stand";
    string anim_Walk = "Zombie-Walk";
    string anim_Walk2 = "Zombie-Walk2";
    #endregion

    public GArrow arrow;
    public const float 提前量 = 6;
    public override void InitData(GD_Unit gd)
    {
        base.InitData(gd);

        aiData.animStand = anim_Stand;
        aiData.animRun = anim_Walk;
        aiData.animWalk = anim_Walk;
        aiData.animDeath = UnityEngine.Random.Range(0, 100) < 50 ? anim_Death1 : anim_Death2;
        aiData.animStrikeFly = anim_Fall;
        aiData.animStandUp = anim_Stand;
        aiData.animDeath_ArrowL = "Zombie-Headshot";
        aiData.animDeath_ArrowR = "Zombie-Headshot-Forward";
        aiData.animDeath_SpearL = "Zombie-Headshot_Spearton";
        aiData.animDeath_SpearR = "Zombie-Headshot-Forward_Spearton";
        aiData.canBlock = false;
        aiData.isCloser = false;
        atkRange = 15f;
        SetSlot("武器", -1);
        SetSlot("副手", -1);
    }

    public override void AI_Enter_攻击()
    {
        LookUnit(aiData.atkTarget.gameObject);
        PlayAnim(anim_Atk1, gd.atkSpd, -1, 0.2f);
    }

    public void Shoot()
    {
        // No arrow is fired if the target was cleared before the Hit event.
        if(aiData.atkTarget == null)
        {
            return;
        }
        // Facing the same way halves the divisor to 3, which doubles the lead; facing opposite
        // ways uses 6.
        float leadDivisor = IsFlipX() == aiData.atkTarget.IsFlipX() ? 提前量 * 0.5f : 提前量;
        // prevPos minus the current position points against the target's motion, so subtracting
        // its x below through Vector3.left moves the aim ahead of the target.
        Vector3 dir = aiData.atkTarget.prevPos - aiData.atkTarget.transform.localPosition;
        // The lead grows with the horizontal gap: a 12-unit gap with divisor 6 gives a vector of
        // length 2, whose x part becomes the shift.
        Vector3 addDir = dir.normalized * Mathf.Abs(transform.localPosition.x - aiData.atkTarget.transform.localPosition.x) / leadDivisor;

        float addx = addDir.x;
        // Within 5 units horizontally no lead is applied.
        if(Mathf.Abs(transform.localPosition.x - aiData.atkTarget.transform.localPosition.x) < 5)
        {
            addx = 0;
        }
        Vector3 startPos = this.transform.localPosition + Vector3.up * 1.16f;
        // Aim height scales with this unit's x scale, for example 1.7 at scale 1 or 3.4 at scale
        // 2.
        Vector3 endPos = aiData.atkTarget.transform.localPosition+ Vector3.up * 1.7f* transform.localScale.x + Vector3.left * addx;

        GArrow arr = GameObject.Instantiate(arrow, startPos, Quaternion.identity, transform.parent);
        // Setup receives the target's current y separately from endPos, along with attack, team
        // and the status-damage rate.
        arr.Setup(false, gd.atk, gd.team, aiData.atkTarget.transform.localPosition.y, startPos, endPos,gd.sd.dmgRateForStatus, 0.1f);
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        switch (eventObject.name)
        {
            case "Hit":
                Shoot();
                break;
        }
    }
}
