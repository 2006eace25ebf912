/*
 * An archer unit: it configures its animations, aims AI shots with target lead, and lets a user
 * draw and release arrows. The draw animation drives firing. A Drawn frame event pauses the
 * emitting state at full draw, and a Hit frame event spawns an arrow through Shoot for AI or
 * UserShoot() for the user. The userShoot flag selects which of the two runs. hasArrow and
 * hasDrawn gate CanAttack and are cleared after each shot. In user mode, UserShoot(arc, power,
 * isShoot) scrubs the draw and rotates the upper-body bone while aiming. On release it jumps the
 * draw forward so Hit fires soon, and it applies a 0.5 second cooldown that Update counts down.
 */
using DragonBones;
using UnityEngine;
using WB01.GD;

public class GArcher : GUnit
{
    public GArrow arrow;
    private bool hasArrow;
    private bool hasDrawn;

    #region 动作
    private Vector3 shootPos;
    private Bone body;
    string anim_Death1 = "Archidon-Death1";
    string anim_Death2 = "Archidon-Death2";
    string anim_Draw = "Archidon-Draw";
    string anim_Draw_For_Intro = "Archidon-Draw-For-Intro";
    string anim_Hold = "Archidon-Hold";
    string anim_reload = "Archidon-Reload";
    string anim_Run = "Archidon-Run";
    string anim_Run_Intro = "Archidon-Run-Intro";
    string anim_Stand1 = "Archidon-Stand1";
    string anim_Walk = "Archidon-Walk";
    string anim_Walk2 = "Archidon-Walk2";
    #endregion

    protected bool userShoot;
    protected float _arc;
    protected float _power;
    protected float _srcArc;
    protected float _shootCD;

    public override void InitData(GD_Unit gd)
    {
        base.InitData(gd);

        // Attack range sits 3 units inside scan range; for example, a scanRange of 10 gives 7.
        atkRange = gd.scanRange - 3;

        aiData.animStand = anim_Stand1;
        aiData.animRun = anim_Run;
        aiData.animWalk = anim_Walk;
        aiData.animDeath = anim_Death2;
        aiData.animCurDrawing = anim_Draw;
        aiData.animStrikeFly = "Archidon-Fallback";
        aiData.animStandUp = "Archidon-Get-up";

        aiData.animDeath_ArrowL = "Archidon-Death-Headshot";
        aiData.animDeath_ArrowR = "Archidon-Death-HeadshotForward";
        aiData.animDeath_SpearL = "Archidon-Death-Headshot-Spear";
        aiData.animDeath_SpearR = "Archidon-Death-HeadshotForward-Spear";
        // The int overload yields 0 to 99, so each of the three cheers is picked about a third of
        // the time.
        var ran = Random.Range(0, 100);
        if (ran < 33f)
        {
            aiData.animWin = "Archidon-Cheering1";
        }
        else if (ran < 66f)
        {
            aiData.animWin = "Archidon-Cheering2";
        }
        else
        {
            aiData.animWin = "Archidon-Cheering3";
        }

        aiData.canBlock = false;
        aiData.isCloser = false;
        aiData.canDrawing = true;
        // This is the vertical tolerance for a held shot. CanAttack separately requires under 0.2.
        shootRangeY = 1;

        SetSlotBySkillLv(技能.弓手_弓, gd.sd.skinName, "箭袋");
        SetSlotBySkillLv(技能.弓手_弓, gd.sd.skinName, "武器");

        // The bone is cached only once, so _srcArc keeps the first rest rotation, which is later
        // restored after user aiming.
        if (body == null)
        {
            body = anim.armature.GetBone("上半身");
            _srcArc = body.offset.rotation;
        }
    }

    public override void UserControlMove(Vector3 dir, bool stand)
    {
        if (!StateEnableUserControl()) return;
        switch (sm.curState)
        {
            case AIState.站立:
            case AIState.移动:
            case AIState.拉弓:
            case AIState.装弹:
            case AIState.拉弓_Hold:
            case AIState.攻击:
            case AIState.思考:
                if (!stand)
                {
                    moveDest = transform.localPosition + dir;
                    // While drawing, the unit walks at half speed, playing the draw overlay masked
                    // to the blocking bone above the walk animation.
                    if (aiData.isDrawing)
                    {
                        MoveTo(moveDest, gd.spd * 0.5f, aiData.animCurDrawing, aiData.animWalk, GetBlockMark());
                    }
                    else
                    {
                        MoveTo(moveDest, gd.spd, aiData.animRun);
                    }
                    this.SyncZ();
                    if (sm.curState != AIState.移动)
                    {
                        sm.ChangeState(AIState.移动);
                    }
                }
                else
                {
                    sm.ChangeState(AIState.站立);
                }
                break;
        }
    }

    public override void EquipSkill()
    {
        base.EquipSkill();
        var lv = GetUnitLv(技能.弓手_弓);
        // The bonus is truncated: atk 20 at level 3 gives 6.
        gd.atkPlus = (int)(gd.atk * lv * 0.1f);
    }

    #region AI

    /// <summary>
    /// Entering a plain draw marks the arrow loaded but not drawn. The Drawn event or the Hold
    /// state supplies the drawn flag that CanAttack needs.
    /// </summary>
    public override void AI_Enter_拉弓()
    {
        hasArrow = true;
        hasDrawn = false;
        if (aiData.atkTarget != null)
        {
            LookUnit(aiData.atkTarget.gameObject);
        }
    }

    public override void AI_Enter_拉弓_Hold()
    {
        hasArrow = true;
        hasDrawn = true;
        if (aiData.atkTarget != null)
        {
            LookUnit(aiData.atkTarget.gameObject);
        }
    }

    public override void AI_Update_拉弓_Hold()
    {
        base.AI_Update_拉弓_Hold();

        if (aiData.atkTarget != null)
        {
            LookUnit(aiData.atkTarget.gameObject);
        }

        // It fires at most once here, then always goes to 思考 whether or not it shot.
        if (aiData.disY < shootRangeY && aiData.disX <= atkRange)
        {
            if (aiData.atkTarget != null && !aiData.atkTarget.IsDead())
            {
                Shoot();
            }
        }

        sm.ChangeState(AIState.思考);
    }

    protected override bool CanAttack(GUnit target = null, float atkRangeScale = 1, bool calcAtkCD = false)
    {
        var canAtk = base.CanAttack(target, atkRangeScale, calcAtkCD);
        // Both flags must be set and the target must be nearly level (under 0.2) for an attack.
        return canAtk && hasArrow && hasDrawn && aiData.disY < 0.2f;
    }

    protected override Vector3 AI_计算远程攻击站位(GUnit target, float atkRange)
    {
        return base.AI_计算远程攻击站位(target, atkRange);
    }

    /// <summary>
    /// 切换到攻击状态
    /// </summary>
    public override void AI_Enter_攻击()
    {
        if (prevState1 != null)
        {
            // Resumes the overlay at normal speed, for example after a Drawn event froze it.
            prevState1.timeScale = 1f;
        }
    }

    #endregion

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);

        if (type == DragonBones.EventObject.COMPLETE || type == DragonBones.EventObject.LOOP_COMPLETE)
        {
            // A finished draw rewinds the overlay. A user-controlled archer restores its body
            // rotation and stands, while AI rethinks.
            if (eventObject.animationState.name == anim_Draw)
            {
                if (prevState1 != null)
                {
                    prevState1.currentTime = 0f;
                }
                if (IsControlByUser())
                {
                    body.offset.rotation = _srcArc;
                    sm.ChangeState(AIState.站立);
                }
                else
                {
                    sm.ChangeState(AIState.思考);
                }
            }
        }

        switch (eventObject.name)
        {
            case "Hit":
                // userShoot is set only by a user release, so AI draws always fire through Shoot.
                if (userShoot)
                {
                    UserShoot();
                }
                else
                {
                    Shoot();
                }
                hasArrow = false;
                hasDrawn = false;
                aiData.isDrawing = false;
                break;
            case "Drawn":
                hasArrow = true;
                hasDrawn = true;
                // Freezes whichever state emitted the event at full draw until a release or
                // AI_Enter_攻击 restores its timeScale.
                eventObject.animationState.timeScale = 0;
                break;
        }
    }

    /// <summary>
    /// 射箭
    /// </summary>
    public virtual void Shoot()
    {
        if (aiData.atkTarget == null) return;

        // 20 matches the arrow's horizontal speed in GArrow.Update1. Facing the same way subtracts
        // the target's speed, facing opposite ways adds it.
        var speedX = 20 + aiData.atkTarget.gd.spd;
        if (IsFlipX() == aiData.atkTarget.IsFlipX())
        {
            speedX = 20 - aiData.atkTarget.gd.spd;
        }

        var srcX = Mathf.Abs(transform.position.x - aiData.atkTarget.transform.position.x);
        var t = srcX / speedX;
        var vx = aiData.atkTarget.transform.position.x < aiData.atkTarget.prevPos.x ? -1 : (aiData.atkTarget.transform.position.x > aiData.atkTarget.prevPos.x ? 1 : 0);
        // Lead uses only the direction of the target's last move. For example, a distance of 10
        // with speedX 25 gives t 0.4, and a target speed of 5 moving right then shifts the aim 2
        // units right.
        var dist = vx * t * aiData.atkTarget.gd.spd;
        var startPos = transform.localPosition + Vector3.up * 1.16f;
        var endPos = aiData.atkTarget.transform.localPosition + Vector3.up * 1.5f * transform.localScale.y;
        endPos.x += dist;

        var arr = Instantiate(arrow, startPos, Quaternion.identity, transform.parent);
        SetupArr(arr, startPos, endPos);

        // Stored only for the editor gizmo.
        shootPos = endPos;
    }

    protected virtual void SetupArr(GArrow arr, Vector3 startPos, Vector3 endPos)
    {
        // The target's y becomes the arrow's ground line, below which GArrow removes it.
        arr.Setup(false, gd.atk, gd.team, aiData.atkTarget.transform.localPosition.y, startPos, endPos, gd.sd.dmgRateForStatus);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, shootPos);
        Gizmos.DrawSphere(shootPos, 0.1f);
    }

    #region 用户操作函数
    public override void OpenUserInterface()
    {
        // Only one unit can take user control at a time.
        if (GBattle.instance.userControlUnit != null)
        {
            return;
        }

        base.OpenUserInterface();
        userInterface.btnShootArrow.SetActive(true);
        userInterface.onUpdateInterface = UpdateShoot;
        userInterface.shootFunc = UserShoot;
        aiData.isDrawing = false;
    }

    public void UserShoot(float arc, float power, bool isShoot)
    {
        if (!StateEnableUserControl()) return;

        // The incoming angle is reversed so the shot goes opposite the drag. Results below 90 or
        // above 270 face right; for example, an input of 0 becomes 180 and faces left.
        arc = (arc + 180) % 360;
        if (arc < 90 || arc > 270)
        {
            SetFlipX(false);
        }
        else
        {
            SetFlipX(true);
        }

        power *= 0.04f;

        if (!isShoot)
        {
            // While aiming, the draw is paused at timeScale 0 and scrubbed by power. A scaled
            // power of 40 reaches 0.5 seconds into the animation.
            PlayAnim(anim_Draw, 0);
            prevState0.currentTime = power / 40f * 0.5f;
            body.offset.rotation = 360 - arc * Mathf.Deg2Rad - 90;
            if (IsFlipX())
            {
                body.offset.rotation = arc * Mathf.Deg2Rad + 135;
            }
        }
        else
        {
            // Releases during cooldown are ignored. A release stores arc and power for UserShoot()
            // and resumes the draw at 0.52 seconds so that the Hit event follows.
            if (_shootCD <= 0)
            {
                userShoot = true;
                _arc = arc;
                _power = power;
                prevState0.timeScale = 1;
                prevState0.currentTime = 0.52f;
                sm.ChangeState(AIState.攻击);
                _shootCD = 0.5f;
            }
        }
    }

    public override void CloseUserInterface()
    {
        base.CloseUserInterface();
        body.offset.rotation = _srcArc;
        CheckFront();
        userShoot = false;
        sm.ChangeState(AIState.站立);
    }

    public override void Update()
    {
        base.Update();
        // This keeps going below zero; only the <= 0 check matters.
        _shootCD -= Time.deltaTime;
    }

    public virtual void UserShoot()
    {
        // Still allowed in 攻击, because the Hit event arrives in that state after a release.
        if (!StateEnableUserControl() && sm.curState != AIState.攻击) return;

        var startPos = transform.localPosition + Vector3.up * 1.16f;
        var arr = Instantiate(arrow, startPos, Quaternion.identity, transform.parent);
        // User arrows deal double attack, are tagged team 0, and use the ballistic mode driven by
        // the stored arc and power.
        arr.Setup(true, gd.atk * 2, 0, transform.localPosition.y, _arc, _power, startPos, 0.3f);
    }

    public void UpdateShoot()
    {

    }
    #endregion
}
