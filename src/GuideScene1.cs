/*
 * Story stage 1 tutorial run as a state machine: Start registers each step's enter and per-frame
 * callbacks, then Update ticks the current step until the battle ends. SetNextAction either
 * switches at once or parks in 等待 with a countdown and a stored target step. Enemy AI stays off
 * from Start until the player picks attack.
 */
using UnityEngine;

/// <summary>
/// 故事第1关的引导：招募矿工，看他去采矿，招募剑士，发起进攻。引导期间敌人不出兵。
/// </summary>
public class GuideScene1 : Guide {
    SimpleStateMachine<GuideScene1State> sm = new SimpleStateMachine<GuideScene1State>();
    UIBattle ui;
    GBattle battle;
    UIBattle_ViewGuide view;
    GMiner miner;
    float delayTime;
    GuideScene1State nextState;

    void Start() {
        ui = GetComponentInParent<UIBattle>();
        view = GetComponent<UIBattle_ViewGuide>();
        battle = GBattle.instance;
        // AI stays off until the attack step or PassGuide turns it back on.
        battle.enableAI = false;

        var btn1 = ui.transform.FindEx("BtnCreateUnit_0").gameObject;
        var bah1 = btn1.GetComponent<UIBattle_BtnAddHuman>();
        var btn2 = ui.transform.FindEx("BtnCreateUnit_1").gameObject;
        var bah2 = btn2.GetComponent<UIBattle_BtnAddHuman>();

        sm.Register(GuideScene1State.等待, null, null, () => {
            // Counts down the delay set by SetNextAction; on the first frame it reaches zero or
            // below, the stored step is entered.
            delayTime -= Time.deltaTime;
            if (delayTime <= 0) {
                sm.ChangeState(nextState);
            }
        });

        sm.Register(GuideScene1State.招募矿工, () => {
            view.LockTargetShowArrow(btn1);
            view.ShowDialog(Lng.GetText("先招募一个矿工，他会为你采集黄金。"));
        }, null, () => {
            // The hint hides as soon as a miner is being built, but the step only advances once a
            // miner is on the field.
            if (bah1.CountBuilding() > 0) {
                view.HideArrow();
                view.HideDialog();
            }
            miner = FindUnit<GMiner>();
            if (miner != null) {
                // 先让矿工在基地下待命，介绍完再放他去采矿
                miner.OnGuide = true;
                SetNextAction(GuideScene1State.认识矿工, 0);
            }
        });

        sm.Register(GuideScene1State.认识矿工, () => {
            view.LockTargetShowArrow(miner.gameObject);
            view.ShowDialog(Lng.GetText("这是你的矿工，他会前往金矿采矿，再把黄金运回基地。"));
            SetNextAction(GuideScene1State.矿工出发, 3);
        }, null, null);

        sm.Register(GuideScene1State.矿工出发, () => {
            miner.OnGuide = false;
        }, null, () => {
            // A dead miner also ends the step, so the tutorial cannot stall waiting for mining.
            if (miner.onMining || miner.IsDead()) {
                view.HideArrow();
                view.HideDialog();
                SetNextAction(GuideScene1State.招募剑士, 2);
            } else {
                view.LockTargetShowArrow(miner.gameObject);
            }
        });

        sm.Register(GuideScene1State.招募剑士, () => {
            view.LockTargetShowArrow(btn2);
            view.ShowDialog(Lng.GetText("接下来招募一些剑士，保护你的矿工。"));
        }, null, () => {
            if (bah2.CountBuilding() > 0) {
                view.HideArrow();
                view.HideDialog();
            }
            if (FindUnit<GSwordman>() != null) {
                SetNextAction(GuideScene1State.发起进攻, 1);
            }
        });

        sm.Register(GuideScene1State.发起进攻, () => {
            view.ShowDialog(Lng.GetText("剑士已经集结，发起进攻！"));
            view.LockTargetShowArrow(ui.transform.FindEx("BtnAttack").gameObject);
            // The game stays paused until the update below sees aiMode[0] switch to 进攻.
            view.PauseGame();
            ui.lockScreen.SetActive(false);
        }, null, () => {
            if (GBattle.aiMode[0] == GBattle.AIMode.进攻) {
                view.ResumeGame();
                battle.enableAI = true;
                SetNextAction(GuideScene1State.结束, 0);
            }
        });

        sm.Register(GuideScene1State.结束, () => {
            view.HideArrow();
            view.HideDialog();
            // Disabling the component stops Unity calling Update, so the machine no longer ticks.
            enabled = false;
        }, null, null);

        SetNextAction(GuideScene1State.招募矿工, 1.0f);
    }

    public override void PassGuide() {
        base.PassGuide();
        if (miner != null) {
            miner.OnGuide = false;
        }
        // Every step's exit is null, so this only runs 结束's enter, which hides the arrow and
        // dialog and disables the component.
        sm.ChangeState(GuideScene1State.结束);
    }

    // delay 为0时立即切换，否则先进入等待
    void SetNextAction(GuideScene1State nextState, float delay) {
        if (delay == 0) {
            sm.ChangeState(nextState);
        }
        else {
            // Example: (招募剑士, 2) enters 等待, which has no enter callback, then stores 2 seconds and
            // the target step for the countdown.
            sm.ChangeState(GuideScene1State.等待);
            this.delayTime = delay;
            this.nextState = nextState;
        }
    }

    // 战斗结束或关闭后引导停下
    void Update() {
        if (GBattle.IsBattleEnd()) return;
        sm.Update();
    }

    enum GuideScene1State {
        /// <summary>
        /// curState starts as 0, which is 招募矿工, so the first ChangeState in Start checks that
        /// step's exit, which is null.
        /// </summary>
        等待 = -1,
        招募矿工 = 0,
        认识矿工 = 1,
        矿工出发 = 2,
        招募剑士 = 3,
        发起进攻 = 4,
        结束 = 5,
    }
}
