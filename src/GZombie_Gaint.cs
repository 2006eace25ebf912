/*
 * Configures a large melee zombie with a 3-unit attack range and five times the base friction. It
 * never casts skills and never takes head-shots. Knockback is reduced to a push without its upward
 * part. The Hit animation event deals atk minus target def to the current attack target.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;
using WB01.GD;

public class GZombie_Gaint : GUnit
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
        aiData.isCloser = true;
        SetSlot("武器", -1);
        SetSlot("副手", -1);
        // Assigned after base.InitData, so these replace whatever the base set; friction is
        // scaled, for example 0.2 becomes 1.0.
        atkRange = 3f;
        摩擦力 *= 5f;
    }

    public override void BeStrikeFly(UnityEngine.Vector3 power, float fixZ = 0f)
    {
        // Zeroing y leaves only the x and z parts for PushIt, so power (4, 6, 0) becomes (4, 0,
        // 0).
        power.y = 0f;
        PushIt(power, fixZ);
    }

    protected override bool CanCastSkill()
    {
        // Returning false makes every skill-cast check report that this unit can't cast.
        return false;
    }

    public override bool CheckHeadShot(Vector3 hitPos)
    {
        // No hit position counts as a head-shot.
        return false;
    }

    public override void AI_Enter_攻击()
    {
        LookUnit(aiData.atkTarget.gameObject);
        // Even chance between the two upright attack animations.
        string anim = UnityEngine.Random.Range(0, 100) < 50 ? anim_Atk1 : anim_Atk2;
        PlayAnim(anim, gd.atkSpd, -1, 0.2f);
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        switch (eventObject.name)
        {
            case "Hit":
                // Checked when the event fires, so a target that died mid-swing takes no damage.
                if (aiData.atkTarget != null && gameObject.activeSelf && CanAttack(null, 1.0f, false) && !aiData.atkTarget.IsDead())
                {
                    int dmg = gd.atk - aiData.atkTarget.gd.def;
                    aiData.atkTarget.Behurt(this, dmg, transform.localPosition, IsFlipX(), true);
                }
                break;
        }
    }
}
