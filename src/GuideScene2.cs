/*
 * Story stage 2 tutorial, built like stage 1: Start finds the archer's recruit button and
 * registers each step, and SetNextAction moves between steps either directly or through a timed
 * wait. The control steps fall through to the defend step if the archer dies or leaves player
 * control, so the tutorial cannot stall. Enemy AI stays off until the player sets defend, and the
 * attack prompt follows ten seconds later.
 */
using UnityEngine;

/// <summary>
/// 故事第2关的引导：招募新解锁的弓箭手，亲自操纵他射箭，再结束操纵；敌人来袭时驻扎防守，最后反攻。
/// </summary>
public class GuideScene2 : Guide {
    SimpleStateMachine<GuideScene2State> sm = new SimpleStateMachine<GuideScene2State>();
    UIBattle ui;
    GBattle battle;
    UIBattle_ViewGuide view;
    GArcher archer;
    float delayTime;
    GuideScene2State nextState;

    void Start() {
        ui = GetComponentInParent<UIBattle>();
        view = GetComponent<UIBattle_ViewGuide>();
        battle = GBattle.instance;
        battle.enableAI = false;

        // 弓箭手的招募按钮
        UIBattle_BtnAddHuman bah = null;
        // Takes the last button whose unit data has the archer job. If none matches, bah stays
        // null, and the recruit step then skips its arrow and its hint hiding.
        foreach (var b in ui.GetComponentsInChildren<UIBattle_BtnAddHuman>()) {
            if (b.sd != null && b.sd.job == (int)职业.弓手) {
                bah = b;
            }
        }

        sm.Register(GuideScene2State.等待, null, null, () => {
            delayTime -= Time.deltaTime;
            if (delayTime <= 0) {
                sm.ChangeState(nextState);
            }
        });

        sm.Register(GuideScene2State.招募弓手, () => {
            if (bah != null) {
                view.LockTargetShowArrow(bah.gameObject);
            }
            view.ShowDialog(Lng.GetText("弓箭手已经解锁，招募一名弓箭手。"));
        }, null, () => {
            if (bah != null && bah.CountBuilding() > 0) {
                view.HideArrow();
                view.HideDialog();
            }
            archer = FindUnit<GArcher>();
            if (archer != null) {
                SetNextAction(GuideScene2State.操纵弓手, 1);
            }
        });

        sm.Register(GuideScene2State.操纵弓手, () => {
            view.ShowDialog(Lng.GetText("点击弓箭手，就能亲自操纵他。"));
        }, null, () => {
            // Checked in order: death first, then whether the player has taken control; otherwise
            // the arrow keeps following the archer.
            if (archer.IsDead()) {
                SetNextAction(GuideScene2State.驻扎防守, 0);
            } else if (archer.IsControlByUser()) {
                SetNextAction(GuideScene2State.拉弓射箭, 0);
            } else {
                view.LockTargetShowArrow(archer.gameObject);
            }
        });

        sm.Register(GuideScene2State.拉弓射箭, () => {
            view.HideArrow();
            view.ShowDialog(Lng.GetText("在屏幕上向后拖动拉弓，松手就能射出箭矢。"));
        }, null, () => {
            if (archer.IsDead() || !archer.IsControlByUser()) {
                SetNextAction(GuideScene2State.驻扎防守, 0);
            } else if (battle.arrows.Exists(a => a.team == 0)) {
                SetNextAction(GuideScene2State.结束操纵, 2);
            }
        });

        sm.Register(GuideScene2State.结束操纵, () => {
            view.ShowDialog(Lng.GetText("点击这里结束操纵，弓箭手会回到队伍里。"));
            view.LockTargetShowArrow(ui.userInterface.btnClose.gameObject);
        }, null, () => {
            // Leaving control by any means, death included, moves on after a one-second wait.
            if (archer.IsDead() || !archer.IsControlByUser()) {
                SetNextAction(GuideScene2State.驻扎防守, 1);
            }
        });

        sm.Register(GuideScene2State.驻扎防守, () => {
            view.ShowDialog(Lng.GetText("敌人要来了，让部队驻扎进城堡，化为城堡弓兵防守。"));
            view.LockTargetShowArrow(ui.transform.FindEx("BtnDef").gameObject);
            view.PauseGame();
            ui.lockScreen.SetActive(false);
        }, null, () => {
            // Unlike stage 1, AI comes back on at defend, so the battle runs with AI enabled
            // during the 10-second wait before the counterattack prompt.
            if (GBattle.aiMode[0] == GBattle.AIMode.防守) {
                view.HideArrow();
                view.HideDialog();
                view.ResumeGame();
                battle.enableAI = true;
                SetNextAction(GuideScene2State.发起进攻, 10);
            }
        });

        sm.Register(GuideScene2State.发起进攻, () => {
            view.ShowDialog(Lng.GetText("守住了！发起反击，胜利属于我们！"));
            view.LockTargetShowArrow(ui.transform.FindEx("BtnAttack").gameObject);
            view.PauseGame();
            ui.lockScreen.SetActive(false);
        }, null, () => {
            // enableAI is already on from the defend step, so only the game is resumed.
            if (GBattle.aiMode[0] == GBattle.AIMode.进攻) {
                view.ResumeGame();
                SetNextAction(GuideScene2State.结束, 0);
            }
        });

        sm.Register(GuideScene2State.结束, () => {
            view.HideArrow();
            view.HideDialog();
            enabled = false;
        }, null, null);

        SetNextAction(GuideScene2State.招募弓手, 1.0f);
    }

    public override void PassGuide() {
        // Unlike stage 1, no unit is held during this tutorial, so the base reset is all that is
        // needed.
        base.PassGuide();
        sm.ChangeState(GuideScene2State.结束);
    }

    // delay 为0时立即切换，否则先进入等待
    void SetNextAction(GuideScene2State nextState, float delay) {
        if (delay == 0) {
            sm.ChangeState(nextState);
        }
        else {
            sm.ChangeState(GuideScene2State.等待);
            this.delayTime = delay;
            this.nextState = nextState;
        }
    }

    // 战斗结束或关闭后引导停下
    void Update() {
        if (GBattle.IsBattleEnd()) return;
        sm.Update();
    }

    enum GuideScene2State {
        /// <summary>
        /// curState starts at 0, which is 招募弓手; its exit is null, and Start then switches to 等待.
        /// </summary>
        等待 = -1,
        招募弓手 = 0,
        操纵弓手 = 1,
        拉弓射箭 = 2,
        结束操纵 = 3,
        驻扎防守 = 4,
        发起进攻 = 5,
        结束 = 6,
    }
}
