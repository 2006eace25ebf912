/*
 * Configures a melee zombie that moves with pounce animations and replaces the base melee target
 * search with a tiered scan of GBattle.instance.units. Units outside the battle area are ignored
 * on every pass. The first pass returns a roadblock at once and otherwise scores ordinary enemies.
 * Miners are searched next and towers last, and each later pass runs only if the earlier ones
 * found nothing. The Hit animation event deals atk minus target def.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;
using WB01.GD;

public class GZombie_Dog : GUnit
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
        aiData.animRun = anim_Pounce;
        aiData.animWalk = anim_Pounce_Walk;
        aiData.animDeath = UnityEngine.Random.Range(0, 100) < 50 ? anim_Death1 : anim_Death2;
        // Knockback uses the flip variant of the fall animation.
        aiData.animStrikeFly = anim_Fall_Flip;
        aiData.animStandUp = anim_Stand;

        aiData.animDeath_ArrowL = "Zombie-Headshot";
        aiData.animDeath_ArrowR = "Zombie-Headshot-Forward";
        aiData.animDeath_SpearL = "Zombie-Headshot_Spearton";
        aiData.animDeath_SpearR = "Zombie-Headshot-Forward_Spearton";
        aiData.canBlock = false;
        aiData.isCloser = true;
        SetSlot("武器", -1);
        SetSlot("副手", -1);
    }

    /// <summary>
    /// Result is a roadblock, the best-scoring enemy, the nearest miner or the nearest tower, in
    /// that order of preference, or null.
    /// </summary>
    protected override GUnit AI_近战搜索目标()
    {
        if (!IsInBattleArea(gameObject)) //如果当前位置不在战斗区域 则不攻击 
        {
            return null;
        }

        GUnit target = null;
        Vector3 selfP = transform.localPosition;
        // minDistance matters only once target is set; the target == null test lets the first
        // qualifying unit win whatever its score.
        float minDistance = 0f;
        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            GUnit enemy = GBattle.instance.units[i];
            if (!IsInBattleArea(enemy.gameObject)) //如果目标位置 不在战斗区域 不攻击
            {
                continue;
            }
            // This test comes before the team and death checks, so the first roadblock in the
            // battle area is returned whatever its team, distance or state.
            if (enemy is GRoadblock) //如果是路障 拆
            {
                return enemy;
            }
            else if (enemy is GMiner) 
            { 
                // Miners are left to the second pass and towers to the third; neither is scored in
                // this loop.
                continue;
            }
            else if (enemy is GTower)
            {
                continue;
            }
            if (enemy.gd.team == gd.team || enemy.IsDead())
            {
                continue;
            }
            Vector3 enemyP = enemy.transform.localPosition;
            // Only the horizontal gap is tested against scanRange, and the vertical offset is
            // added afterwards, so a unit just inside the range can score above it.
            float d = Mathf.Abs(selfP.x - enemyP.x);

            if (d > gd.scanRange)//超出扫描范围
            {
                continue;
            }

            // Lower scores win. For example, an archer 6 away in x and 2 in y on the same
            // formation row scores 6 + 2 - 5 - 20 = -17.
            d += Mathf.Abs(enemyP.y - selfP.y) * 1;
            if (enemy.formationPos.y == formationPos.y)//相同行的优先
            {
                d -= 5f;
            }

            // A GWizard gets the same 20 bonus as a GArcher, which outweighs the 5 for sharing a
            // row.
            if (enemy is GArcher || enemy is GWizard) //射手优先
            {
                d -= 20f;
            }

            if (enemy is GMiner) //矿工优先
            {
                d -= 10f;
            }

            if (d < minDistance || target == null)
            {
                target = enemy;
                minDistance = d;
            }
        }

        // Second pass: enemy miners within scanRange, nearest by x plus y distance, with no
        // priority bonuses.
        if (target == null)
        {
            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                GUnit enemy = GBattle.instance.units[i];
                if (!IsInBattleArea(enemy.gameObject)) //如果目标位置 不在战斗区域 不攻击
                {
                    continue;
                }
                if (enemy is GMiner)
                {
                    if (enemy.gd.team == gd.team || enemy.IsDead())
                    {
                        continue;
                    }
                    Vector3 enemyP = enemy.transform.localPosition;
                    float d = Mathf.Abs(selfP.x - enemyP.x);

                    if (d > gd.scanRange)//超出扫描范围
                    {
                        continue;
                    }

                    d += Mathf.Abs(enemyP.y - selfP.y) * 1;
   
                    // minDistance still holds 0 from the first pass, which is fine only because
                    // target is null here, so the first miner found is taken.
                    if (d < minDistance || target == null)
                    {
                        target = enemy;
                        minDistance = d;
                    }
                }
            }
        }

        // Third pass scores enemy towers the same way; target is null on entry, so the first
        // in-range tower is taken before any comparison.
        if (target == null)
        {
            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                GUnit enemy = GBattle.instance.units[i];
                if (!IsInBattleArea(enemy.gameObject)) //如果目标位置 不在战斗区域 不攻击
                {
                    continue;
                }
                if (enemy is GTower)
                {
                    if (enemy.gd.team == gd.team || enemy.IsDead())
                    {
                        continue;
                    }
                    Vector3 enemyP = enemy.transform.localPosition;
                    float d = Mathf.Abs(selfP.x - enemyP.x);

                    if (d > gd.scanRange)//超出扫描范围
                    {
                        continue;
                    }

                    d += Mathf.Abs(enemyP.y - selfP.y) * 1;

                    if (d < minDistance || target == null)
                    {
                        target = enemy;
                        minDistance = d;
                    }
                }
            }
        }

        return target;
    }



    /// <summary>
    /// Turns to face the target before starting the attack animation at attack speed; damage comes
    /// later from the Hit event.
    /// </summary>
    public override void AI_Enter_攻击()
    {
        LookUnit(aiData.atkTarget.gameObject);
        string anim = UnityEngine.Random.Range(0, 100) < 50 ? anim_Atk1 : anim_Atk1;
        PlayAnim(anim, gd.atkSpd, -1, 0.2f);
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        switch (eventObject.name)
        {
            case "Hit":
                // Checked when the event fires; damage is flat atk minus def, for example 10 - 3 =
                // 7.
                if (aiData.atkTarget != null && gameObject.activeSelf && CanAttack(null, 1.0f, false) && !aiData.atkTarget.IsDead())
                {
                    int dmg = gd.atk - aiData.atkTarget.gd.def;
                    aiData.atkTarget.Behurt(this, dmg, transform.localPosition, IsFlipX(), true);
                }
                break;
        }
    }
}
