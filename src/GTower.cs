/*
 * A team's base unit, set up without GUnit.InitData. InitData reads upgrade levels for payout
 * size, hp and scale, and places the walls on the tower's side of the field. Update pays gold on a
 * 10-second countdown until the battle ends or Die disables the component. SyncZ extends the depth
 * sync to each wall. Behurt and AI_思考 check the 加固雕像 item duration on every call, and only for
 * team 0.
 */
using DG.Tweening;
using DG;
using DragonBones;
using GProtocol;
using UnityEngine;
using Gamekit2D;
using WB01;

/// <summary>
/// Home base: cannot be pushed, pays its team gold every 10 seconds, grows with its health upgrade,
/// and while item 5 is active our base takes no damage and regains 1% of max hp per second.
/// </summary>
public class GTower : GUnit
{
    /// <summary>
    /// Walls moved in InitData to x -5.5 for team 0 or 5.5 otherwise, and depth-synced along with
    /// the tower.
    /// </summary>
    public SyncZ[] walls;

    public GTower()
    {
    }
    
    /// <summary>
    /// Fractional heal carried between frames by AI_思考.
    /// </summary>
    float healRemainder;
    /// <summary>
    /// Gold per payout. InitData adds 20 per output upgrade level, so level 2 pays 60.
    /// </summary>
    int goldPer10 = 20;
    /// <summary>
    /// Seconds left until the next payout.
    /// </summary>
    float payoutCountdown = 10;
    
    public override void InitData(WB01.GD.GD_Unit gd)
    {
        // gd and a fresh AIData are set directly instead of calling base.InitData.
        this.gd = gd;
        aiData = new AIData();
        
        canBePush = false;

        var lv = GetUnitLv(技能.基地_产出);
        goldPer10 += lv * 20;

        lv = GetUnitLv(技能.基地_生命);
        var baseHp = gd.hpMax;
        Debug.Log("最大生命值" + baseHp);
        // Each health level adds 50% of hpMax and 10% of size: level 2 on 1000 hp gives +1000 hp
        // and 1.2 times the scale.
        gd.hpMaxPlus = (int) (baseHp * lv * 0.5);
        float scaleLv = 1 + lv * 0.1f;
        transform.localScale *= scaleLv;

        aiData.animDeath = "death";
        for (var i = 0; i < walls.Length; i++)
        {
            var pos = walls[i].transform.localPosition;
            pos.x = gd.team == 0 ? -5.5f : 5.5f;
            walls[i].transform.localPosition = pos;
        }
        SetSlotBySkillLv(技能.基地_产出, gd.sd.skinName, "皇冠");
    }

    // 不能计入移动限制 会导致分批出兵顺序排错
    public override void SetOnPosion(bool val)
    {
    }

    void OnceSyncZ(Transform trs)
    {
        Vector3 targetPos = trs.position;
        targetPos.z = targetPos.y;
        trs.position = targetPos;

        // Scale is 0.7 at y 3 and grows by 0.1 per unit lower, reaching 1.0 at y 0. Dividing by
        // the parent's lossyScale.x cancels the parent's scale, and team 1 mirrors x.
        float normalizeY = (3.0f - targetPos.y) * 0.3f / 3.0f + 0.7f;
        float globalScale = trs.parent == null ? 1.0f : trs.parent.lossyScale.x;
        float globalScaleReverse = 1.0f / globalScale;
        Vector3 targetScale = Vector3.one * globalScaleReverse * normalizeY;
        targetScale.x = gd.team == 0 ? targetScale.x : -targetScale.x;
        trs.localScale = targetScale;
    }
    
    public override void SyncZ()
    {
        base.SyncZ();
        for (var i = 0; i < walls.Length; i++)
        {
            OnceSyncZ(walls[i].transform);
        }
    }

    public override void Die()
    {
        if (title != null)
        {
            title.gameObject.SetActive(false);
        }
        gd.hp = 0;
        GBattle.instance.RemoveUnit(this);
        PlayAnim(aiData.animDeath, 1, 1, 0.2f);
        // Disabling the component stops Unity from calling Update, which ends the payouts.
        enabled = false;
        GSpritesData.CreateEff(3, transform.parent, transform.localPosition);
    }
    
    public override void Update()
    {
        if (GBattle.IsBattleEnd())
            return;
        base.Update();

        // The payout happens on the first frame after the countdown reaches 0, and the countdown
        // then restarts at 10.
        if (payoutCountdown > 0)
        {
            payoutCountdown -= Time.deltaTime;
        }
        else
        {
            payoutCountdown = 10f;
            int addGold = goldPer10;
            // Team 0 gets 50 more per payout when MainData.role.TimeShizhongJian is at least 300.
            if (MainData.role.TimeShizhongJian >= 300 && gd.team == 0)
            {
                addGold += 50;
            }
            
            GBattle.instance.PopText("+" + addGold, transform.localPosition + Vector3.up * 3.75f * transform.localScale.y, Color.yellow);
            GBattle.instance.gd.teamDict[gd.team].gold += addGold;
        }
    }

    public override bool CheckHeadShot(Vector3 hitPos)
    {
        return false;
    }
    
    public override bool CheckBackHit(bool isTargetFlipX)
    {
        return false;
    }

    public override void Behurt(GUnit atker, float dmg, Vector3 hitPos, bool isAtkerFlipX, bool isArrow,
        float arrowRateForStatus = 1, bool mustBackHit = false, bool mustHeadShot = false)
    {
        // Hits on a dead base are ignored.
        if (IsDead())
        {
            return;
        }

        // Item 5 makes our base take no damage at all.
        if (gd.team == 0 && GBattle.instance.GetItemDuration((int)物品.加固雕像) > 0)
        {
            return;
        }

        base.Behurt(atker, dmg, hitPos, isAtkerFlipX, isArrow, arrowRateForStatus, false, false);
    }
    
    public override void AI_思考()
    {
        // Replaces the whole thinking step: the base only heals, and only while alive.
        if (IsDead())
        {
            return;
        }

        if (gd.team == 0 && GBattle.instance.GetItemDuration((int)物品.加固雕像) > 0)
        {
            // Heals 1% of max hp per second; fractions build up in healRemainder and only whole
            // points are added, so 0.4 per frame adds 1 on the third frame and keeps 0.2.
            healRemainder += Time.deltaTime * gd.hpMax * 0.01f;
            if (healRemainder > 1)
            {
                var addHp = (int) healRemainder;
                healRemainder -= addHp;
                gd.hp = Mathf.Min(gd.hp + addHp, gd.hpMax);
            }
        }
    }
}
