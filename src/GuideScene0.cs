/*
 * Runs a scripted tutorial battle as a chain of states in a SimpleStateMachine. Start clears the
 * role's item counts, hides or locks several controls and registers callbacks for each
 * GuideScene0State. Each step shows a dialog and an arrow on a target, then polls game data (unit
 * lists, item counts, the item list's scale, team 0's AI mode, camera position) until the player
 * has done what was asked. SetNextAction moves to the next step either at once or through the 等待
 * state, which counts down delayTime. PassGuide skips whatever remains, restores the controls and
 * forces 結束's sibling state 结束.
 */
using System.Collections.Generic;
using DragonBones;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideScene0 : Guide {
    /// <summary>
    /// Advanced once per frame from Update. States change only through SetNextAction, the 等待
    /// countdown and PassGuide.
    /// </summary>
    SimpleStateMachine<GuideScene0State> sm = new SimpleStateMachine<GuideScene0State>();
    UIBattle ui;
    GBattle battle;
    UIBattle_ViewGuide view;

    GameObject btn1;
    UIBattle_BtnAddHuman bah1;
    GameObject btn2;
    UIBattle_BtnAddHuman bah2;

    /// <summary>
    /// Set when 控制巨人 is entered, and read by that state's polling and by 关闭控制. It stays null until
    /// then.
    /// </summary>
    GGaint theGaint;
    /// <summary>
    /// delayTime and nextState matter only while the machine is in 等待. SetNextAction writes both
    /// together.
    /// </summary>
    float delayTime;
    GuideScene0State nextState;

    void Start() {
        // Both dictionaries are replaced and ids 1 to 9 are set to 0. The later item steps grant
        // one temporary item and wait for its count to fall back to 0, so they rely on this
        // starting point.
        MainData.role.items = new Dictionary<int, int>();
        MainData.role.tmpItems = new Dictionary<int, int>();
        for (int i = 1; i <= 9; i++) {
            MainData.role.items[i] = 0;
            MainData.role.tmpItems[i] = 0;
        }

        ui = GetComponentInParent<UIBattle>();
        view = GetComponent<UIBattle_ViewGuide>();
        battle = GBattle.instance;
        // The item box toggle stays hidden until 展开道具 shows it again.
        ui.transform.FindEx("btnShowItems").gameObject.SetActive(false);
        // Enemy AI stays off until 屏幕动到敌人侧 turns it back on.
        battle.enableAI = false;

        btn1 = ui.transform.FindEx("BtnCreateUnit_0").gameObject;
        bah1 = btn1.GetComponent<UIBattle_BtnAddHuman>();
        btn2 = ui.transform.FindEx("BtnCreateUnit_1").gameObject;
        bah2 = btn2.GetComponent<UIBattle_BtnAddHuman>();
        // The second recruit button stays hidden until 玩家造棒子.
        btn2.SetActive(false);
        // Map dragging stays off until 玩家滚动屏幕 allows it.
        MapPinch.允许拖动 = false;


        // 等待
        sm.Register(GuideScene0State.等待, null, null, () => {
            // Example: after SetNextAction(x, 1.0f) at 60 frames per second, delayTime reaches 0
            // after about 60 frames and the machine switches to x. A small negative overshoot does
            // no harm, because the next delayed call overwrites the value.
            delayTime -= Time.deltaTime;
            if (delayTime <= 0) {
                sm.ChangeState(nextState);
            }
        });

        // 指引造矿工
        sm.Register(GuideScene0State.指引造矿工, () => {
            // The prompt appears only if nothing is queued yet. A player who has already started a
            // miner skips straight to waiting.
            if (bah1.CountBuilding() == 0) {
                view.LockTargetShowArrow(btn1);
                view.ShowDialog(Lng.GetText("欢迎来到战争引导，先让我们招募一个矿工。"));
            }
        }, null, () => {
            if (bah1.CountBuilding() > 0) {
                view.HideArrow();
                view.HideDialog();
            }

            // The step is done only once a team 0 GMiner exists in battle.units. The break keeps
            // SetNextAction from being called more than once in a frame.
            for (int i = 0; i < battle.units.Count; i++) {
                if (battle.units[i].gd.team == 0 && battle.units[i] is GMiner) {
                    SetNextAction(GuideScene0State.飞箱子, 1.0f);
                    break;
                }
            }
        });

        // 飞箱子
        sm.Register(GuideScene0State.飞箱子, () => {
            // On entry the box is shown and a listener is attached to its animation's COMPLETE
            // event. The arrow and dialog therefore appear only after that animation finishes.
            var fb = GBattle.instance.ui.FBox.GetComponent<FBox>();
            GBattle.instance.ui.FBox.SetActive(true);

            fb.anim.AddDBEventListener(EventObject.COMPLETE, (evt, obj) => {
                view.LockTargetShowArrow(fb.btn);
                view.ShowDialog(Lng.GetText("开启天空飘来的宝箱可以获得临时道具。"));
            });

        }, null, () => {
            // Advances only when the box object is inactive and the received-item view is also
            // closed. Otherwise it keeps polling on later frames.
            if (!GBattle.instance.ui.FBox.activeSelf) {
                view.HideArrow();
                view.HideDialog();

                if (!GBattle.instance.ui.viewReciveItem.gameObject.activeSelf) {
                    SetNextAction(GuideScene0State.展开道具, 0.0f);
                }
            }
        });

        // These lookups run once in Start and are captured by the closures below. btnShow is the
        // same object hidden earlier in Start.
        var btnItem = ui.transform.FindEx("Item_1").gameObject;
        var btnList = ui.transform.FindEx("btnItemList").gameObject;
        var btnShow = ui.transform.FindEx("btnShowItems").gameObject;

        sm.Register(GuideScene0State.展开道具, () => {
            btnShow.SetActive(true);
            view.PauseGame();
        }, null, () => {
            // A count of 0 means the granted item has been used, so the game resumes and the next
            // step starts.
            if (MainData.role.GetItemNum((int)物品.黄金锄头) == 0) {
                view.ResumeGame();
                view.HideDialog();
                view.HideArrow();
                SetNextAction(GuideScene0State.玩家造棒子, 0.0f);
            } else {
                // The list's x scale is read as its open state: 1 points at the item, 0 points at
                // the toggle. Any value in between, such as 0.5 while it animates, matches neither
                // branch, so the previous dialog and arrow stay up.
                if (btnList.transform.localScale.x == 1) {
                    view.ShowDialog(Lng.GetText("使用刚刚获得的黄金锄头。"));
                    view.LockTargetShowArrow(btnItem);
                } else if (btnList.transform.localScale.x == 0) {
                    view.ShowDialog(Lng.GetText("轻触此处，打开你的道具箱。"));
                    view.LockTargetShowArrow(btnShow);
                }
            }
        });

        // 玩家造棒子
        sm.Register(GuideScene0State.玩家造棒子, () => {
            // Team 0's gold is set to 300, not added to, whatever it held before.
            battle.gd.teamDict[0].gold = 300;
            btn2.SetActive(true);
            view.LockTargetShowArrow(btn2);
            view.ShowDialog(Lng.GetText("接下来我们需要招募一些剑士。"));
            MapPinch.允许拖动 = false;

        }, null, () => {
            if (bah2.CountBuilding() > 0) {
                view.HideDialog();
                view.HideArrow();
            }

            // A single team 0 GSwordman is enough. The count is rebuilt from battle.units on every
            // poll.
            int count = 0;
            for (int i = 0; i < battle.units.Count; i++) {
                if (battle.units[i].gd.team == 0 && battle.units[i] is GSwordman) {
                    count++;
                }
            }
            if (count >= 1) {
                SetNextAction(GuideScene0State.玩家滚动屏幕, 0.0f);
            }
        });



        // 玩家滚动屏幕，查看敌情
        sm.Register(GuideScene0State.玩家滚动屏幕, () => {
            MapPinch.允许拖动 = true;
            view.ShowDialog(Lng.GetText("有敌人的声音，看看他们在哪。"));
            view.guideMoveScreen.SetActive(true);
            view.HideArrow();
        }, null, () => {
            // Strictly greater: a camera at exactly x = 10 does not advance the step.
            if (Camera.main.transform.position.x > 10) {
                SetNextAction(GuideScene0State.玩家点进攻, 0.0f);
                view.guideMoveScreen.SetActive(false);
            }
        });

        // 玩家点击进攻
        sm.Register(GuideScene0State.玩家点进攻, () => {
            view.ShowDialog(Lng.GetText("发现敌人，发起进攻！"));
            view.LockTargetShowArrow(ui.transform.FindEx("BtnAttack").gameObject);
            view.PauseGame();
        }, null, () => {
            // Waits for team 0's entry in GBattle.aiMode to become 进攻.
            if (GBattle.aiMode[0] == GBattle.AIMode.进攻) {
                view.ResumeGame();
                SetNextAction(GuideScene0State.屏幕动到敌人侧, 0.0f);
            }
        });

        // 查看敌情
        sm.Register(GuideScene0State.屏幕动到敌人侧, () => {
            view.HideArrow();
            view.HideDialog();
            battle.enableAI = true;

            // A temporary object 5 units left of TowerR serves as the camera target. This state
            // has no polling callback, so it advances only when LookObject's completion callback
            // schedules 使用箭雨 after 3 seconds.
            var fakeTarget = new GameObject();
            fakeTarget.transform.parent = battle.TowerR.transform.parent;
            fakeTarget.transform.position = battle.TowerR.transform.position + Vector3.left * 5;
            battle.LookObject(fakeTarget, () => {
                view.ShowDialog(Lng.GetText("士兵正在行军，不过我们还能使用道具先发制敌。"));
                SetNextAction(GuideScene0State.使用箭雨, 3);
            });

        }, null, null);

        // 先发制敌
        var btnItem3 = ui.transform.FindEx("Item_3").gameObject;
        sm.Register(GuideScene0State.使用箭雨, () => {
            // Grants one temporary item, pauses the game and shows the item toggle again. The
            // polling below then waits for that item's count to return to 0.
            MainData.role.AddTmpItemNum((int)物品.万箭齐发, 1);
            view.PauseGame();
            btnShow.SetActive(true);
        }, null, () => {
            if (MainData.role.GetItemNum((int)物品.万箭齐发) == 0) {
                view.ResumeGame();
                view.HideDialog();
                view.HideArrow();
                SetNextAction(GuideScene0State.敌人增援, 15);
            } else {
                if (btnList.transform.localScale.x == 1) {
                    view.ShowDialog(Lng.GetText("万箭齐发可以有效的削弱敌人！"));
                    view.LockTargetShowArrow(btnItem3);
                } else if (btnList.transform.localScale.x == 0) {
                    view.ShowDialog(Lng.GetText("打开你的道具箱。"));
                    view.LockTargetShowArrow(btnShow);
                }
            }
        });

        /// 遭到反击
        sm.Register(GuideScene0State.敌人增援, () => {
            // Spawns 20 units from the 单位.剑士 seed, each with 1 as the second argument, the same
            // value passed to SetAIMode below.
            int unitID = (int)单位.剑士;
            for (int i = 0; i < 20; i++ ) {
                GBattle.instance.CreateUnit(MainData.allSeeds.units[unitID], 1, null);
            }
            // This state has no polling callback, so this scheduled 5 second wait is the only way
            // it advances.
            SetNextAction(GuideScene0State.停止进攻, 5);
            GBattle.instance.SetAIMode(GBattle.AIMode.进攻, 1);
        }, null, null);

        /// 停止进攻
        sm.Register(GuideScene0State.停止进攻, () => {
            view.ShowDialog(Lng.GetText("敌人叫来了大量的援军，我们先返回基地。"));
            view.LockTargetShowArrow(ui.transform.FindEx("BtnIdle").gameObject);
            view.PauseGame();
            ui.lockScreen.SetActive(false);
        }, null, () => {
            // Once team 0 is set to 待命, the camera is sent 5 units right of TowerL and 使用禁卫军
            // starts 2 seconds later.
            if (GBattle.aiMode[0] == GBattle.AIMode.待命) {
                var fakeTarget = new GameObject();
                fakeTarget.transform.parent = battle.TowerL.transform.parent;
                fakeTarget.transform.position = battle.TowerL.transform.position + Vector3.right * 5;
                battle.LookObject(fakeTarget, null);

                view.HideArrow();
                view.ResumeGame();
                SetNextAction(GuideScene0State.使用禁卫军, 2);
            }
        });

        // 使用禁卫军
        var btnItem8 = ui.transform.FindEx("Item_8").gameObject;
        sm.Register(GuideScene0State.使用禁卫军, () => {
            // Uses the literal id 8, matching the Item_8 button found above.
            MainData.role.AddTmpItemNum(8, 1);
            view.PauseGame();
        }, null, () => {
            if (MainData.role.GetItemNum(8) == 0) {
                view.ResumeGame();
                view.HideDialog();
                view.HideArrow();
                SetNextAction(GuideScene0State.点击返回城堡, 3);
            } else {
                if (btnList.transform.localScale.x == 1) {
                    view.ShowDialog(Lng.GetText("禁卫军能直接召唤出一支军队为你战斗！"));
                    view.LockTargetShowArrow(btnItem8);
                } else if (btnList.transform.localScale.x == 0) {
                    view.ShowDialog(Lng.GetText("别担心，使用道具我们就能稳操胜券。"));
                    view.LockTargetShowArrow(btnShow);
                }
            }
        });

        /// 返回防守塔，徐图后进
        sm.Register(GuideScene0State.点击返回城堡, () => {
            // The camera is moved toward the left tower when the step starts, using the same
            // offset as 停止进攻.
            var fakeTarget = new GameObject();
            fakeTarget.transform.parent = battle.TowerL.transform.parent;
            fakeTarget.transform.position = battle.TowerL.transform.position + Vector3.right * 5;
            battle.LookObject(fakeTarget, null);

            view.ShowDialog(Lng.GetText("让部队驻扎起来，他们就会化为城堡弓兵。"));
            view.LockTargetShowArrow(ui.transform.FindEx("BtnDef").gameObject);
            view.PauseGame();
            ui.lockScreen.SetActive(false);
        }, null, () => {
            // On 防守, the new dialog stays visible through the 3 second wait instead of being
            // hidden.
            if (GBattle.aiMode[0] == GBattle.AIMode.防守) {
                view.ShowDialog(Lng.GetText("用城堡弓兵阻击敌军，保存实力。"));
                view.HideArrow();
                view.ResumeGame();
                SetNextAction(GuideScene0State.使用巨人, 3.0f);
            }
        });

        // 使用巨人
        var btnItem9 = ui.transform.FindEx("Item_9").gameObject;
        sm.Register(GuideScene0State.使用巨人, () => {
            MainData.role.AddTmpItemNum((int)物品.巨人之骸, 1);
            view.PauseGame();
        }, null, () => {
            if (MainData.role.GetItemNum((int)物品.巨人之骸) == 0) {
                view.ResumeGame();
                view.HideDialog();
                view.HideArrow();
                SetNextAction(GuideScene0State.控制巨人, 2);
            } else {
                if (btnList.transform.localScale.x == 1) {
                    view.ShowDialog(Lng.GetText("看我们发现了什么？一个巨人之骸，快召唤他！"));
                    view.LockTargetShowArrow(btnItem9);
                } else if (btnList.transform.localScale.x == 0) {
                    view.ShowDialog(Lng.GetText("让我们看看道具箱里还有什么。"));
                    view.LockTargetShowArrow(btnShow);
                }
            }
        });

        // A local captured by the closure, so the dialog is shown only on the first poll. The
        // arrow, in contrast, is re-locked on the giant every frame so it follows the moving unit.
        var showTxt = true;
        sm.Register(GuideScene0State.控制巨人, () => {
            // Any team 0 GGaint is stored with passHit false, and every other unit gets passHit
            // true. If several giants exist, the last one in the list is kept.
            for (int i = 0; i < battle.units.Count; i++) {
                if (battle.units[i].gd.team == 0 && battle.units[i] is GGaint) {
                    theGaint = (battle.units[i] as GGaint);
                    theGaint.passHit = false;
                } else {
                    battle.units[i].passHit = true;
                }
            }
        }, null, () => {
            if (showTxt) {
                view.ShowDialog(Lng.GetText("你可以亲自操纵场上的单位，来试试操纵巨人。"));
                showTxt = false;
            }
            view.LockTargetShowArrow(theGaint.gameObject);

            // Once the player controls the giant, passHit is cleared on every unit before the 5
            // second wait.
            if (theGaint.IsControlByUser()) {
                for (int i = 0; i < battle.units.Count; i++) {
                    battle.units[i].passHit = false;
                }
                SetNextAction(GuideScene0State.关闭控制, 5);
            }
        });

        /// 关闭控制
        sm.Register(GuideScene0State.关闭控制, () => {
            // Shows the shared close button and points the arrow at the giant's own close button.
            GBattle.instance.ui.userInterface.btnClose.gameObject.SetActive(true);
            view.LockTargetShowArrow(theGaint.userInterface.btnClose.gameObject);
            view.ShowDialog(Lng.GetText("如果你不想自己操纵，就点击这里！"));
        }, null, () => {
            if (!theGaint.IsControlByUser()) {
                SetNextAction(GuideScene0State.点击待机, 0.0f);
            }
        });

        // 集结待命
        sm.Register(GuideScene0State.点击待机, () => {
            view.ShowDialog(Lng.GetText("现在让部队集结起来，准备最后的进攻！"));
            view.LockTargetShowArrow(ui.transform.FindEx("BtnIdle").gameObject);
            view.PauseGame();
            ui.lockScreen.SetActive(false);
        }, null, () => {
            if (GBattle.aiMode[0] == GBattle.AIMode.待命) {
                view.HideArrow();
                SetNextAction(GuideScene0State.使用医疗兵, 2);
                view.ResumeGame();
            }
        });

        // 使用医疗兵
        var btnItem6 = ui.transform.FindEx("Item_6").gameObject;
        sm.Register(GuideScene0State.使用医疗兵, () => {
            MainData.role.AddTmpItemNum((int)物品.虔诚之心, 1);
            view.PauseGame();
        }, null, () => {
            if (MainData.role.GetItemNum((int)物品.虔诚之心) == 0) {
                view.ResumeGame();
                view.HideDialog();
                view.HideArrow();
                SetNextAction(GuideScene0State.最后的进攻, 3);
            } else {
                if (btnList.transform.localScale.x == 1) {
                    view.ShowDialog(Lng.GetText("牧师只能通过信仰之心召唤，他能治疗受伤的单位。"));
                    view.LockTargetShowArrow(btnItem6);
                } else if (btnList.transform.localScale.x == 0) {
                    view.ShowDialog(Lng.GetText("对了，我们的部队还缺少医疗者。"));
                    view.LockTargetShowArrow(btnShow);
                }
            }
        });

        // 进攻
        sm.Register(GuideScene0State.最后的进攻, () => {
            view.ShowDialog(Lng.GetText("对敌人发起最后的进攻，胜利属于我们！"));
            view.LockTargetShowArrow(ui.transform.FindEx("BtnAttack").gameObject);
            // Grants 3 of every item id from 1 to 9 before the last attack.
            for (int i = 1; i <= 9; i++ ) {
                MainData.role.AddTmpItemNum(i, 3);
            }
            view.PauseGame();
        }, null, () => {
            if (GBattle.aiMode[0] == GBattle.AIMode.进攻) {
                view.ResumeGame();
                SetNextAction(GuideScene0State.结束, 0.0f);
            }
        });

        // 结束 has no polling callback and no transition out, so the guide stops here.
        sm.Register(GuideScene0State.结束, () => {
            view.HideArrow();
            view.HideDialog();
        }, null, null);

        SetNextAction(GuideScene0State.指引造矿工, 1.0f);
    }

    /// <summary>
    /// Disabling the component stops Update, so the machine is never polled again. The following
    /// lines undo what Start and the steps locked or hid.
    /// </summary>
    public override void PassGuide() {
        base.PassGuide();
        this.enabled = false;
        battle.enableAI = true;
        btn2.SetActive(true);
        MapPinch.允许拖动 = true;
        // Forcing 结束 runs its setup. The arrow and dialog are still hidden explicitly below, and
        // the game is resumed in case a step had paused it.
        sm.ChangeState(GuideScene0State.结束);

        view.HideArrow();
        view.HideDialog();
        view.ResumeGame();
        view.guideMoveScreen.SetActive(false);
        GBattle.instance.ui.userInterface.btnClose.gameObject.SetActive(true);
        battle.ui.userInterface.CloseUserInterface();
    }

    /// <summary>
    /// With delay 0 the switch happens inside the calling callback, so the new state's setup runs
    /// at once. Otherwise the machine waits in 等待. Example: SetNextAction(使用箭雨, 3) enters 等待 with
    /// delayTime 3, and about 3 seconds later changes to 使用箭雨.
    /// </summary>
    void SetNextAction(GuideScene0State nextState, float delay) {
        if (delay == 0) {
            sm.ChangeState(nextState);
        }
        else {
            sm.ChangeState(GuideScene0State.等待);
            this.delayTime = delay;
            this.nextState = nextState;
        }
    }

    void Update() {
        sm.Update();
    }
    /// <summary>
    /// Values 0 to 18 follow the order of play, and 等待 sits outside them at -1. The actual sequence
    /// comes from the SetNextAction calls, not from these numbers.
    /// </summary>
    enum GuideScene0State {
        等待 = -1,
        指引造矿工 = 0,
        飞箱子 = 1,
        展开道具 = 2,
        玩家造棒子 = 3,
        玩家滚动屏幕 = 4,
        玩家点进攻 = 5,
        屏幕动到敌人侧 = 6,
        使用箭雨 = 7,
        敌人增援 = 8,
        停止进攻 = 9,
        使用禁卫军 = 10,
        点击返回城堡 = 11,
        使用巨人 = 12,
        控制巨人 = 13,
        关闭控制 = 14,
        点击待机 = 15,
        使用医疗兵 = 16,
        最后的进攻 = 17,
        结束 = 18,
    }
}
