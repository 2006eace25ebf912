/*
 * Runs one battlefield unit: its AI state machine, movement, targeting, damage, death, and a mode
 * in which the player steers it directly. Each frame, Update ticks poison and cooldowns. For
 * AI-driven units it then resets aiData.nextState, runs the mode, block and draw checks, and lets
 * AI_思考 choose a destination, a target and a next state, before sm.Update runs the handlers
 * registered for the current state. Walking goes through MoveTo and UpdateMove toward _moveDest,
 * while knockback goes through PushIt and FixedUpdate with their own gravity and friction.
 * Animation completion events arrive in HandlerEvent, which ends attack, skill, knockdown and
 * death states and hands control back to thinking or to the user. Shared battle state lives in
 * GBattle.instance: the units list, both towers, item timers, arrows and the single
 * userControlUnit.
 */
using System;
using DragonBones;
using UnityEngine;
using UnityEngine.Events;
using WB01.GD;

/// <summary>
/// Update reads aiData and gd without null checks, so InitData has to run before the first Update.
/// </summary>
public class GUnit : GActor
{
    /// <summary>
    /// States for sm. InitData registers handlers for only some of them; 思考 and 从地下爬出来 get none
    /// here, and thinking runs from Update whenever Can思考 allows it.
    /// </summary>
    public enum AIState
    {
        思考,
        站立,
        攻击,
        移动,
        技能,
        死亡,
        拉弓,
        拉弓_Hold,
        装弹,
        击飞,
        爬起来,
        从地下爬出来,
    }
    
    public Vector2 halfSize = Vector2.one;

    /// <summary>
    /// Per-unit data: team, hp, hpMax, spd, cooldowns and the static record sd. Team is 0 or 1 for
    /// the two sides, and the targeting and movement code gives team -1 special handling.
    /// </summary>
    public GD_Unit gd;

    [HideInInspector]
    public Vector2Int formationPos = Vector2Int.zero; // 基于存活队员的坐标
    [HideInInspector]
    public Vector3 moveDest = Vector3.zero;
    private Vector3 _moveDest = Vector3.zero;
    /// <summary>
    /// When false, UpdateMove does not turn the unit. Only the five-argument MoveTo sets it, so the
    /// last value it wrote stays in effect through later three-argument calls.
    /// </summary>
    private bool _lookAtDest = true;
    protected float atkRange = 2f; // 按结块算
    /// <summary>
    /// Multiplied by the unit's x scale when copied into aiData.sklRange.
    /// </summary>
    protected float sklRange = 5f;
    /// <summary>
    /// Largest vertical gap at which CanAttack and GetClosestTarget accept a target.
    /// </summary>
    protected float shootRangeY = 0.2f;

    /// <summary>
    /// Health and mining bars. InitTitle moves them under a shared root and SyncZ keeps them over
    /// the unit.
    /// </summary>
    public UITitle title;
    public Vector3 offsetTitlePos;
    public Vector3 baseTitleScale;
    /// <summary>
    /// Recorded by each MoveTo call. UpdateMove reads _moveSpd every frame.
    /// </summary>
    private float _moveSpd;
    private string _anim2;
    private string _markname;
    private bool _dontStand;

    /// <summary>
    /// Local position taken each Update before the AI runs, so it holds the position from before
    /// this frame's movement.
    /// </summary>
    public Vector3 prevPos = Vector3.zero;

    [HideInInspector]
    public AIData aiData;
    [HideInInspector]
    public SimpleStateMachine<AIState> sm = new SimpleStateMachine<AIState>();
    [HideInInspector]
    public UIBattle_UserInterface userInterface;

    private bool clickMe = false;
    private Vector2 mouseDownPos;

    public bool onPoison = false;
    public GameObject effOnPosion;

    /// <summary>
    /// Set by Behurt and read by AI_Enter_死亡 to pick a death animation. Behurt clears all four at
    /// the start of every hit, so only the last hit counts.
    /// </summary>
    protected bool isHeadShot_ArrowL = false; // 向左射箭的爆头
    protected bool isHeadShot_SpearL = false;
    protected bool isHeadShot_ArrowR = false;
    protected bool isHeadShot_SpearR = false;

    /// <summary>
    /// Countdown to the next poison tick. It starts at 0, so the first tick lands on the first
    /// poisoned frame.
    /// </summary>
    private float _prevPoisonTime;

    [HideInInspector]
    public Vector3 offsetPos; // 突击的站位偏移，比方骑兵的队列攻击时，会插缝

    public bool passHit; // 是否穿透攻击和技能

    /// <summary>
    /// Set on deletion and when a knockdown ends. HandlerEvent clears it when a standing, attack,
    /// skill or getting-up animation completes. While set, StateEnableUserControl refuses input.
    /// </summary>
    protected bool lockUserControl;

    /// <summary>
    /// Body slots dressed by InitData. A missing slot here logs an error.
    /// </summary>
    private string[] partList = new string[]
    {
        "头", 
        "左上臂", 
        "左下臂", 
        "右上臂", 
        "右下臂", 
        "上半身", 
        "左大腿", 
        "下半身", 
        "左小腿", 
        "右大腿", 
        "右小腿", 
        "左脚", 
        "右脚",
    };
    
    /// <summary>
    /// Equipment slots dressed by InitData. A missing slot here is skipped without an error.
    /// </summary>
    private string[] partList2 = new string[]
    {
        "胸甲", 
        "头盔", 
        "左肩胛", 
        "左护腕", 
        "右肩胛", 
        "右护腕", 
        "武器", 
        "箭袋", 
        "裙摆", 
        "斗篷", 
        "披风", 
        "盾", 
        "布袋"
    };

    /// <summary>
    /// Remaining delay before this unit adopts a changed team AI mode. It starts at 0, so the first
    /// change is taken on the frame it is seen.
    /// </summary>
    private float _delayChangeMode;

    /// <summary>
    /// Margin past each tower. It limits how far movement can push outward and, plus 0.5, forms the
    /// bounds in IsInBattleArea.
    /// </summary>
    private float safeDistance = 3f;
    
    /// <summary>
    /// Hides both bars until damage or mining shows them. It records the title's local offset and
    /// scale before reparenting, so the values stay relative to the unit; SyncZ rebuilds the
    /// title's world position from them.
    /// </summary>
    public virtual void InitTitle(UnityEngine.Transform titleRoot)
    {
        {
            if (title != null)
            {
                title.hp.gameObject.SetActive(false);
                title.wk.gameObject.SetActive(false);
                offsetTitlePos = title.transform.localPosition;
                baseTitleScale = title.transform.localScale;
                title.transform.parent = titleRoot;
            }
        }
    }

    /// <summary>
    /// Empty hook. InitData calls it when gd.sd.equipSklLvUp is 1.
    /// </summary>
    public virtual void EquipSkill()
    {
        
    }

    /// <summary>
    /// Besides the base depth sync, keeps the title sized and placed with the unit after moves,
    /// pushes and scale changes.
    /// </summary>
    public override void SyncZ()
    {
        base.SyncZ();
        
        if (title != null)
        {
            // A unit at x scale 1.5 with a base title scale of 1 gets a title at 1.5.
            title.transform.localScale = transform.localScale.x * baseTitleScale;
            // Vector3 converts to Vector4 with w = 0, so this product applies only rotation and
            // scale to the offset. The next line adds the translation.
            Vector3 worldPos = transform.localToWorldMatrix * offsetTitlePos;
            worldPos += transform.position;
            // Fixed depth for every title, independent of the unit's own z.
            worldPos.z = -1500f;
            title.transform.position = worldPos;
        }
    }
    
    /// <summary>
    /// Advances one frame toward _moveDest. The unit turns to face the move, and tower limits and
    /// the vertical clamp apply.
    /// </summary>
    protected virtual void UpdateMove()
    {

        Vector3 prevPos = transform.localPosition;
        Vector3 prevPosZero = prevPos;
        prevPosZero.z = 0;
        // _moveDest always has z 0, so the current position is flattened the same way before
        // comparing. Without this, the arrival test would never match.
        if (prevPosZero == _moveDest)
        {
            return;
        }
        
        Vector3 dir = _moveDest - prevPosZero;
        dir.Normalize();
        // For team 0 miners, the golden hoe item raises speed by half while its timer runs.
        if (GBattle.instance.GetItemDuration((int)物品.黄金锄头) > 0 && this is GMiner && gd.team == 0)
        {
            dir *= _moveSpd * 1.5f * Time.deltaTime;
        }
        else
        {
            // For example, spd 3 at a deltaTime of 0.02 gives a step of length 0.06 along the
            // normalized direction.
            dir *= _moveSpd * Time.deltaTime;
        }
        // Vertical motion runs at half speed. A diagonal step of 0.06 split evenly becomes about
        // 0.042 across and 0.021 up.
        dir.y *= 0.5f;
        
        if (dir.x != 0 && _lookAtDest)
        {
            SetFlipX(dir.x < 0);
        }

        // Compares the step length with the remaining distance so the final step lands exactly on
        // the destination and does not overshoot.
        float dis = Vector3.Distance(Vector3.zero, dir);
        float disDest = Vector3.Distance(prevPosZero, _moveDest);

        Vector3 pos = transform.localPosition;
        
        // 作弊代码，用户带队时，可以接近塔
        if (IsControlByUser())
        {
            // A user-steered unit cannot move outward past safeDistance beyond either tower. It
            // also cannot move right once within 2 units to the left of any team -1 unit.
            if (pos.x < GBattle.instance.TowerL.transform.localPosition.x - safeDistance && dir.x < 0)
            {
                dir.x = 0;
            }
            else if (pos.x > GBattle.instance.TowerR.transform.localPosition.x + safeDistance && dir.x > 0)
            {
                dir.x = 0;
            }

            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                GUnit other = GBattle.instance.units[i];
                if (other.gd.team == -1)
                {
                    if (pos.x > other.transform.localPosition.x - 2 && dir.x > 0)
                    {
                        dir.x = 0;
                    }
                }
            }
        }
        else if (pos.x < GBattle.instance.TowerL.transform.localPosition.x - safeDistance && dir.x < 0 && gd.team == 1)
        {
            dir.x = 0;
        }
        else if (pos.x > GBattle.instance.TowerR.transform.localPosition.x + safeDistance && dir.x > 0 && gd.team == 0)
        {
            dir.x = 0;
        }

       
        
        if (dis < disDest)
        {
            pos += dir;
        }
        else
        {
            // Snapping to _moveDest is what lets the exact-equality arrival checks in AI_Update_移动
            // and AI_思考 succeed.
            pos = _moveDest;
        }
        
        // Keeps every walking unit inside the ground band 0.2 to 4 on y.
        pos.y = Mathf.Clamp(pos.y, 0.2f, 4f);
        
        
        transform.localPosition = pos;
    }

    /// <summary>
    /// Converts move speed into animation playback speed, so spd 6 plays the run animation at 2x.
    /// </summary>
    private float MovePlayScale(float spd)
    {
        return spd / 3;
    }


    /// <summary>
    /// Creates the poison effect once and destroys it when poison ends. Repeated true calls reuse
    /// the existing effect.
    /// </summary>
    public virtual void SetOnPosion(bool val)
    {
        if (val)
        {
            onPoison = true;
            if (effOnPosion == null)
            {
                effOnPosion = GSpritesData.CreateEff(9, transform, Vector3.zero);
            }
        }
        else
        {
            onPoison = false;
            if (effOnPosion != null)
            {
                Destroy(effOnPosion);
                effOnPosion = null;
            }
        }
    }

    /// <summary>
    /// A null animName leaves the current animation playing and records _dontStand. The immediate
    /// UpdateMove call means the unit moves on the same frame the call is made.
    /// </summary>
    public void MoveTo(Vector3 pos, float spd, string animName)
    {
        _dontStand = animName == null;
        
        _moveDest.x = pos.x;
        _moveDest.y = pos.y;
        _moveDest.z = 0;
        _moveSpd = spd;
        _anim2 = null;
        _markname = null;
        if(animName != null)
        {
            PlayAnim(animName, MovePlayScale(spd), -1, 0.2f);
        }
        UpdateMove();
    }
    
    /// <summary>
    /// Plays anim1 layered over anim2 on the markname slot group, for example block or draw over a
    /// walk. It also sets whether the unit turns toward the destination.
    /// </summary>
    public void MoveTo(Vector3 pos, float spd, string anim1, string anim2, string markname, bool lookAtDest = true)
    {
        _dontStand = false;
        _moveDest.x = pos.x;
        _moveDest.y = pos.y;
        _moveDest.z = 0;
        _moveSpd = spd;
        _lookAtDest = lookAtDest;
        _anim2 = anim2;
        _markname = markname;
        PlayAnim(anim1, anim2,markname,0.2f,1,MovePlayScale(spd));
        UpdateMove();
    }

    /// <summary>
    /// Same-team arrows never hit. An arrow launched more than 0.5 above or below the unit's ground
    /// line misses. Otherwise it hits when it is within half the scaled width horizontally and less
    /// than the scaled height above the unit's feet.
    /// </summary>
    public virtual bool IsArrowHurtMe(GArrow arrow)
    {
        if (arrow.team == gd.team)
        {
            return false;
        }
        
        if (Mathf.Abs(arrow.launchY - transform.localPosition.y) > 0.5f)
        {
            return false;
        }


        float halfWidth = size.x * transform.localScale.x * 0.5f;
        float height = size.y * transform.localScale.y;

        float disx = Mathf.Abs(arrow.transform.localPosition.x - transform.localPosition.x);
        if (disx < halfWidth)
        {
            if (arrow.transform.localPosition.y - transform.localPosition.y < height)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Applies the same lane, width and height test as IsArrowHurtMe, for GuangQiu projectiles.
    /// </summary>
    public virtual bool IsGuangqiuHurtMe(GuangQiu arrow)
    {
        if (arrow.team == gd.team)
        {
            return false;
        }
        
        if (Mathf.Abs(arrow.launchY - transform.localPosition.y) > 0.5f)
        {
            return false;
        }


        float halfWidth = size.x * transform.localScale.x * 0.5f;
        float height = size.y * transform.localScale.y;

        float disx = Mathf.Abs(arrow.transform.localPosition.x - transform.localPosition.x);
        if (disx < halfWidth)
        {
            if (arrow.transform.localPosition.y - transform.localPosition.y < height)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The head band scales with the x scale. At scale 1, a hit 1.6 above the feet is a head shot
    /// and a hit at 1.2 is not.
    /// </summary>
    public virtual bool CheckHeadShot(Vector3 hitPos)
    {
        float disy = hitPos.y- transform.localPosition.y;
        float headBottom = 1.4f *transform.localScale.x;
        float headTop = 1.8f * transform.localScale.x;
        if (disy >= headBottom && disy <= headTop)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when the victim faces the same way as the attacker's flipX, which means the attacker
    /// stands behind it.
    /// </summary>
    public virtual bool CheckBackHit(bool targetFlipX)
    {
        return targetFlipX == IsFlipX();
    }

    /// <summary>
    /// Builds the final damage in a fixed order: the head-shot bonus, then the team 0 difficulty
    /// rate, the user-attacker doubling, the tower and roadblock rates, the back-hit doubling, the
    /// block reduction and the item doubling. It then truncates to int and subtracts from hp.
    /// </summary>
    public virtual void Behurt(GUnit atker, float dmg, Vector3 hitPos, bool isAtkerFlipX, bool isArrow = true, float arrowRateForStatus = 1f, bool mustBackHit = false, bool mustHeadShot = false)
    {
        // Hits from a dead attacker and hits on an already dead unit are dropped. A null attacker,
        // as with poison, is allowed.
        if ((atker!=null && atker.IsDead()) || gameObject == null || IsDead())
        {
            return;
        }
        isHeadShot_ArrowL = false;
        isHeadShot_SpearL = false;
        isHeadShot_ArrowR = false;
        isHeadShot_SpearR = false;
        bool isHeadShot = false;
        // The flat +22 is added before any multiplier, so later multipliers scale it too. Left or
        // right in the flag names comes from CheckBackHit.
        if (CheckHeadShot(hitPos) || mustHeadShot)
        {
            dmg += 22;
            if (isArrow)
            {
                if (!CheckBackHit(isAtkerFlipX))
                {
                    isHeadShot_ArrowL = true;
                }
                else
                {
                    isHeadShot_ArrowR = true;
                }
            }
            else
            {
                if (!CheckBackHit(isAtkerFlipX))
                {
                    isHeadShot_SpearL = true;
                }
                else
                {
                    isHeadShot_SpearR = true;
                }
            }

            isHeadShot = true;
            GSpritesData.CreateEff(7, transform.parent, transform.localPosition);
        }

        // Only damage taken by team 0 is scaled by the battle's enemyDiffRate.
        if (gd.team == 0)
        {
            dmg *= GBattle.instance.enemyDiffRate;
        }
        
        // 作弊代码-用户作为攻击方则两倍伤害
        if (atker!=null && atker.IsControlByUser())
        {
            dmg *= 2f;
        }

        // Towers and roadblocks take the attacker's dmgRateForStatus, and also the caller's
        // arrowRateForStatus, even when there is no attacker.
        if (atker != null)
        {
            if (this is GTower || this is GRoadblock)
            {
                dmg *= atker.gd.sd.dmgRateForStatus;
            }
        }
        
        if(this is GTower || this is GRoadblock){
            dmg *= arrowRateForStatus; // 箭士设备
        }
        
        
        // Worked example: 10 damage on a head shot becomes 32, and a back hit doubles it to 64.
        // Blocking then cuts it to 19.2, which is stored as 19.
        bool isBackHit = false;
        if (CheckBackHit(isAtkerFlipX) || mustBackHit)
        {
            dmg *= 2f;
            isBackHit = true;
        }
        
        // 爆背打击-2/18
        if (isHeadShot && isBackHit)
        {
            GBattle.instance.PopTextHurt(Lng.GetText("背后爆头"), transform.localPosition + Vector3.up * 1.5f + Vector3.left);
        }
        else if (isHeadShot)
        {
            GBattle.instance.PopTextHurt(Lng.GetText("爆头"), transform.localPosition + Vector3.up * 1.5f+Vector3.left);
        }
        else if (isBackHit)
        {
            Debug.Log("背击");
            GBattle.instance.PopTextHurt(Lng.GetText("背击"), transform.localPosition + Vector3.up * 1.5f+Vector3.left);
        }

        // Back hits by the user-steered unit fire the back-damage achievement.
        if (atker != null && atker.IsControlByUser())
        {
            if (isBackHit)
            {
                GAchievement.FireAchievement(GAchievement.成就.背后伤害);
            }
        }
        
        if (IsBlocking())
        {
            dmg *= 0.3f;
        }
        
        // While the 狂热之剑 item runs, every unit not on team 0 takes double damage.
        if (GBattle.instance.GetItemDuration((int)物品.狂热之剑) > 0 && gd.team != 0)
        {
            dmg *= 2;
        }

        gd.hp -= (int) dmg;
        GBattle.instance.PopTextHurt("-"+ (int) dmg, transform.localPosition + Vector3.up * 1.5f);

        // The title has to be set here, because it is used without a null check. The bar shows
        // from the first hit.
        title.hp.gameObject.SetActive(true);
        title.hp.value = (float) gd.hp / gd.hpMax;

        if (gd.hp <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// Adds the heal and updates the bar before clamping. The bar is hidden only when the heal
    /// would overshoot hpMax.
    /// </summary>
    public virtual void BeHealth(GUnit who ,int dmg)
    {
        gd.hp += dmg;
        title.hp.value = (float) gd.hp / gd.hpMax;

        if (gd.hp > gd.hpMax)
        {
            gd.hp = gd.hpMax;
            title.hp.gameObject.SetActive(false);
        }
        
        GBattle.instance.PopText("+" + dmg, transform.localPosition + Vector3.up * 1.5f, Color.green);
        GSpritesData.CreateEff(8, transform.parent, transform.localPosition);
    }

    /// <summary>
    /// Starts the push physics and enters 击飞. AI_Update_击飞 then waits for both the landing and the
    /// animation end.
    /// </summary>
    public virtual void BeStrikeFly(Vector3 power, float fixZ = 0f)
    {
        PushIt(power, fixZ);
        sm.ChangeState(AIState.击飞);
    }
    
    /// <summary>
    /// Pays the bounty, counts kills, runs the summon-death heal, hides the title and removes the
    /// unit from the battle lists. It then ends in the 死亡 state or deletes the unit at once when
    /// knocked down.
    /// </summary>
    public virtual void Die()
    {
        // 赏金处理，给我方的队友加钱
        if (GBattle.instance.gd.sd.getcoin != 0)
        {
            Debug.Log("有赏金");
            // The bounty is getcoin times the unit's cost, truncated. For example, getcoin 0.5 and
            // cost 30 give 15 gold to the opposing team.
            int bounty = (int) (GBattle.instance.gd.sd.getcoin * gd.cost);
            if (bounty != 0)
            {
                if (gd.team == 0)
                {
                    GBattle.instance.gd.teamDict[1].gold += bounty;
                }
                else if (gd.team == 1)
                {
                    GBattle.instance.gd.teamDict[0].gold += bounty;
                }
                
                GBattle.instance.PopText("+" + bounty,
                    transform.localPosition + Vector3.up * 2.5f * transform.localScale.y, Color.yellow);
            }


        }

        if (gd.team == 1)
        {
            // Only team 1 deaths count toward the role's battle kills.
            MainData.role.battleKillNum++; // 分战斗杀怪统计
        }
        
        string jobName = Enum.GetName(typeof(职业), gd.sd.job);


        // When a summoned or zombie-job unit dies, every unit whose scanRange reaches the death
        // point and whose sd.id is 105 triggers the heals below.
        if (jobName == "召唤" || jobName.Contains("僵尸"))
        {
            Debug.Log("召唤的已死亡");
            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                GUnit unit = GBattle.instance.units[i];
                float dis = Vector3.Distance(unit.transform.localPosition, transform.localPosition);
                if (unit.gd.sd.scanRange >= dis)
                {
                    if (unit.gd.sd.id == 105) //遗宝召唤师
                    {
                        int heath = (int)(unit.gd.hpMax * 0.03f); //每一个召唤物阵亡，遗宝召唤兵，回复全体友方3%生命
                        // The first heal goes to that unit itself and is 3% of its own hpMax.
                        GBattle.instance.Addheath(unit, heath);
                        
                        //给血量最少的一个单位加血
                        int minhp = 999999;
                        // 999999 acts as a sentinel. The scan picks the same-team unit with the
                        // lowest hp, excluding the healer and any summoned or zombie jobs, and
                        // heals 3% of that unit's own hpMax.
                        GUnit minhpunit = null;
                        foreach (var u in GBattle.instance.units)
                        {
                            if (u.gd.team == unit.gd.team && u != unit)
                            {
                                string uname = Enum.GetName(typeof(职业), u.gd.sd.job);
                                Debug.Log(uname);
                                if(uname != "召唤" && !uname.Contains("僵尸"))
                                if(u.gd.hp < minhp)
                                {
                                    minhp = u.gd.hp;
                                    minhpunit = u;
                                }
                            }
                        }

                        if (minhpunit != null)
                        {
                            GBattle.instance.Addheath(minhpunit, (int)(minhpunit.gd.hpMax * 0.03f));
                        }


                    }
                }
            }

        }

        if (title != null)
        {
            title.gameObject.SetActive(false);
        }

        if (GBattle.instance.mode == MainData.GMode.无尽)
        {
            if (gd.team == 1)
            {
                if (MainData.role != null && MainData.role.endless != null)
                {
                    MainData.role.endless.killCount++;  
                }
                
                
            }
        }

        if (gd.sdId == 82)
        {
            GAchievement.FireAchievement(GAchievement.成就.击败卡伊);
        }
        
        // Forces hp to 0 so IsDead holds even when Die is reached without lethal damage.
        gd.hp = 0;
        
        // Closing the user interface before RemoveUnit means the control panel never points at a
        // removed unit.
        if (IsControlByUser())
        {
            // 控制过当前角色时，通过死亡界面关闭界面
            GBattle.instance.ui.userInterface.CloseUserInterface();
        }
        
        // 删除自己。
        GBattle.instance.RemoveUnit(this);

        // 刷新队列
        GBattle.instance.UpdateFormation();
        
        // In 击飞 the unit is deleted at once. In 死亡 nothing more happens. Any other state enters
        // 死亡, whose animation completion calls DeleteObject from HandlerEvent.
        switch (sm.curState)
        {
            // 如果是死亡方法触发的Die，直接清除
            case AIState.击飞:
                DeleteObject();
                break;
            case AIState.死亡:
                break;
            default:
                sm.ChangeState(AIState.死亡);
                break;
        }
        
    }

    /// <summary>
    /// x = 0 is the midline. Team 0 counts positive x as enemy ground and team 1 counts negative x.
    /// </summary>
    public bool IsInEnemyPart()
    {
        if (gd.team == 0)
        {
            return transform.localPosition.x > 0;
        }
        else
        {
            return transform.localPosition.x < 0;
        }
    }

    public bool IsDead()
    {
        return gd.hp <= 0;
    }

    /// <summary>
    /// Picks a slot display by the team's upgrade level for skl. The stored level plus one is
    /// capped at 4, so the suffix runs "01" to "04". Four names are tried in order: team-marked at
    /// that level, team-marked at "01", unmarked at that level, then unmarked at "01".
    /// </summary>
    public void SetSlotBySkillLv(技能 skl, string jobName, string slotName)
    {
        int lv = 0;
        GBattle.instance.gd.teamDict[gd.team].JobLvUp.TryGetValue((int)skl, out lv);
        lv++;

        if (lv >= 5)
        {
            lv = 4;
        }
        string lvName = lv < 10 ?  "0" + lv : lv.ToString();
        string teamMark = gd.team == 0 ? string.Empty : "D";
        // A missing slot only logs here. FindSkinIdxByName returns -1 for a null slot, so nothing
        // changes afterwards.
        Slot s = anim.armature.GetSlot(slotName);
        if (s == null)
        {
            Debug.LogError("找不到slot: "+slotName);
        }
        int idx = -1;
        string aname = jobName + teamMark + "_" + slotName + "_" + lvName;
        idx = FindSkinIdxByName(s, aname);
        if (idx == -1)
        {
            string aname1 = jobName + teamMark + "_" + slotName + "_" + "01";
            idx = FindSkinIdxByName(s, aname1);
        }
        
        if (idx == -1)
        {
            string aname2 = jobName + "_" + slotName + "_" + lvName;
            idx = FindSkinIdxByName(s, aname2);
        }
        if (idx == -1)
        {
            string aname3 = jobName + "_" + slotName + "_" + "01";
            idx = FindSkinIdxByName(s, aname3);
        }

        if (idx != -1)
        {
            s.displayIndex = idx;
        }
    }

    /// <summary>
    /// Returns the index of the first display data whose name matches, or -1 when there is no match
    /// or the slot is null.
    /// </summary>
    public int FindSkinIdxByName(Slot slot, string skinName)
    {
        if (slot != null)
        {
            for (int i = 0; i < slot._displayDatas.Count; i++)
            {
                if (slot._displayDatas[i].name == skinName)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the raw stored level, or 0 when the team has no entry. Unlike SetSlotBySkillLv, it
    /// does not add one.
    /// </summary>
    public int GetUnitLv(技能 skl)
    {
        int lv = 0;
        GBattle.instance.gd.teamDict[gd.team].JobLvUp.TryGetValue((int)skl, out lv);
        return lv;
    }

    
    /// <summary>
    /// Equal x keeps the current facing. A null unit resets to the team default: team 0 unflipped
    /// and every other team flipped.
    /// </summary>
    public void LookUnit(GameObject unit)
    {
        if (unit != null)
        {
            if (transform.localPosition.x > unit.transform.localPosition.x)
            {
                SetFlipX(true);
            }
            else if (transform.localPosition.x < unit.transform.localPosition.x)
            {
                SetFlipX(false);
            }
        }
        else
        {
            SetFlipX(!(gd.team == 0));
        }

    }

    /// <summary>
    /// Does nothing when there is no armature component, and IsFlipX then reports false.
    /// </summary>
    public void SetFlipX(bool flipX)
    {
        if (anim != null)
        {
            anim.armature.flipX= flipX;
        }
    }

    public bool IsFlipX()
    {
        if (anim != null)
        {
            return anim.armature.flipX;
        }

        return false;
    }
    
    public bool IsFrontRight()
    {
        return !IsFlipX();
    }
    
    public bool IsFrontLeft()
    {
        return IsFlipX();
    }

    /// <summary>
    /// Pays rate times 100 to the team, so 0.75 gives 75, then empties and hides the mining bar.
    /// </summary>
    public void SubmitMine(float rate)
    {
        GBattle.instance.UpdatePlayerMoney(gd.team, (int) (rate*100)); 
        title.wk.value = 0;
        title.wk.gameObject.SetActive(false);
    }

    public void ArrowShot(GUnit target)
    {
    }

    /// <summary>
    /// Draws a line from the unit to moveDest in the editor while the two differ. Towers are
    /// skipped.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (this is GTower)
        {
            return;
        }
        if (transform.localPosition != moveDest)
        {
            Gizmos.DrawLine(transform.position, moveDest);
            Gizmos.DrawSphere(moveDest,0.1f);
        }
    }

    /// <summary>
    /// gd has to be assigned first, because the skill check and slot dressing read it. The slot
    /// dressing also needs anim to be set.
    /// </summary>
    public virtual void InitData(GD_Unit gd)
    {
        this.gd = gd;
        aiData = new AIData();
        sm.Register(AIState.站立, AI_Enter_站立, null, null);
        sm.Register(AIState.攻击, AI_Enter_攻击, null, null);
        sm.Register(AIState.技能, AI_Enter_技能, null, AI_Update_技能);
        sm.Register(AIState.移动, null, null, AI_Update_移动);
        sm.Register(AIState.死亡, AI_Enter_死亡, null, null);
        sm.Register(AIState.拉弓, AI_Enter_拉弓, null, null);
        sm.Register(AIState.装弹, AI_Enter_装弹, null, null);
        sm.Register(AIState.拉弓_Hold, AI_Enter_拉弓_Hold, null, AI_Update_拉弓_Hold);
        sm.Register(AIState.击飞, AI_Enter_击飞, null, AI_Update_击飞);
        sm.Register(AIState.爬起来, AI_Enter_爬起来, null, null);

        // 思考 has no registered handlers, so a fresh unit does nothing through sm until Update
        // calls AI_思考.
        sm.ChangeState(AIState.思考);

        if (gd.sd.equipSklLvUp == 1)
        {
            EquipSkill();
        }

        InitSlotByList(partList, true);
        InitSlotByList(partList2, false);
    }

    public virtual void CloseUserInterface()
    {
        
    }

    /// <summary>
    /// Dresses each named slot with SetSlotByJob. showError only controls logging for slots the
    /// armature lacks.
    /// </summary>
    public void InitSlotByList(string[] list, bool showError = true)
    {
        for (int i = 0; i < list.Length; i++)
        {
            SetSlotByJob(gd.sd.skinName, list[i], gd.team, showError);
        }
    }

    /// <summary>
    /// Tries four display names: team-marked with "_01", team-marked bare, unmarked with "_01",
    /// then unmarked bare. The "D" mark applies to every team except 0. An error is logged with the
    /// first name tried when none match.
    /// </summary>
    public void SetSlotByJob(string jobName, string slotName, int team, bool showError = true)
    {
        string teamMark = gd.team == 0 ? string.Empty : "D";
        if (jobName.StartsWith("2", StringComparison.Ordinal))
        {
            // Replace removes every "2" in the name, not only the leading one, so "2Xa2" becomes
            // "Xa".
            jobName = jobName.Replace("2", string.Empty);
        }

        Slot s = anim.armature.GetSlot(slotName);
        if (s == null)
        {
            if (showError)
            {
                Debug.LogError("找不到slot: " + slotName);
            }
            return;
        }

        int idx = -1;
        string aname = jobName + teamMark + "_" + slotName + "_" + "01";
        idx = FindSkinIdxByName(s, aname);
        if (idx == -1)
        {
            string aname1 = jobName + teamMark + "_" + slotName;
            idx = FindSkinIdxByName(s, aname1);
        }

        if (idx == -1)
        {
            string aname2 = jobName + "_" + slotName + "_" + "01";
            idx = FindSkinIdxByName(s, aname2);
        }
        if (idx == -1)
        {
            string aname3 = jobName + "_" + slotName;
            idx = FindSkinIdxByName(s, aname3);
        }

        if (idx == -1)
        {
            Debug.LogError("Slot" + slotName + "找不到换装: " + aname);
        }
        else
        {
            s.displayIndex = idx;
        }
    }

    /// <summary>
    /// Set by HandlerEvent when the 击飞 animation completes. Recovery also needs the push physics to
    /// have stopped.
    /// </summary>
    private bool 击飞结束 = false;

    public virtual void AI_Enter_击飞()
    {
        击飞结束 = false;
        PlayAnim(aiData.animStrikeFly, 1f, 1, 0.2f);

    }

    /// <summary>
    /// Landing and animation end can happen in either order, so both conditions are checked every
    /// frame. lockUserControl stays set until the 爬起来 animation completes.
    /// </summary>
    public virtual void AI_Update_击飞()
    {
        // 动作播放完了
        if (!isFlying && 击飞结束)
        {
            lockUserControl = true;
            if (IsDead())
            {
                Die();
            }
            else
            {
                sm.ChangeState(AIState.爬起来);
            }
        }
    }
    
    public virtual void AI_Enter_爬起来()
    {
        PlayAnim(aiData.animStandUp, 1f, 1, 0.2f);
    }

    /// <summary>
    /// Empty hooks for the attack, skill, bow and reload states. InitData registers them, and
    /// subclasses supply their behavior.
    /// </summary>
    public virtual void AI_Enter_攻击()
    {

    }

    public virtual void AI_Enter_技能()
    {

    }

    public virtual void AI_Update_技能()
    {

    }

    public virtual void AI_Enter_拉弓()
    {

    }

    public virtual void AI_Enter_拉弓_Hold()
    {

    }


    public virtual void AI_Update_拉弓_Hold()
    {

    }

    public virtual void AI_Enter_装弹()
    {

    }

    /// <summary>
    /// 被反AI干扰的处理
    /// </summary>
    public virtual void UpdateAIModeChange()
    {
        // GBattle.aiMode holds the current mode per team and is indexed by team.
        if (aiData.aiMode != GBattle.aiMode[gd.team])
        {
            _delayChangeMode -= Time.deltaTime;
            if (_delayChangeMode <= 0)
            {
                aiData.aiMode = GBattle.aiMode[gd.team];
                // Staggers the switch by formation slot. For example, formationPos (2, 3) gives 6
                // times a random 0.01 to 0.1, so 0.06 to 0.6 seconds.
                _delayChangeMode = Mathf.Abs(formationPos.x + 1 + formationPos.y) * UnityEngine.Random.Range(0.01f, 0.1f);
            }
        }
    }

    /// <summary>
    /// Applies only in 待命 mode. A null target counts as outside. Other targets are outside once
    /// they are more than 25 past the unit's own tower toward the enemy.
    /// </summary>
    public bool IsOutIdleSize(GUnit target)
    {
        if (aiData.aiMode != GBattle.AIMode.待命)
        {
            return false;
        }
        if (target == null)
        {
            return true;
        }
        
        // 圈子:50 双方塔下25
        // 这个是战斗使用策略时检测的，玩家自己操作不会判断这个
        if (gd.team == 0 && target.transform.localPosition.x > GBattle.instance.TowerL.transform.localPosition.x + 25 ||
            gd.team == 1 && target.transform.localPosition.x < GBattle.instance.TowerR.transform.localPosition.x - 25)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Chooses the destination from the mode, then a target from the mode and melee or ranged
    /// search. It then sets aiData.nextState in priority order: an untargeted skill, a targeted
    /// skill, an attack, a melee approach, a ranged standoff, or a march to the attack position.
    /// </summary>
    public virtual void AI_思考()
    {
        switch (aiData.aiMode)
        {
            case GBattle.AIMode.待命:
                moveDest = GetIdlePos();
                break;
            case GBattle.AIMode.进攻:
                moveDest = GetAttackPos();
                break;
            case GBattle.AIMode.防守:
                moveDest = GetDefPos();
                break;
            default:
                break;
        }

        // Update has already reset nextState to 站立, so the unit stands unless a branch below asks
        // for more.
        if (transform.localPosition != moveDest)
        {
            aiData.nextState = AIState.移动;
        }

        GUnit atkTarget = null;

        // The target is cleared every pass and set again only by the branches that attack, cast or
        // keep a ranged lock.
        aiData.atkTarget = null;
        switch (aiData.aiMode)
        {
            case GBattle.AIMode.进攻:
                if (aiData.isCloser)
                {
                    atkTarget = AI_近战搜索目标();
                }
                else
                {
                    atkTarget = AI_远程搜索目标();
                }

                break;
            case GBattle.AIMode.待命:
                // In 待命 mode, a unit more than 21 past its own tower toward the enemy starts
                // falling back. While fallBack is set, no search runs, and the flag clears when it
                // reaches its spot or stands.
                GUnit tower = gd.team == 0 ? GBattle.instance.TowerL : GBattle.instance.TowerR;
                if (gd.team == 0)
                {
                    if (transform.localPosition.x > tower.transform.localPosition.x + 21)
                    {
                        aiData.fallBack = true;
                    }
                }

                if (gd.team == 1)
                {
                    if (transform.localPosition.x < tower.transform.localPosition.x - 21)
                    {
                        aiData.fallBack = true;
                    }
                }

                if (!aiData.fallBack)
                {
                    if (aiData.isCloser)
                    {
                        atkTarget = AI_近战搜索目标();
                    }
                    else
                    {
                        atkTarget = AI_远程搜索目标();
                    }
                }
                if(IsOutIdleSize(atkTarget))
                {
                    atkTarget = null;
                }
                break;
            case GBattle.AIMode.防守:
                // 占塔盟只有非近身可以攻击防塔敌人
                if (this is GTowerArcher)
                {
                    atkTarget = AI_远程搜索目标();
                }

                break;
            default:
                break;
        }

        if (CanCastSkillNoTarget())
        {
            aiData.isBlocking = false;
            aiData.sklCD = gd.sklCD;
            aiData.nextState = AIState.技能;
        }
        else if (atkTarget != null)
        {
            // A melee unit that may not close on its target switches to an enemy tower within
            // scanRange. If several towers qualify, the last one in the list wins.
            if (!CanCloseToTarget(atkTarget))
            {
                
                if (aiData.isCloser)
                {
                    // 搜索塔
                    for (int i = 0; i < GBattle.instance.units.Count; i++)
                    {
                        GUnit unit = GBattle.instance.units[i];
                        if(unit.IsDead() || unit.gd.team== gd.team)
                        {
                            continue;
                        }

                        if (!(unit is GTower))
                        {
                            continue;
                        }

                        float dis = Mathf.Abs(unit.transform.position.x - transform.localPosition.x);
                        if (dis < gd.scanRange)
                        {
                            atkTarget = unit; 
                        }
                    }
                }
            }
            
            aiData.disX = Mathf.Abs(atkTarget.transform.localPosition.x - transform.localPosition.x);
            aiData.disY = Mathf.Abs(atkTarget.transform.localPosition.y - transform.localPosition.y);

            // Roadblocks are treated as spanning every lane, so their vertical gap is ignored.
            if (atkTarget is GRoadblock)
            {
                aiData.disY = 0;
            }
           
            // Melee reach scales with the unit's size, while ranged reach does not.
            if (IsCloser(this))
            {
                aiData.atkRange = atkRange * transform.localScale.x;
            }
            else
            {
                aiData.atkRange = atkRange;
            }
            aiData.sklRange = sklRange*transform.localScale.x;

            if (CanCastSkill())
            {
                aiData.isBlocking = false;
                aiData.atkTarget = atkTarget;
                aiData.sklCD = gd.sklCD;
                aiData.nextState = AIState.技能;
            }
            else if (CanAttack(atkTarget, 0.8f, true) && EnoughClose(atkTarget))
            {
                aiData.atkCD = gd.atkCD;
                aiData.isBlocking = false;
                aiData.atkTarget = atkTarget;
                aiData.nextState = AIState.攻击;
            }
            // 如果能距离很近，且当前还是远程的，走到近战攻击状态
            else if (CanCloseToTarget(atkTarget) && aiData.isCloser)
            {
                moveDest = AI_计算近战攻击站位(atkTarget, aiData.atkRange);
                if (transform.localPosition != moveDest)
                {
                    aiData.nextState = AIState.移动;
                }
            }
            // 远程
            else if (!aiData.isCloser)
            {
                LookUnit(atkTarget.gameObject);
                aiData.atkTarget = atkTarget;
                moveDest = AI_计算远程攻击站位(atkTarget, aiData.atkRange);
                if (transform.localPosition != moveDest)
                {
                    aiData.nextState = AIState.移动;
                }
            }
            else
            {
                moveDest = GetAttackPos();
                if (transform.localPosition != moveDest)
                {
                    aiData.nextState = AIState.移动;
                }
            }
        }

        // Arriving at the destination turns a pending move into standing and ends any fallback.
        if (transform.localPosition == moveDest && aiData.nextState == AIState.移动)
        {
            aiData.nextState = AIState.站立;
            aiData.fallBack = false;
        }

        // For 0.3 seconds after arriving, set by AI_Update_移动, new moves are held off. The unit
        // stands and faces the enemy side instead, which damps jitter.
        if (aiData.nextState == AIState.移动)
        {
            if (aiData.moveCD > 0)
            {
                aiData.moveCD -= Time.deltaTime;
                aiData.nextState = AIState.站立;
                CheckFront();
            }
        }

        // Re-entering the same state is forced when block or draw status flips, so the standing or
        // walking animation is chosen again with the right overlay.
        if (aiData.nextState != sm.curState || aiData.needBlockAction || aiData.needDrawAction)
        {
            sm.ChangeState(aiData.nextState);
        }
    }

    /// <summary>
    /// Only in 待命 mode: turns team 0 to face right and team 1 to face left.
    /// </summary>
    public void CheckFront()
    {
        if (aiData.aiMode == GBattle.AIMode.待命)
        {
            if (gd.team == 0 )
            {
                if (IsFrontLeft())
                {
                    SetFlipX(!IsFlipX());
                }
            }
            else if(gd.team == 1)
            {
                if (IsFrontRight())
                {
                    SetFlipX(!IsFlipX());
                }
            }
        }
    }
    
    /// <summary>
    /// 因为近战没办法瞬移，所以需要判一下和目标的距离
    /// </summary>
    public virtual bool EnoughClose(GUnit target)
    {
        if (target == null)
        {
            return false;
        }

        // Miners require a tight box: at most 0.5 across and 0.12 in lane. Any other target
        // passes.
        if (target is GMiner)
        {
            float disX = Mathf.Abs(transform.localPosition.x - target.transform.localPosition.x);
            float disY = Mathf.Abs(transform.localPosition.y - target.transform.localPosition.y);

            if (disX <= 0.5f && disY <= 0.12f)
            {
                return true;
            }

            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Finds the nearest enemy within the scaled melee range and lane. Team -1 units are accepted
    /// in any lane. The result goes into aiData with disY 0, and with none found disX stays 9999
    /// and the target is null.
    /// </summary>
    public virtual void GetClosestTarget()
    {
        float closestDis = 9999;
        GUnit closestTarget = null;
        float pushRange = atkRange * transform.localScale.x;
        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            GUnit other = GBattle.instance.units[i];
            if (other.gd.team == gd.team)
            {
                continue;
            }

            if (other.gd.team == -1)
            {
                
            }
            else
            {
                if (Mathf.Abs(other.transform.localPosition.y - transform.localPosition.y) > shootRangeY)
                {
                    continue;
                }
            }
            
            float dis = Mathf.Abs(other.transform.localPosition.x - transform.localPosition.x);
            if (dis > pushRange)
            {
                continue;
            }

            if (dis < closestDis)
            {
                closestDis = dis;
                closestTarget = other;
            }
        }
        aiData.atkRange = pushRange;
        aiData.disY = 0;
        aiData.disX = closestDis;
        aiData.atkTarget = closestTarget;
    }

    /// <summary>
    /// Blocking or drawing plays that pose layered over the stand animation. Otherwise the stand
    /// animation loops. Entering this state always ends a fallback.
    /// </summary>
    public virtual void AI_Enter_站立()
    {
        if (IsBlocking())
        {
            PlayAnim(GetBlockAnim(), aiData.animStand, GetBlockMark(), 0.2f, 1, 1);
        }
        else if (IsDrawing())
        {
            PlayAnim(aiData.animCurDrawing, aiData.animStand, "上半身", 0.2f, 1, 1);
        }
        else
        {
            PlayAnim(aiData.animStand, 1f, -1, 0.2f);
        }

        aiData.fallBack = false;
    }

    public virtual string GetBlockMark()
    {
        return "上半身";
    }
    /// <summary>
    /// Walks at half speed while blocking, three quarters while drawing, and full speed otherwise.
    /// Only x and y are compared on arrival, because moveDest carries a nonzero z.
    /// </summary>
    public virtual void AI_Update_移动()
    {
        if (IsBlocking())
        {
            MoveTo(moveDest, gd.spd * 0.5f, GetBlockAnim(), aiData.animWalk, GetBlockMark());
        }else if(IsDrawing())
        {
            MoveTo(moveDest, gd.spd * 0.75f, aiData.animCurDrawing, aiData.animWalk, "上半身");
        }
        else
        {
            MoveTo(moveDest, gd.spd, aiData.animRun);
        }
        
        SyncZ();
        if (transform.localPosition.x == moveDest.x)
        {
            if (transform.localPosition.y == moveDest.y)
            {
                aiData.moveCD = 0.3f;
                LookUnit(null);
                sm.ChangeState(AIState.思考);
            }
        }
    }

    /// <summary>
    /// Checks the head-shot flags in a fixed order. Only one can be set per hit, and with none set
    /// the plain death animation plays.
    /// </summary>
    public virtual void AI_Enter_死亡()
    {
        if (isHeadShot_ArrowL)
        {
            PlayAnim(aiData.animDeath_ArrowL, 1f, 1, 0.2f);
        }else if (isHeadShot_ArrowR)
        {
            PlayAnim(aiData.animDeath_ArrowR, 1f, 1, 0.2f);
        }
        else if (isHeadShot_SpearL)
        {
            PlayAnim(aiData.animDeath_SpearL, 1f, 1, 0.2f);
        }
        else if (isHeadShot_SpearR)
        {
            PlayAnim(aiData.animDeath_SpearR, 1f, 1, 0.2f);
        }
        else
        {
            PlayAnim(aiData.animDeath, 1f, 1, 0.2f);
        }
    }

    /// <summary>
    /// Checks the unit's class and is independent of aiData.isCloser, which decides the search
    /// style in AI_思考.
    /// </summary>
    protected bool IsCloser(GUnit unit)
    {
        return unit is GSwordman || unit is GSparta || unit is GSummon_man;
    }

    public bool IsControlByUser()
    {
        return GBattle.instance != null &&  GBattle.instance.userControlUnit == this;
    }

    /// <summary>
    /// Example: a melee unit with aiData.atkRange 2 called with scale 0.8 reaches 1.6 across and
    /// needs a lane gap under shootRangeY. Ranged units always use scale 1.
    /// </summary>
    protected virtual bool CanAttack(GUnit target = null, float atkRangeScale = 1.0f, bool calcAtkCD = false)
    {
        if (target == null)
        {
            target = aiData.atkTarget;
        }

        if (target == null)
        {
            return false;
        }
        
        // 大攻击是每次攻击后，不能马上攻击第二次
        if (calcAtkCD && aiData.atkCD > 0)
        {
            return false;
        }

        aiData.disX = Mathf.Abs(transform.localPosition.x - target.transform.localPosition.x);
        aiData.disY = Mathf.Abs(transform.localPosition.y - target.transform.localPosition.y);

        // The bonus is added to aiData.atkRange itself, so it stays there until AI_思考 or
        // GetClosestTarget assign the range again.
        if (target is GTower)
        {
            aiData.atkRange+=0.5f;
        }else if (target is GRoadblock)
        {
            aiData.disY = 0;
            aiData.atkRange+=1f;
        }
        
        if (!IsCloser(this))
        {
            atkRangeScale = 1;
        }
        
        float scaledAtkRange = aiData.atkRange * atkRangeScale;

        return aiData.disY < shootRangeY && aiData.disX <= scaledAtkRange;
    }
    
    
    /// <summary>
    /// Both skill checks default to false, so only subclasses that override them ever cast.
    /// </summary>
    protected virtual bool CanCastSkill()
    {
        return false;
    }

    protected virtual bool CanCastSkillNoTarget()
    {
        return false;
    }

    /// <summary>
    /// Thinking pauses during the states whose end is driven by an animation or by physics.
    /// HandlerEvent or AI_Update_击飞 move the unit out of them.
    /// </summary>
    protected bool Can思考()
    {
        switch (sm.curState)
        {
            case AIState.攻击:
            case AIState.技能:
            case AIState.死亡:
            case AIState.击飞:
            case AIState.爬起来:
            case AIState.从地下爬出来:
                return false;
            default:
                return true;
        }
    }

    // 能覆写，比如近卫能打第一排弓兵
    protected virtual bool CanCloseToTarget(GUnit target)
    {
        if (target is GRoadblock) // 主动攻击路障
        {
            return true;
        }

        if (target is GTower) // 占塔只有前排可以攻击塔
        {
            return true;
        }

        if (target is GGaint && formationPos.x < GBattle_Setup.instance.近战行数_目标巨人) 
        {
            return true;
        }
        // Otherwise only units whose formation rank is below the configured melee row count may
        // close in, and a separate limit applies when the target is a GGaint.
        if (formationPos.x < GBattle_Setup.instance.近战行数)
        {
            return true;
        }
        
        return false;
    }

    public virtual bool IsBlocking()
    {
        return aiData.isBlocking;
    }

    public virtual bool IsDrawing()
    {
        return aiData.isDrawing;
    }
    
    /// <summary>
    /// Blocks when a relevant enemy unit, or failing that an enemy arrow, is within 15 across. No
    /// blocking happens in 无意义 mode, while attacking, or during a fallback.
    /// </summary>
    protected virtual void AI_防御检测()
    {
        bool wasBlocking = aiData.isBlocking;
        aiData.isBlocking = false;
        if (aiData.aiMode == GBattle.AIMode.无意义 || sm.curState == AIState.攻击)
        {
            aiData.isBlocking = false;
        }
        else if(!aiData.fallBack)
        {
            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                GUnit unit = GBattle.instance.units[i];
                
                if (unit.gd.team == gd.team || unit.IsDead())
                {
                    continue;
                }
                
                // 不考虑待命的兵
                if (unit.aiData.aiMode == GBattle.AIMode.无意义)
                {
                    continue;
                }
                
                // 必须是进攻类型的才考虑
                if (unit.aiData.aiMode == GBattle.AIMode.待命 && unit.aiData.fallBack)
                {
                    continue;
                }

                float dis = Mathf.Abs(transform.localPosition.x - unit.transform.localPosition.x);
                if (dis < 15f)
                {
                    aiData.isBlocking = true;
                    break;
                }
            }

            if (!aiData.isBlocking)
            {
                for (int i = 0; i < GBattle.instance.arrows.Count; i++)
                {
                    GArrow arrow = GBattle.instance.arrows[i];

                    if (arrow.team == gd.team)
                    {
                        continue;
                    }
                
                
                    float dis = Mathf.Abs(transform.localPosition.x - arrow.transform.localPosition.x);
                    if (dis < 15f)
                    {
                        aiData.isBlocking = true;
                        break;
                    }
                }
            }
        }

        // A user-steered unit never blocks on its own.
        if (IsControlByUser()) {
            aiData.isBlocking = false;
        }
        // A change in blocking status forces AI_思考 to re-enter its next state so the overlay
        // animation updates.
        aiData.needBlockAction = wasBlocking != aiData.isBlocking;
    }

    protected void AI_拉弓检测()
    {
        bool wasDrawing = aiData.isDrawing;
        if (!aiData.fallBack)
        {
            // Draws whenever a live target is held, and stops during fallback.
            aiData.isDrawing = aiData.atkTarget != null && !aiData.atkTarget.IsDead();
        }
        else
        {
            aiData.isDrawing = false;
        }

        aiData.needDrawAction = wasDrawing != aiData.isDrawing;
    }

    /// <summary>
    /// Searches in three passes: ordinary enemies first, then miners, then towers. Each pass uses
    /// the sum of the across and lane gaps, limited by scanRange across. A team -1 unit that passes
    /// the filters is returned at once.
    /// </summary>
    protected virtual GUnit AI_近战搜索目标()
    {
        // 越界归位-人物在10
        if (!IsInBattleArea(gameObject))
        {
            if (!(this is GTowerArcher))
            {
                return null;
            }
        }
        GUnit target = null;
        Vector3 curPos = transform.localPosition;
        float closestDis = 0;
        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            GUnit unit = GBattle.instance.units[i];
            if (IsOutIdleSize(unit))
            {
                continue;
            }

            if (!IsInBattleArea(unit.gameObject))
            {
                continue;
            }
            
            if (unit is GTower || unit is GMiner)
            {
                continue;
            }
            
            if (unit.gd.team == gd.team || unit.IsDead())
            {
                continue;
            }


            Vector3 targetPos = unit.transform.localPosition;
            float dis = Mathf.Abs(curPos.x - targetPos.x);

            if (dis > gd.scanRange)
            {
                continue;
            }

            dis += Mathf.Abs(targetPos.y - curPos.y);
            if (unit.formationPos.y == formationPos.y)// 如果纵向相同，加重显示
            {
                // Units in the same formation line get a 5 bonus. Across 4 and lane 0.5 then
                // scores -0.5 and beats an off-line unit at 3.
                dis -= 5;
            }
            if (dis < closestDis || target == null)
            {
                target = unit;
                closestDis = dis;
            }

            if (unit.gd.team == -1)
            {
                target = unit;
                return target;
            }
        }

        if (target == null)
        {
            
            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                GUnit unit = GBattle.instance.units[i];
                if (IsOutIdleSize(unit))
                {
                    continue;
                }

                if (!IsInBattleArea(unit.gameObject))
                {
                    continue;
                }
                if (unit is GMiner)
                {
                    if (unit.gd.team == gd.team || unit.IsDead())
                    {
                        continue;
                    }


                    Vector3 targetPos = unit.transform.localPosition;
                    float dis = Mathf.Abs(curPos.x - targetPos.x);

                    if (dis > gd.scanRange)
                    {
                        continue;
                    }

                    dis += Mathf.Abs(targetPos.y - curPos.y);
                    if (dis < closestDis || target == null)
                    {
                        target = unit;
                        closestDis = dis;
                    }
                }
            }
        }
        
        // 备用搜索塔
        if (target == null) {
            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                GUnit unit = GBattle.instance.units[i];
                if (IsOutIdleSize(unit))
                {
                    continue;
                }

                if (!IsInBattleArea(unit.gameObject))
                {
                    continue;
                }
                if (unit is GTower)
                {
                    if (unit.gd.team == gd.team || unit.IsDead())
                    {
                        continue;
                    }
                    
                    Vector3 targetPos = unit.transform.localPosition;
                    float dis = Mathf.Abs(curPos.x - targetPos.x);

                    if (dis > gd.scanRange)
                    {
                        continue;
                    }

                    dis += Mathf.Abs(targetPos.y - curPos.y);
                    if (dis < closestDis || target == null)
                    {
                        target = unit;
                        closestDis = dis;
                    }
                }
            }
        }
        return target;
    }

    /// <summary>
    /// The bounds reach 3.5 past each tower. With TowerL at x -40, the left bound is -43.5.
    /// </summary>
    protected bool IsInBattleArea(GameObject go)
    {
        float deltaSafe = safeDistance + 0.5f;
        return go.transform.localPosition.x > GBattle.instance.TowerL.transform.localPosition.x - deltaSafe &&
               go.transform.localPosition.x <
               GBattle.instance.TowerR.transform.localPosition.x + deltaSafe;
    }
    
    /// <summary>
    /// 油船会使用该方法，请严谨判断mod，干扰判定
    /// </summary>
    /// <returns></returns>
    protected virtual GUnit AI_远程搜索目标()
    {
        // 越界归位-人物在10
        if (!IsInBattleArea(gameObject))
        {
            if (!(this is GTowerArcher))
            {
                return null;
            }
        }

        GUnit target = null;
        Vector3 curPos = transform.localPosition;
        float closestDis = 0;
        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            GUnit unit = GBattle.instance.units[i];

            if (IsOutIdleSize(unit))
            {
                continue;
            }

            if (!IsInBattleArea(unit.gameObject))
            {
                continue;
            }
            
            if (unit.gd.team == gd.team)
            {
                continue;
            }

            if (unit.gd.hp <= 0)
            {
                continue;
            }

            Vector3 targetPos = unit.transform.localPosition;
            float dis = Mathf.Abs(curPos.x - targetPos.x);

            if (dis > gd.scanRange)
            {
                continue;
            }
            // 考虑高度碰撞箭射不到
            dis += Mathf.Abs(targetPos.y - curPos.y)*3;
            if (unit == aiData.atkTarget)
            {
                dis -= 1;
            }
                
            if (dis < closestDis || target == null)
            {
                target = unit;
                closestDis = dis;
            }
            
            if (unit.gd.team == -1)
            {
                target = unit;
                return target;
            }
        }

        return target;
    }

    /// <summary>
    /// The leading melee unit, and zombies, head for the enemy tower x. Other melee units follow
    /// one scaled step behind their formation neighbour ahead. Ranged units follow the foremost
    /// leading melee unit of their own team, or stand one unit short of the enemy tower when none
    /// exists.
    /// </summary>
    public virtual Vector3 GetAttackPos()
    {
        Vector3 pos = Vector3.zero;
        if (IsCloser(this) && formationPos.x == 0 || aiData.isZombie)
        {
            float convert = 0;
            pos = gd.team == 0 ? new Vector3(GBattle.instance.TowerR.transform.localPosition.x + convert, 0, 0) : new Vector3(GBattle.instance.TowerL.transform.localPosition.x, 0, 0);
        }
        else if (IsCloser(this))
        {
            GFormation f = gd.team == 0 ? GBattle.instance.fTeam0 : GBattle.instance.fTeam1;
            float convert = 0;
            float posx = f.map[formationPos.y][formationPos.x - 1].transform.localPosition.x + convert;
            
            // 调整纵向，以便防挤压
            posx += (gd.team == 0 ? -1 : 1)*transform.localScale.x;
            
            // offsetPos.x is subtracted here and added back below, so it cancels. Follow x 10 with
            // offset 1 gives 9, then 10 again.
            pos = new Vector3(posx - offsetPos.x, 0, 0);
        }
        else
        {
            // 最前面的近战
            float rightMost = -9999;
            float leftMost = 9999;
            for (int i = 0; i < GBattle.instance.units.Count; i++)
            {
                GUnit unit = GBattle.instance.units[i];
                if (unit.IsDead())
                {
                    continue;
                }

                if (unit is GMiner)
                {
                    continue;
                }
                
                // 只关心近战
                if (!unit.IsCloser(unit))
                {
                    continue;
                }

                
                // Leaders of both teams are tracked, and only the one for this unit's team is used
                // below.
                if (unit.gd.team == 0)
                {
                    // 找带队的
                    if (unit.transform.localPosition.x > rightMost && unit.formationPos.x == 0)
                    {
                        rightMost = unit.transform.localPosition.x;
                        continue;
                    }
                }
                else if (unit.gd.team == 1)
                {
                    if (unit.transform.localPosition.x < leftMost && unit.formationPos.x == 0)
                    {
                        leftMost = unit.transform.localPosition.x;
                    }
                }
            }

            pos = gd.team == 0 ? new Vector3(rightMost, 0, 0) : new Vector3(leftMost, 0, 0);
            if (pos.x == 9999 || pos.x == -9999)
            {
                GUnit tower = gd.team == 0 ? GBattle.instance.TowerR : GBattle.instance.TowerL;
                float posx = tower.transform.localPosition.x;
                posx +=(gd.team == 0 ? -1 : 1); 
                pos = new Vector3(posx - offsetPos.x, 0, 0);
            }
        }

        // Every stand point uses lane 0.3 plus the unit's offset, with z set equal to y.
        pos.y = 0.3f;
        pos += offsetPos;
        pos.z = pos.y;
        return pos;
    }

    public virtual Vector3 GetDefPos()
    {
        // The defence spot is 10 behind the unit's own tower. Miners keep their current lane.
        Vector3 pos = gd.team == 0 ? GBattle.instance.TowerL.transform.localPosition + Vector3.left * 10 : GBattle.instance.TowerR.transform.localPosition + Vector3.right * 10;
        pos.y = 0.3f;
        pos += offsetPos;
        // 采矿工特殊情况处理，让它在应该的高度
        if (this is GMiner)
        {
            pos.y = transform.localPosition.y; 
        }
        pos.z = pos.y;
        return pos;
    }
    
    public virtual Vector3 GetIdlePos()
    {
        // The idle spot is 8 in front of the unit's own tower.
        Vector3 pos = gd.team == 0 ? GBattle.instance.TowerL.transform.localPosition + Vector3.right * 8 : GBattle.instance.TowerR.transform.localPosition + Vector3.left * 8;
        pos.y = 0.3f;
        pos += offsetPos;
        pos.z = pos.y;
        return pos;
    }

    public virtual Vector3 GetStartPos()
    {
        // Same x as the defence spot, with the lane taken from offsetPos alone.
        Vector3 pos = GetDefPos();
        pos.y = 0;
        pos.y += offsetPos.y;
        pos.z = pos.y;
        return pos;
    }


    /// <summary>
    /// 需要移动时，计算远程的位置
    /// </summary>
    /// <param name="target"></param>
    /// <param name="atkRange"></param>
    /// <returns></returns>
    protected virtual Vector3 AI_计算远程攻击站位(GUnit target, float atkRange)
    {
        Vector3 dest = Vector3.zero;
        Vector3 selfPos = transform.localPosition;
        Vector3 targetPos = target.transform.localPosition;

        // 技能距离不必移动
        if (Mathf.Abs(selfPos.x - targetPos.x) < atkRange)
        {
            dest = transform.localPosition;
        }
        else
        {
            Vector3 dir = targetPos - selfPos;
            dir.y = 0;
            dir.Normalize();
            dest = targetPos - dir * atkRange;
        }

        dest.y = transform.localPosition.y;

        return dest;
    }

    /// <summary>
    /// 计算近战攻击的点位
    /// </summary>
    /// <param name="target"></param>
    /// <param name="atkRange"></param>
    /// <returns></returns>
    protected Vector3 AI_计算近战攻击站位(GUnit target, float atkRange)
    {
        Vector3 dest = Vector3.zero;
        Vector3 selfPos = transform.localPosition;
        Vector3 targetPos = target.transform.localPosition;

        float disHalf = atkRange * transform.localScale.x * 0.5f;
        Vector3 dir = targetPos - selfPos;
        dir.y = 0;
        dir.z = 0;
        dir.Normalize();
        dir *= transform.localScale.x; // 按自身的朝向决定对应的偏移
        dest = targetPos - dir * disHalf; // 收缩技能范围
        dest.y = targetPos.y;

        // 路障不论上下，以便和路障碰
        if (target is GRoadblock)
        {
            targetPos.y = selfPos.y;
            dir = (targetPos - selfPos).normalized;

            dest = targetPos - dir * disHalf; // 收缩技能范围
            dest.y = selfPos.y;

        }else if (target is GMiner)
        {
            dest = targetPos - dir * 0.1f; // 收缩技能范围
        }
        else if (formationPos.y > target.formationPos.y)
        {
            dest.y += 0.1f;
        }
        else if (formationPos.y < target.formationPos.y)
        {
            dest.y -= 0.1f;
        }

        return dest;
    }

    public virtual string GetBlockAnim()
    {
        return aiData.animBlock;
    }

    /// <summary>
    /// Hides the unit at once and locks input. The object is destroyed after 1 second, and the
    /// title is destroyed immediately.
    /// </summary>
    public void DeleteObject()
    {
        gameObject.SetActive(false);
        lockUserControl = true;
        if (IsControlByUser())
        {
            userInterface.CloseUserInterface();
        }

        if (title != null)
        {
            Destroy(title.gameObject);
        }

        Destroy(gameObject, 1);
    }
    
    /// <summary>
    /// A press followed by a release counts as a click only if the drag moved less than 0.1 pixels.
    /// </summary>
    private void OnMouseDown()
    {
        clickMe = true;
        mouseDownPos = Input.mousePosition;
    }

    private void OnMouseUp()
    {
        if (clickMe)
        {
            // Only team 0 units inside the battle area that are not already steered respond. A
            // knocked-down or rising unit keeps its state but still opens the panel.
            if (!IsControlByUser() && gd.team == 0)
            {
                if (IsInBattleArea(gameObject))
                {
                    switch (sm.curState)
                    {
                        case AIState.爬起来:
                        case AIState.击飞:
                        break;
                        default:
                            sm.ChangeState(AIState.站立);
                            break;
                    }
                    OpenUserInterface();
                }
            }
        }

        clickMe = false;
    }

    private void OnMouseDrag()
    {
        float dis = Vector2.Distance(mouseDownPos, Input.mousePosition);
        if (dis > 0.1f)
        {
            clickMe = false;
        }
    }

    /// <summary>
    /// Only one unit can be steered at a time, and passHit units are never steerable.
    /// </summary>
    public virtual void OpenUserInterface()
    {
        if (passHit)
        {
            return;
        }

        if (GBattle.instance.userControlUnit != null)
        {
            return;
        }

        userInterface = GBattle.instance.ui.userInterface;
        userInterface.InitUserInterface(this, UserControlMove);
        GBattle.instance.userControlUnit = this;
    }

    public virtual bool StateEnableUserControl()
    {
        if (lockUserControl)
        {
            return false;
        }
        
        switch (sm.curState)
        {
            case AIState.思考:
            case AIState.移动:
            case AIState.站立:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Sets the destination one dir step from the current position and moves at once. Blocking
    /// halves the speed. stand switches straight to 站立.
    /// </summary>
    public virtual void UserControlMove(Vector3 dir, bool stand)
    {
        if(!StateEnableUserControl())
        {
            return;
        }
        if (!stand)
        {
            moveDest = transform.localPosition + dir;

            if (aiData.isBlocking)
            {
                
                MoveTo(moveDest, gd.spd*0.5f, aiData.animBlock, aiData.animWalk, GetBlockMark());
            }
            else
            {
                MoveTo(moveDest, gd.spd, aiData.animRun);
            }

            SyncZ();
            
            if (sm.curState != AIState.移动)
            {
                sm.ChangeState(AIState.移动);
            }
        }
        else
        {
            sm.ChangeState(AIState.站立);
        }
    }

    /// <summary>
    /// Ground level for the current push, recorded when a push starts from rest.
    /// </summary>
    private float launchY;
    public override void Update()
    {
        base.Update();

        if (GBattle.IsBattleEnd())
        {
            return;
        }

        // Poison deals 1 damage per second with no attacker, aimed as if from the front.
        if (onPoison)
        {
            if (_prevPoisonTime <= 0)
            {
                Behurt(null,1, Vector3.zero, !IsFlipX());
                _prevPoisonTime = 1f;
            }
            else
            {
                _prevPoisonTime -= Time.deltaTime;
            }

        }

        prevPos = transform.localPosition;
        if (aiData.sklCD > 0)
        {
            aiData.sklCD -= Time.deltaTime;
        }

        if (aiData.atkCD > 0)
        {
            aiData.atkCD -= Time.deltaTime;
        }

        // AI-driven units rebuild nextState from 站立 every frame before thinking. User-steered
        // units skip all of this and rely on UserControlMove.
        if (!IsControlByUser())
        {
            // 转换状态
            aiData.nextState = AIState.站立;
            UpdateAIModeChange();

            if (aiData.canBlock)
            {
                AI_防御检测();
            }

            if (aiData.canDrawing)
            {
                AI_拉弓检测();
            }


            if (Can思考())
            {
                AI_思考();
            }
        }

        // Runs after thinking so that a state chosen this frame updates on the same frame.
        sm.Update();

    }

    public bool isFlying = false;

    public Vector2 pushPower = Vector2.zero;
    public bool canBePush = true;
    /// <summary>
    /// Horizontal slowdown per second while on the ground.
    /// </summary>
    protected float 摩擦力=20;
    
    /// <summary>
    /// 挤开-需求或者击飞
    /// </summary>
    /// <param name="power"></param>
    /// <param name="fixZ"></param>
    public void PushIt(Vector2 power, float fixZ = 0)
    {
        if (!canBePush)
        {
            return;
        }
        if (this.pushPower == Vector2.zero)
        {
            launchY = transform.localPosition.y+fixZ;
        }

        this.pushPower = power;
        if (this.pushPower != Vector2.zero)
        {
            isFlying = true;
        }
    }

    /// <summary>
    /// Integrates the push each physics step. Gravity of 9.8 applies while above launchY with y
    /// above 0. On the ground, friction drains x by 20 per second, and the push ends once x falls
    /// below 1. Power (10, 5) at a step of 0.02 moves 0.2 and 0.1 and loses 0.196 of lift each
    /// step.
    /// </summary>
    private void FixedUpdate()
    {
        if (!canBePush)
        {
            return;
        }

        if (pushPower == Vector2.zero)
        {
            return;
        }

        Vector2 offset = pushPower * Time.fixedDeltaTime;
        Vector3 curPos = transform.localPosition;
        curPos.x += offset.x;
        curPos.y += offset.y;

        curPos.y = Mathf.Max(launchY, curPos.y);

        if (curPos.y == launchY)
        {
            pushPower.y = 0;
            if (pushPower.x > 0)
            {
                pushPower.x = Mathf.Max(0, pushPower.x - Time.fixedDeltaTime*摩擦力);
            }
            else
            {
                pushPower.x = Mathf.Min(0, pushPower.x + Time.fixedDeltaTime*摩擦力);
            }
        }
        else if (curPos.y > 0)
        {
            pushPower.y -= 9.8f * Time.fixedDeltaTime; // 加速度
        }

        if (Mathf.Abs(pushPower.x) < 1 && pushPower.y == 0)
        {
            pushPower = Vector2.zero;
            isFlying = false;
        }


        transform.localPosition = curPos;
        SyncZ();
    }

    /// <summary>
    /// Handles the end of each animation, including every loop of a looping one. Standing unlocks
    /// input. Attack, skill and getting up return to 站立 for a steered unit or to 思考 for AI. Death
    /// deletes the unit, and 击飞 sets the flag that AI_Update_击飞 waits for.
    /// </summary>
    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        if (type == EventObject.COMPLETE || type == EventObject.LOOP_COMPLETE)
        {
            switch (sm.curState)
            {
                case AIState.站立:
                    lockUserControl = false;
                    break;
                case AIState.攻击:
                case AIState.技能:
                case AIState.爬起来:
                case AIState.从地下爬出来:
                    lockUserControl = false;
                    if (IsControlByUser())
                    {
                        sm.ChangeState(AIState.站立);
                        if (aiData.isBlocking)
                        {
                            PlayAnim(GetBlockAnim(), aiData.animStand, "上半身", 0.2f, 1, 1);
                        }
                        else
                        {
                            PlayAnim(aiData.animStand, 1f, -1, 0.2f);
                        }
                    }
                    else
                    {
                        sm.ChangeState(AIState.思考);
                    }

                    break;
                case AIState.死亡:
                    DeleteObject();

                    break;
                case AIState.击飞:
                    击飞结束 = true;
                    break;
            }
        }
    }
}
