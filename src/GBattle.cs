/*
 * Runs one two-team battle scene: CreateNewBattle sets the static instance, difficulty, towers,
 * mines, UI and camera, and each Update then drives tower archers, the enemy AI, arrow rain, build
 * queues, timeline spawns and the end check before advancing the battle clock. Every unit enters
 * through a CreateUnit overload, which applies difficulty, tournament head bonuses and barrack
 * upgrades, places it in a formation and adds its people count; RemoveUnit takes the count back.
 * Item buffs are stored as expiry times on currTime. A finished battle goes BattleEnd, then a
 * camera move, then LastEnd, which raises onBattleEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WB01.GD;
using WB01.SD;
using Random = UnityEngine.Random;


public partial class GBattle : MonoBehaviour
{
    /// <summary>
    /// 玩家选中的角色
    /// </summary>
    public GameObject selectedRole;


    /// <summary>
    /// Static handle set in CreateNewBattle and cleared in CloseBattle; IsBattleEnd treats a null
    /// handle as an ended battle, so Update does nothing until a battle has been created.
    /// </summary>
    public static GBattle instance;
    /// <summary>
    /// Raised from LastEnd with the winning team index, where 0 is the left side (TowerL) and 1 the
    /// right side (TowerR).
    /// </summary>
    public System.Action<int> onBattleEnd;
    public System.Action onResetBattle;
    public System.Action onExitBattle;

    /// <summary>
    /// Template label that PopText clones under the same parent when its pool has no inactive label
    /// to reuse.
    /// </summary>
    public Text hurtPopSeed;
    public Transform actorsRoot;
    /// <summary>
    /// Every unit made by CreateUnit, including the towers and the roadblock once spawned; the AI,
    /// formations, archers and end checks all scan this list.
    /// </summary>
    public List<GUnit> units = new List<GUnit>();
    public List<GArrow> arrows = new List<GArrow>();
    public List<GActor> mineList = new List<GActor>();
    public GTowerArcher tArcherSeed;
    /// <summary>
    /// Per-team pools of tower archers grown by UpdateTowerArcher; entries are switched on and off
    /// with isOn and are not removed here.
    /// </summary>
    public List<GTowerArcher> larchers = new List<GTowerArcher>();
    public List<GTowerArcher> rarchers = new List<GTowerArcher>();


    public GD_Battle gd; //运行的战斗数据

    //战斗UI
    public UIBattle ui;

    //左边基地
    public GUnit TowerL;

    //右边基地
    public GUnit TowerR;

    //路障
    public GRoadblock roadBlock;

    //拉伸定位
    public Transform titleRoot;


    /// <summary>
    /// Battle clock, reset to 0 per battle and advanced at the end of each Update; because Update
    /// returns early once the battle ends, item timers and the healing loop stop with it.
    /// </summary>
    public float currTime; //场景运行时间
    /// <summary>
    /// Indexed by team; both entries are reset to 待命 at battle start, UpdateEnemyAI changes only
    /// entry 1, and ChangeAIMode sets entry 0.
    /// </summary>
    public static AIMode[] aiMode = new AIMode[]
    {
        AIMode.待命,
        AIMode.待命
    };

    public MainData.GMode mode;
    public Renderer blackMark;
    /// <summary>
    /// Holds currTime as it stood before the latest increment; UpdateTimeline compares timeAt with
    /// it, and its -1 start keeps the time-based pass from firing on the first frame.
    /// </summary>
    public float prevTime = -1;
    public float passTime;

    public GUnit userControlUnit;

    public bool isBattleEnd;
    private bool isTimelineEnd;

    public enum AIMode
    {
        防守,
        待命,
        进攻,
        无意义
    }

    /// <summary>
    /// Scales enemy max HP through hpMaxPlus in CreateUnit; difficulty 1, 2 and 3 set 0.85, 1.1 and
    /// 1.35, and any other difficulty keeps the previous value.
    /// </summary>
    public float enemyDiffRate = 0.85f;

    //位置编队
    public GFormation fTeam0 = new GFormation();
    public GFormation fTeam1 = new GFormation();
    //箭雨道具技能
    public GArrow arrow;

    /// <summary>
    /// Maps an item id to the currTime at which its effect expires; GetItemDuration subtracts
    /// currTime, so an id that was never used gives -currTime and counts as inactive.
    /// </summary>
    Dictionary<int, float> useItemTick = new Dictionary<int, float>();

    //气浪UI
    private List<Text> hurtPool = new List<Text>();

    /// <summary>
    /// Indices 0, 1 and 2 are the floor, near and far layers that ChangeBG retextures from the
    /// matching arrays.
    /// </summary>
    public Renderer[] rds;
    public Texture[] floor;
    public Texture[] near;
    public Texture[] far;


    /// <summary>
    /// atkBP is the enemy people count the AI must exceed before it considers attacking. mode must
    /// be stored before endless units are created, because SetHeadAdd reads instance.mode.
    /// </summary>
    public void CreateNewBattle(GD_Battle battle, UIBattle ui, MainData.GMode mode, int diff, 进攻策略 aiAtk,
        撤退策略 aiFbk,
        int atkBP)
    {
        Debug.Log("战争开始");
        SDKInterface.EnterBattleToSdk(); //事件埋点,自定义事件接口
        MainData.role.battleKillNum = 0;
        MainData.role.tmpItems = new Dictionary<int, int>();
        // sceneBG counts from 1, so 1 is subtracted to index the background arrays.
        ChangeBG(battle.sd.sceneBG - 1);
        aiMode[0] = AIMode.待命;
        aiMode[1] = AIMode.待命;
        // Fresh empty build queues keep orders from an earlier battle out of this one.
        battle.teamDict[0].buildList = new List<int>();
        battle.teamDict[1].buildList = new List<int>();

        // Set before any unit is created, since SetHeadAdd and the build timers read instance.
        instance = this;
        this.ui = ui;

        gameObject.SetActive(true);

        this.gd = battle;
        this.mode = mode;
        this.currTime = 0;


        switch (diff)
        {
            case 1:
                enemyDiffRate = 0.85f;
                break;
            case 2:
                enemyDiffRate = 1.1f;
                break;
            case 3:
                enemyDiffRate = 1.35f;
                break;
        }


        this.AIAtk = aiAtk;
        this.AIFbk = aiFbk;
        this.atkBP = atkBP;
        //塔  左边我方 右边敌方
        TowerL.gd = new GD_Unit();
        TowerL.gameObject.SetActive(false);
        // Towers sit at plus and minus sceneWidth on x, 1.5 up, and mines and the camera are
        // placed relative to them.
        TowerL.transform.localPosition = Vector3.left * gd.sceneWidth + Vector3.up * 1.5f;
        TowerR.gd = new GD_Unit();
        TowerR.gameObject.SetActive(false);
        TowerR.transform.localPosition = Vector3.right * gd.sceneWidth + Vector3.up * 1.5f;

        roadBlock.InitRoadblock();
        roadBlock.gameObject.SetActive(false);

        // The first mine is fixed 4 to the right of the tower and each later one is pushed 3
        // further plus a random 4.5 to 7; for example, the third mine lands 10.5 to 13 from the
        // tower.
        for (int i = 0; i < gd.ourMine; i++)
        {
            float _x = Random.Range(4.5f, 7) + i * 3;
            float _y = Random.Range(0.75f, 2.25f);
            if (i == 0) _x = 4;

            CreateMine(TowerL.transform.localPosition + new Vector3(_x, _y));
        }

        for (int i = 0; i < gd.enemyMine; i++)
        {
            float _x = Random.Range(4f, 7f) + i * 3;
            float _y = Random.Range(0.5f, 2.5f);
            if (i == 0) _x = 4;

            // Subtracting (x, -y) mirrors the player layout: the mine goes x to the left of the
            // right tower and y upward.
            CreateMine(TowerR.transform.localPosition - new Vector3(_x, -_y));
        }

        for (int i = 0; i < gd.centerMine; i++)
        {
            float _y = Random.Range(0.5f, 2.5f);

            // The integer overload of Random.Range excludes its maximum, so centre mines get whole
            // x values from -5 to 4.
            CreateMine(new Vector3(Random.Range(-5, 5), _y));
        }

        ui.gameObject.SetActive(true);
        ui.SetData(this, gd.teamDict[0], gd.lUnits);

        //镜头位置矫正
        var tPos = Camera.main.transform.position;
        tPos.x = TowerL.transform.position.x + 2.6875f;
        Camera.main.transform.position = tPos;

        Debug.Log(gd.sd.name);
        if (gd.sd != null)
        {
            switch (mode)
            {
                case MainData.GMode.故事:
                    ui.ShowStartDesc(gd.sd.startDesc);
                    break;
                case MainData.GMode.锦标赛:
                    var sdMatchRole = MainData.role.match.GetEnemy();
                    ui.MatchInitUI();

                    break;
                // Endless mode recreates carried-over units from their saved GD_Unit data and
                // skips the roadblock, which is a single scene object reused by CreateUnit.
                case MainData.GMode.无尽:
                    if (MainData.role.endless.curSceneId != 1)
                    {
                        ui.ShowEndless();
                    }

                    for (int i = 0; i < MainData.role.endless.units.Count; i++)
                    {
                        var u = MainData.role.endless.units[i];
                        职业 job = (职业)u.sd.job;
                        if (job != 职业.路障)
                        {
                            CreateUnit(u);
                        }
                    }

                    break;
            }
        }


        blackMark.gameObject.SetActive(false);
        ui.MarkFadeOut();
        MapPinch.允许拖动 = true;

        GAudio.PlayBGM(1);
    }




    //游戏流程



    /// <summary>
    /// 重新游戏
    /// </summary>
    public void ResetGame()
    {
        // The reset callback fires only after the black mask has faded fully opaque over one
        // second.
        GAudio.StopBGM();
        gd.sd = null;
        blackMark.gameObject.SetActive(true);
        blackMark.material.DOFade(1, 1).OnComplete(() => { onResetBattle?.Invoke(); });
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void ExitGame()
    {
        gd.sd = null;
        blackMark.gameObject.SetActive(true);
        blackMark.material.DOFade(1, 1f).OnComplete(() => { onExitBattle?.Invoke(); });
    }

    /// <summary>
    /// Static so units and the healing coroutine can poll it without holding a reference.
    /// </summary>
    public static bool IsBattleEnd()
    {
        return instance == null || instance.isBattleEnd;
    }

    /// <summary>
    /// Per-frame order matters: spawns and AI run first, then the end check, and the clocks advance
    /// last, so every system in a frame sees the same currTime.
    /// </summary>
    void Update()
    {
        if (IsBattleEnd()) return;


        //单位生成

        UpdateTowerArcher();

        UpdateEnemyAI();


        UpdateArrowRain();

        UpdateBuilding();

        //单位语音时间线
        UpdateTimeline();

        CheckBattleEnd();

        if (userControlUnit != null)
        {
            selectedRole.transform.position = userControlUnit.transform.position + new Vector3(0, 0, 1f);
        }
        else
        {
            // With no controlled unit, the selection marker is parked far above the scene instead
            // of being deactivated.
            selectedRole.transform.position = Vector3.up * 9999;
        }

        prevTime = currTime;
        currTime += Time.deltaTime;
        passTime += Time.deltaTime;
    }

    /// <summary>
    /// Both passes walk the list backwards, so RemoveAt does not skip the next entry. An entry
    /// fires once and is then removed, so the second pass never repeats the first.
    /// </summary>
    private void UpdateTimeline()
    {
        //时间触发
        for (int i = gd.timeline.Count - 1; i >= 0; i--)
        {
            var stl = gd.timeline[i];
            // Entries with timeAt 0 and a tower threshold of 1 fire at once, without waiting for
            // prevTime to reach 0.
            if (stl.timeAt == 0 && stl.towerFireHpRate == 1)
            {
                gd.timeline.RemoveAt(i);
                SD_Unit tSd = MainData.allSeeds.units[stl.uid];
                for (int j = 0; j < stl.num; j++)
                {
                    GUnit unit = CreateUnit(tSd, stl.team);
                    if (unit.gd.team == 1)
                    {
                        // Enemy spawns are scaled by hpRate and atkRate: for hpMax 200 and hpRate
                        // 0.5, hpMaxPlus drops by 100, and hp is then refilled to the new maximum;
                        // rates above 1 raise the stats.
                        unit.gd.hpMaxPlus -= (int)(unit.gd.hpMax - unit.gd.hpMax * stl.hpRate);
                        unit.gd.hp = unit.gd.hpMax;
                        unit.gd.atkPlus -= (int)(unit.gd.atk - unit.gd.atk * stl.atkRate);
                    }
                }

                if (stl.popText != null && stl.popText != string.Empty)
                {
                    ui.PopText(stl.popText, stl.popFaceId, 2);
                }
            }
        }

        //塔血
        for (int i = gd.timeline.Count - 1; i >= 0; i--)
        {
            var stl = gd.timeline[i];
            // The threshold is checked against the tower of the entry's own team; a tower with
            // sdId 0 counts as rate 0, so only the time condition matters for it.
            var gdUnit = stl.team == 0 ? TowerL.gd : TowerR.gd;
            var rate = 1f;
            if (gdUnit.sdId == 0)
            {
                rate = 0;
            }
            else
            {
                rate = (float)gdUnit.hp / gdUnit.hpMax;
            }

            // For example, timeAt 30 with towerFireHpRate 0.5 fires once prevTime is at least 30
            // and the tower is at half health or below.
            if (stl.timeAt <= prevTime && rate <= stl.towerFireHpRate)
            {
                gd.timeline.RemoveAt(i);
                SD_Unit tSd = MainData.allSeeds.units[stl.uid];
                for (int j = 0; j < stl.num; j++)
                {
                    GUnit unit = CreateUnit(tSd, stl.team);
                    if (unit.gd.team == 1)
                    {
                        unit.gd.hpMaxPlus -= (int)(unit.gd.hpMax - unit.gd.hpMax * stl.hpRate);
                        unit.gd.hp = unit.gd.hpMax;
                        unit.gd.atkPlus -= (int)(unit.gd.atk - unit.gd.atk * stl.atkRate);
                    }
                }

                if (stl.popText != null && stl.popText != string.Empty)
                {
                    ui.PopText(stl.popText, stl.popFaceId, 2);
                }
            }
        }

        //时间线是否走完
        isTimelineEnd = gd.timeline.Count == 0;
    }


    /// <summary>
    /// Only the front of each queue counts down. A finished unit waits with its timer at 0,
    /// retrying each frame, until people capacity allows it.
    /// </summary>
    void UpdateBuilding()
    {
        //单位生产
        for (int team = 0; team < 2; team++)
        {
            var gdTeam = gd.teamDict[team];
            if (gdTeam.buildDt >= 0 && gdTeam.buildList.Count > 0)
            {
                gdTeam.buildDt -= Time.deltaTime;
                gdTeam.buildDt = Mathf.Max(0, gdTeam.buildDt);
                var sdId = gdTeam.buildList[0];
                var sd = MainData.allSeeds.units[sdId];
                if (gdTeam.buildDt == 0)
                {
                    //生产超资源检查
                    if (gdTeam.curPeople + sd.people <= gdTeam.maxPeople)
                    {
                        CreateUnit(sd, team);
                        gdTeam.buildList.RemoveAt(0);
                        if (gdTeam.buildList.Count > 0)
                        {
                            var _sd = MainData.allSeeds.units[gdTeam.buildList[0]];
                            // The next entry's time is costTime times buildTimeRate; with 鼓舞士气
                            // active, team 0 halves it and divides by its head bonus, team 1
                            // always divides by its own, and team 0 without the item uses the base
                            // time; for example, 10 / 2 / 1.25 gives 4.
                            gdTeam.buildDt = _sd.costTime * gdTeam.buildTimeRate;
                            if (instance.GetItemDuration((int)物品.鼓舞士气) > 0 && team == 0)
                            {
                                gdTeam.buildDt /= 2;
                                gdTeam.buildDt /= MainData.GetHeadBonus(0, 0, mode);
                            }
                            else
                            {
                                if (team == 1)
                                {
                                    gdTeam.buildDt /= MainData.GetHeadBonus(1, 0, mode);
                                }
                            }
                        }

                        if (team == 0)
                        {
                            //成就检测
                            if (gdTeam.buildList.Count == 0 && gdTeam.curPeople == gdTeam.maxPeople)
                            {
                                GAchievement.FireAchievement(GAchievement.成就.最高人数);
                            }

                            var miner = 0;
                            var archer = 0;
                            var sparta = 0;
                            // Team 0 units are counted without a death check, and the thresholds
                            // are tested after each unit is counted, so an achievement can fire
                            // partway through the scan and again on later productions.
                            for (int i = 0; i < units.Count; i++)
                            {
                                if (units[i].gd.team == 0)
                                {
                                    if (units[i] is GMiner)
                                    {
                                        miner++;
                                    }
                                    else if (units[i] is GArcher)
                                    {
                                        archer++;
                                    }
                                    else if (units[i] is GSparta)
                                    {
                                        sparta++;
                                    }
                                }

                                if (miner >= 8)
                                {
                                    GAchievement.FireAchievement(GAchievement.成就.全力经济);
                                }

                                if (archer >= 12)
                                {
                                    GAchievement.FireAchievement(GAchievement.成就.弓箭手队形);
                                }

                                if (sparta >= 8)
                                {
                                    GAchievement.FireAchievement(GAchievement.成就.方阵);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gold is deducted without a check here; CheckCost is the separate test. The timer starts only
    /// when this entry is the first in the queue, and later entries get their time from
    /// UpdateBuilding when the one ahead finishes.
    /// </summary>
    public void BuildUnit(int sid, int teamId)
    {
        var gdTeam = gd.teamDict[teamId];
        var sd = MainData.allSeeds.units[sid];
        gdTeam.buildList.Add(sid);
        if (gdTeam.buildList.Count == 1)
        {
            gdTeam.buildDt = sd.costTime * gdTeam.buildTimeRate;
            if (instance.GetItemDuration((int)物品.鼓舞士气) > 0 && teamId == 0)
            {
                gdTeam.buildDt /= 2;
                gdTeam.buildDt /= MainData.GetHeadBonus(0, 0, mode);
            }
            else
            {
                if (teamId == 1)
                {
                    gdTeam.buildDt /= MainData.GetHeadBonus(1, 0, mode);
                }
            }
        }

        gdTeam.gold -= sd.cost;
    }

    /// <summary>
    /// Restarts the front entry's full build time, dropping progress made so far; when 鼓舞士气 is
    /// active it halves the time and divides by team 0's head bonus for whichever team is passed.
    /// </summary>
    public void ResetBuildDt(GD_Team team)
    {
        if (team.buildList.Count > 0)
        {
            var sid = team.buildList[0];
            var sd = MainData.allSeeds.units[sid];
            team.buildDt = sd.costTime * team.buildTimeRate;
            if (instance.GetItemDuration((int)物品.鼓舞士气) > 0)
            {
                team.buildDt /= 2;
                team.buildDt /= MainData.GetHeadBonus(0, 0, mode);
            }
        }
    }

    /// <summary>
    /// winType -1 turns off every end condition, including loss of the left tower. The left tower
    /// is checked first, so a player loss wins over a same-frame victory.
    /// </summary>
    void CheckBattleEnd()
    {
        if (gd.winType == -1)
        {
            return;
        }

        if (TowerL.IsDead())
        {
            BattleEnd(1);
            return;
        }

        switch (gd.winType)
        {
            case 0: //击败敌方基地
                if (TowerR.IsDead())
                {
                    BattleEnd(0);
                    return;
                }

                break;
            case 1: //击败所有敌人
                if (isTimelineEnd)
                {
                    // enemyAlive is true while at least one living enemy remains, and the battle
                    // ends only when it stays false.
                    var enemyAlive = false;
                    for (int i = 0; i < units.Count; i++)
                    {
                        if (units[i].gd.team == 1 && !units[i].IsDead())
                        {
                            enemyAlive = true;
                            break;
                        }
                    }

                    if (enemyAlive == false)
                    {
                        BattleEnd(0);
                        return;
                    }
                }

                break;
        }
    }


    /// <summary>
    /// 战斗结束
    /// </summary>
    /// <param name="winTeam"></param>
    public void BattleEnd(int winTeam)
    {
        // Disabling this component and each unit stops all further Update calls; winners play
        // animWin and the rest animStand, each only if that animation is set.
        isBattleEnd = true;
        this.enabled = false;
        for (int i = 0; i < units.Count; i++)
        {
            units[i].enabled = false;
            if (units[i].gd.team == winTeam)
            {
                if (units[i].aiData.animWin != null)
                {
                    units[i].PlayAnim(units[i].aiData.animWin);
                }
            }
            else
            {
                if (units[i].aiData.animStand != null)
                {
                    units[i].PlayAnim(units[i].aiData.animStand);
                }
            }
        }

        //镜头拉伸
        LookObject(winTeam == 0 ? TowerR.gameObject : TowerL.gameObject, () =>
        {
            this.transform.DOScale(1.1f, 1).OnComplete(() =>
            {
                ui.lockScreen.SetActive(true);
                LastEnd(winTeam);
            });
        });
    }


    /// <summary>
    /// 镜头看向某个对象
    /// </summary>
    /// <param name="obj"></param>
    public void LookObject(GameObject obj, System.Action onComplete)
    {
        // The screen stays locked for the one-second OutExpo camera move and is unlocked just
        // before onComplete runs.
        float xPos = obj.transform.position.x;
        ui.lockScreen.SetActive(true);
        Camera.main.transform.DOMoveX(xPos, 1).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            ui.lockScreen.SetActive(false);
            onComplete?.Invoke();
        });
    }

    /// <summary>
    /// Each listed mode raises onBattleEnd and then plays BGM 3 when team 0 won or 4 otherwise; any
    /// other mode does neither.
    /// </summary>
    void LastEnd(int winTeam)
    {
        switch (mode)
        {
            case MainData.GMode.引导:
            case MainData.GMode.故事:
            case MainData.GMode.无尽:
            case MainData.GMode.石中剑:
                onBattleEnd?.Invoke(winTeam);
                GAudio.PlayBGM(winTeam == 0 ? 3 : 4);

                break;
            case MainData.GMode.锦标赛:
                var sdMatchRole = MainData.role.match.GetEnemy();
                onBattleEnd?.Invoke(winTeam);
                GAudio.PlayBGM(winTeam == 0 ? 3 : 4);

                break;
        }
    }





    /// <summary>
    /// Clearing instance first makes IsBattleEnd true for any coroutine or unit still polling it.
    /// Each unit and arrow has its component and its GameObject destroyed, then the UI and this
    /// object.
    /// </summary>
    public void CloseBattle()
    {
        instance = null;
        for (int i = 0; i < units.Count; i++)
        {
            Destroy(units[i]);
            Destroy(units[i].gameObject);
        }

        units = null;
        for (int i = 0; i < arrows.Count; i++)
        {
            Destroy(arrows[i]);
            Destroy(arrows[i].gameObject);
        }

        arrows = null;

        Destroy(ui.gameObject);
        Destroy(this.gameObject);
    }


    /// <summary>
    /// 箭雨?
    /// </summary>
    private void UpdateArrowRain()
    {
        // While 万箭齐发 is active, one arrow spawns per frame, so the arrow count depends on frame
        // rate. x is random between the towers, and the start point is raised 20 on both y and z
        // above a ground height of 0 to 4.
        var dur = GetItemDuration((int)物品.万箭齐发);
        if (dur <= 0)
        {
            return;
        }

        var minX = TowerL.transform.localPosition.x;
        var maxX = TowerR.transform.localPosition.x;

        float yMin = 0;
        float yMax = 4;
        float rX = UnityEngine.Random.Range(minX, maxX);
        float rY = UnityEngine.Random.Range(yMin, yMax);
        var initPos = new Vector3(rX, rY + 20, rY + 20);
        var arr = Instantiate(arrow, initPos, Quaternion.identity, actorsRoot);
        arr.Setup(false, 10f, 0, rY, 0, 1f, initPos, 0);
    }

    /// <summary>
    /// SyncZ runs after the position is set, so it works from the final spot; each mine is also
    /// tracked in mineList.
    /// </summary>
    public GActor CreateMine(Vector3 localPos)
    {
        var seed = GActorDict.GetPrefabByJob(职业.矿);
        var mine = Instantiate(seed, actorsRoot).GetComponent<GActor>();
        mine.transform.localPosition = localPos;
        mineList.Add(mine);
        mine.SyncZ();
        return mine;
    }

    /// <summary>
    /// 超资源检查
    /// </summary>
    /// <returns></returns>
    public bool CheckCost(SD_Unit sd, int teamId)
    {
        var gdTeam = gd.teamDict[teamId];
        if (gdTeam.gold < sd.cost)
        {
            return false;
        }

        if (gdTeam.curPeople + sd.people > gdTeam.maxPeople)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Towers and the roadblock reuse their scene objects, other jobs instantiate a prefab, and obj
    /// clones a given template. Stats are set in order: difficulty for team 1, refill hp to max,
    /// head bonuses, then team 0 upgrades. The people count is added last, including for buildings.
    /// </summary>
    public GUnit CreateUnit(SD_Unit sd, int teamId, GUnit obj = null)
    {
        GD_Unit gdu = new GD_Unit();
        gdu.sdId = sd.id;
        gdu.team = teamId;
        var job = (职业)sd.job;
        GUnit newUnit = null;
        if (obj == null)
        {
            if (job == 职业.基地)
            {
                newUnit = gdu.team == 0 ? TowerL : TowerR;
                newUnit.gameObject.SetActive(true);
            }
            else if (job == 职业.路障)
            {
                newUnit = roadBlock;
                roadBlock.gameObject.SetActive(true);
            }
            else
            {
                var seed = GActorDict.GetPrefabByJob(job);
                newUnit = Instantiate(seed, actorsRoot).GetComponent<GUnit>();
            }
        }
        else
        {
            newUnit = Instantiate(obj, actorsRoot);
        }


        newUnit.InitData(gdu);
        newUnit.InitTitle(titleRoot);
        newUnit.SyncZ();
        // For hpMax 100 at rate 0.85, baseLife is 15 and hpMaxPlus becomes -15; at 1.35 it becomes
        // +35.
        if (gdu.team == 1)
        {
            var baseLife = gdu.hpMax - (int)(gdu.hpMax * enemyDiffRate);
            gdu.hpMaxPlus = -baseLife;
        }

        gdu.hp = gdu.hpMax;

        //增加头部属性
        SetHeadAdd(gdu);
        
        units.Add(newUnit);

        // Only melee units (isCloser) of the listed jobs join a GFormation; their slots come from
        // formationPos in UpdateFormation.
        if (newUnit.aiData.isCloser) //位置编队
        {
            if (job == 职业.剑士 ||
                job == 职业.矛兵 ||
                job == 职业.召唤 ||
                job == 职业.普通僵尸 ||
                job == 职业.重甲僵尸 ||
                job == 职业.灵风剑士 ||
                job == 职业.灵风枪兵)
            {
                var formation = teamId == 0 ? fTeam0 : fTeam1;
                formation.AddUnit(newUnit);
            }
        }

        switch (job)
        {
            case 职业.路障:
            case 职业.基地:
                if (gdu.team == 0)
                {
                    // Team 0 buildings add the construction bonus to both hp and hpMaxPlus, so max
                    // health rises with current health.
                    var hpBonus = (int)(MainData.GetConstructionUnit(3) * gdu.hp);
                    gdu.hp += hpBonus;
                    gdu.hpMaxPlus += hpBonus;
                    Debug.Log("基地生命值" + gdu.hp);
                }

                break;
            default:

                if (gdu.team == 0)
                {
                    int xz_level = 1; //己方小兵兵种名及等级
                    // The last matching owned entry decides the level; a star of 1 or less keeps
                    // level 1 for the lvBarrack lookup.
                    foreach (var each in MainData.role.ownUnitList)
                    {
                        if (sd.id == each.id)
                        {
                            var unit = each;
                            if (unit.star > 1)
                            {
                                xz_level = unit.star;
                            }
                            Debug.Log("单位id " + unit.id);
                        }
                    }

                    Debug.Log("单位星级" + xz_level);

                    var hpBefore = gdu.hp;
                    // For hp 100, a construction value of 0.1 and baselife 1.2, hp becomes (10 +
                    // 100) * 1.2 = 132, and hpMaxPlus grows by 32 so max health follows.
                    gdu.hp = (int)((Math.Ceiling(MainData.GetConstructionUnit(2) * gdu.hp) + gdu.hp) *
                                   MainData.allSeeds.lvBarrack[xz_level].baselife);//由于兵营提升小兵血量
                    Debug.Log("生命值" + gdu.hp);
                    gdu.hpMaxPlus += gdu.hp - hpBefore;
                    var atkPlusBefore = gdu.atkPlus;
                    // atkPlus is set so attack reaches ceil((c + 1) * atk * baseAtk) plus any
                    // earlier bonus; for atk 20, c 0.1 and baseAtk 1.5, that gives 33, so atkPlus
                    // = 13 + before. Defence below uses the same form.
                    gdu.atkPlus = (int)(Math.Ceiling((MainData.GetConstructionUnit(2) + 1) * gdu.atk *
                                                     MainData.allSeeds.lvBarrack[xz_level].baseAtk)) - gdu.atk + atkPlusBefore;//由于攻击建筑增加小兵攻击力
                    Debug.Log("攻击修正" + gdu.atkPlus);
                    var defPlusBefore = gdu.defPlus;
                    gdu.defPlus = (int)(Math.Ceiling((MainData.GetConstructionUnit(2) + 1) * gdu.def *
                                                     MainData.allSeeds.lvBarrack[xz_level].basedefense)) - gdu.def + defPlusBefore;//由于防御建筑增加小兵防御力
                    Debug.Log("攻击力" + gdu.atk);
                    Debug.Log("防御" + gdu.def);
                    // At 900 or more both thresholds apply: +3 defence and +20% attack, rounded
                    // up.
                    if (MainData.role.TimeShizhongJian >= 600)
                    {
                        gdu.defPlus += 3;
                        Debug.Log("获得祝福后防御" + gdu.def);
                    }
                    if (MainData.role.TimeShizhongJian >= 900)
                    {
                        gdu.atkPlus += (int)Math.Ceiling(gdu.atk * 0.2);
                        Debug.Log("获得祝福后攻击" + gdu.atk);
                    }
                }
                UpdateFormation();

                //位置偏移
                newUnit.transform.localPosition = newUnit.GetStartPos();
               
                // Lerp between left and right gives a random x offset from -1 to 1 around the
                // start position.
                newUnit.transform.localPosition += Vector3.Lerp(Vector3.left, Vector3.right, UnityEngine.Random.Range(0f, 1f));
                newUnit.SyncZ();
                break;
        }

        if (teamId == 0 || teamId == 1)
        {
            gd.teamDict[teamId].curPeople += gdu.sd.people;
        }

        return newUnit;
    }



    /// <summary>
    /// Applies only in 锦标赛 mode. Team 0 uses the player's head and team 1 the enemy role's skin
    /// minus 1 as index. Only current hp is scaled, not hpMaxPlus. For atk 50 and baseAtk 1.2,
    /// atkPlus gains 10.
    /// </summary>
    private void SetHeadAdd(GD_Unit gdUnit)
    {
        if (instance.mode == MainData.GMode.锦标赛)
        {
            SD_MatchHead sdHead = null;
            if(gdUnit.team == 0)
            {
                sdHead = MainData.allSeeds.matchheads[MainData.role.match.playerRole];
            }else if(gdUnit.team == 1)
            {
                sdHead = MainData.allSeeds.matchheads[MainData.allSeeds.matchroles[MainData.role.match.enemyRoleIndex].skin - 1];
            }

            if(sdHead != null)
            {
                gdUnit.hp = (int)(gdUnit.hp * sdHead.baseLife);
                gdUnit.spdPlus += gdUnit.spd * (sdHead.baseMove - 1);
                gdUnit.defPlus += (int)sdHead.defenseIncrease;
                gdUnit.atkPlus += (int)(gdUnit.atk * (sdHead.baseAtk - 1));
            }
        }
    }

    /// <summary>
    /// Same pipeline as the seed overload but driven by existing unit data, as used for endless
    /// carry-over. Team 0 buildings add the construction bonus to current hp only.
    /// </summary>
    public GUnit CreateUnit(GD_Unit gdu, GUnit obj = null)
    {
        GD_Unit gdUnit = gdu;
        SD_Unit sd = gdu.sd;
        var job = (职业)sd.job;
        GUnit newUnit = null;
        if (obj == null)
        {
            if (job == 职业.基地)
            {
                newUnit = gdUnit.team == 0 ? TowerL : TowerR;
                newUnit.gameObject.SetActive(true);
            }
            else if (job == 职业.路障)
            {
                newUnit = roadBlock;
                roadBlock.gameObject.SetActive(true);
            }
            else
            {
                var seed = GActorDict.GetPrefabByJob(job);
                newUnit = Instantiate(seed, actorsRoot).GetComponent<GUnit>();
            }
        }
        else
        {
            newUnit = Instantiate(obj, actorsRoot);
        }


        newUnit.InitData(gdUnit);
        newUnit.InitTitle(titleRoot);
        newUnit.SyncZ();
        if (gdUnit.team == 1)
        {
            var baseLife = (int)(gdUnit.hpMax - gdUnit.hpMax * enemyDiffRate);
            gdUnit.hpMaxPlus = -baseLife;
        }

        gdUnit.hp = gdUnit.hpMax;

        //增加头部属性
        SetHeadAdd(gdUnit);

        units.Add(newUnit);

        if (newUnit.aiData.isCloser) //位置编队
        {
            if (job == 职业.剑士 ||
                job == 职业.矛兵 ||
                job == 职业.召唤 ||
                job == 职业.普通僵尸 ||
                job == 职业.重甲僵尸 ||
                job == 职业.灵风剑士 ||
                job == 职业.灵风枪兵)
            {
                var formation = gdu.team == 0 ? fTeam0 : fTeam1;
                formation.AddUnit(newUnit);
            }
        }

        switch (job)
        {
            case 职业.路障:
            case 职业.基地:
                if (gdUnit.team == 0)
                {
                    gdUnit.hp += (int)(MainData.GetConstructionUnit(3) * gdUnit.hp);
                    Debug.Log("基地生命值" + gdUnit.hp);
                }
                break;
            default:

                if (gdUnit.team == 0)
                {
                    int xz_level = 1; //己方小兵兵种名及等级
                    foreach (var each in MainData.role.ownUnitList)
                    {
                        if (sd.id == each.id)
                        {
                            var unit = each;
                            if (unit.star > 1)
                            {
                                xz_level = unit.star;
                            }
                            Debug.Log("单位id " + unit.id);
                        }
                    }

                    Debug.Log("单位星级" + xz_level);

                    var hpBefore = gdUnit.hp;
                    gdUnit.hp = (int)((Math.Ceiling(MainData.GetConstructionUnit(2) * gdUnit.hp) + gdUnit.hp) *
                                      MainData.allSeeds.lvBarrack[xz_level].baselife);//由于兵营提升小兵血量
                    Debug.Log("生命值" + gdUnit.hp);
                    gdUnit.hpMaxPlus += gdUnit.hp - hpBefore;
                    var atkPlusBefore = gdUnit.atkPlus;
                    gdUnit.atkPlus = (int)(Math.Ceiling((MainData.GetConstructionUnit(2) + 1) * gdUnit.atk *
                                                     MainData.allSeeds.lvBarrack[xz_level].baseAtk)) - gdUnit.atk + atkPlusBefore;//由于攻击建筑增加小兵攻击力
                    Debug.Log("攻击修正" + gdUnit.atkPlus);
                    var defPlusBefore = gdUnit.defPlus;
                    gdUnit.defPlus = (int)(Math.Ceiling((MainData.GetConstructionUnit(2) + 1) * gdUnit.def *
                                                     MainData.allSeeds.lvBarrack[xz_level].basedefense)) - gdUnit.def + defPlusBefore;//由于防御建筑增加小兵防御力
                    Debug.Log("攻击力" + gdUnit.atk);
                    Debug.Log("防御" + gdUnit.def);
                    if (MainData.role.TimeShizhongJian >= 600)
                    {
                        gdUnit.defPlus += 3;
                        Debug.Log("获得祝福后防御" + gdUnit.def);
                    }
                    if (MainData.role.TimeShizhongJian >= 900)
                    {
                        gdUnit.atkPlus += (int)Math.Ceiling(gdUnit.atk * 0.2);
                        Debug.Log("获得祝福后攻击" + gdUnit.atk);
                    }
                }

                UpdateFormation();

                //位置偏移
                newUnit.transform.localPosition = newUnit.GetStartPos();
                newUnit.transform.localPosition += Vector3.Lerp(Vector3.left, Vector3.right, UnityEngine.Random.Range(0f, 1f));
                newUnit.SyncZ();
                break;
        }

        if (gdu.team == 0 || gdu.team == 1)
        {
            gd.teamDict[gdu.team].curPeople += gdu.sd.people;
        }

        return newUnit;
    }


    /// <summary>
    /// 战斗场景中招募一个人类
    /// </summary>
    public GUnit AddHuman(int uid)
    {
        // Spawns a team 0 unit directly, with no gold cost, queue or build timer; people are still
        // added to the count.
        SD_Unit unit = MainData.allSeeds.units[uid];
        return CreateUnit(unit, 0);
    }



    /// <summary>
    /// The int maps to AIMode by declaration order, 0 防守 to 3 无意义, and always targets team 0.
    /// </summary>
    public void ChangeAIMode(int mode)
    {
        instance.SetAIMode((AIMode)mode, 0);
    }

    public void SetAIMode(AIMode mode, int team)
    {
        if (aiMode[team] != mode)
        {
            aiMode[team] = mode;
        }
    }

    /// <summary>
    /// 塔的士兵管理
    /// </summary>
    private void UpdateTowerArcher()
    {
        // Teams not in 防守 are skipped entirely, so their archers keep whatever isOn state they
        // last had.
        for (int team = 0; team < 2; team++)
        {
            if (aiMode[team] != AIMode.防守)
            {
                continue;
            }

            var behindCount = 0;
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].IsDead() || units[i].gd.team != team)
                {
                    continue;
                }

                // A unit counts when it is more than 5 beyond either tower on x, whichever team it
                // belongs to.
                if (units[i].transform.localPosition.x < (TowerL.transform.localPosition + Vector3.left * 5).x ||
                    units[i].transform.localPosition.x > (TowerR.transform.localPosition + Vector3.right * 5).x)
                {
                    behindCount++;
                }
            }

            var tlist = team == 0 ? larchers : rarchers;

            // One archer per three units, rounded up: 7 units need 3 archers, spaced at heights
            // 4/(3+1)·1, ·2, ·3, which is 1, 2 and 3.
            var toNum = Mathf.CeilToInt(behindCount / 3f);
            for (int i = tlist.Count; i < toNum; i++)
            {
                var archer = Instantiate(tArcherSeed, actorsRoot);
                var h = 4f / (toNum + 1) * (i + 1);
                archer.offsetPos = new Vector3(0, h, h);
                archer.InitByTeam(team);
                archer.InitTitle(null);
                tlist.Add(archer);
            }

            for (int i = 0; i < toNum; i++)
            {
                tlist[i].isOn = true;
                var h = 4f / (toNum + 1) * (i + 1);
                tlist[i].offsetPos = new Vector3(0, h, h);
            }

            for (int i = toNum; i < tlist.Count; i++)
            {
                tlist[i].isOn = false;
            }
        }
    }

    /// <summary>
    /// 计算配置编队
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="i"></param>
    /// <param name="team"></param>
    /// <returns></returns>
    private Vector3 _CalcPosByIdx(int idx, int i, int team)
    {
        // Slots fill columns of four: column idx/4, negated for team 0, and row idx%4 mapped
        // through FList. Odd columns mirror the row height (2.9 - 0.9·li rather than 0.2 +
        // 0.9·li); Abs is needed because C# % keeps the sign, so -1 % 2 is -1.
        var yIdx = team == 0 ? -(idx / 4) : (idx / 4);
        var isFront = Mathf.Abs(yIdx % 2) == 0;

        var x = yIdx * 1;
        var xIdx = idx % 4;
        var li = GFormation.FList[xIdx];
        var z = isFront ? (li * 0.9f + 0.2f) : (-li * 0.9f + 2.9f);
        return new Vector3(x, z);
    }

    /// <summary>
    /// 计算配置编队
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="i"></param>
    /// <returns></returns>
    private Vector3 _CalcPosByIdx(GUnit unit, int i)
    {
        // Converts the formation's grid position to an offset, negating x for team 0 so its ranks
        // extend toward negative x.
        var value = unit.formationPos;
        var x = unit.gd.team == 0 ? -value.x * 1f : value.x * 1f;
        var z = value.y * 0.9f + 0.2f;
        return new Vector3(x, z, 0);
    }

    /// <summary>
    /// 按照正方形方阵排队
    /// </summary>
    public void UpdateFormation()
    {
        // Per team, melee units take offsets from their formation positions, then wizards and
        // pastors, then archers and poison zombies, each group starting on the next column
        // boundary. With 5 melee units the count rounds to 8, two wizards take slots 8 and 9, and
        // archers start at slot 12.
        fTeam0.UpdateFPos();
        fTeam1.UpdateFPos();
        for (int team = 0; team < 2; team++)
        {
            var slotIdx = 0;
            var formation = team == 0 ? fTeam0 : fTeam1;
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].gd.team != team)
                {
                    continue;
                }

                if (units[i].aiData.isCloser)
                {
                    units[i].offsetPos = _CalcPosByIdx(units[i], i);
                    slotIdx++;
                }
            }

            if (slotIdx > 0)
            {
                // The next group is rounded up to a new column of 4. When slotIdx is already a
                // multiple of 4, a full empty column is added.
                slotIdx += 4 - (slotIdx % 4);
            }

            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].gd.team != team)
                {
                    continue;
                }

                if (units[i] is GWizard || units[i] is GPastor)
                {
                    units[i].offsetPos = _CalcPosByIdx(slotIdx, i, team);
                    slotIdx++;
                }
            }

            if (slotIdx > 0)
            {
                slotIdx += 4 - (slotIdx % 4);
            }

            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].gd.team != team)
                {
                    continue;
                }

                if (units[i] is GArcher || units[i] is GZombie_Poison)
                {
                    units[i].offsetPos = _CalcPosByIdx(slotIdx, i, team);
                    slotIdx++;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing while the item's timer is still running. Spawn items set no timer, so they can
    /// be used again at once; each use consumes one from the role's stock.
    /// </summary>
    public void UseItem(int sid)
    {
        float dur = GetItemDuration(sid);
        if (dur <= 0)
        {
            MainData.role.SubItemNum(sid, 1);
            switch ((物品)sid)
            {
                case 物品.黄金锄头:
                case 物品.狂热之剑:
                case 物品.万箭齐发:
                case 物品.加固雕像:

                    AddBuff(sid, 15);
                    break;
                case 物品.鼓舞士气:
                    AddBuff(sid, 30);
                    break;
                case 物品.禁卫军:
                    // Four rounds of two spawns add eight team 0 units.
                    for (int i = 0; i < 4; i++)
                    {
                        AddHuman(12);
                        AddHuman(11);
                    }

                    break;
                case 物品.勇者之令:
                    AddHuman(13);
                    break;
                case 物品.巨人之骸:
                    AddHuman(14);
                    break;
                case 物品.虔诚之心:
                    AddBuff(sid, 15);
                    StartCoroutine(AddHealth());
                    break;
            }
        }
    }

    private IEnumerator AddHealth()
    {
        // This heals allies by 10 each second for as long as item 6 lasts, and stops when the
        // battle ends, since the battle clock stops then.
        while (!IsBattleEnd() && instance.GetItemDuration((int)物品.虔诚之心) > 0)
        {
            for (int j = 0; j < instance.units.Count; j++)
            {
                GUnit unit = instance.units[j];
                if (unit.gd.team == 0)
                {
                    Addheath(unit,10);
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// The bar is updated before the clamp. When hp passes max it is set back to max and the bar is
    /// hidden.
    /// </summary>
    public void Addheath(GUnit unit,int gethp)
    {
        unit.gd.hp += gethp;
        unit.title.hp.value = (float)unit.gd.hp / unit.gd.hpMax;
        if (unit.gd.hp > unit.gd.hpMax)
        {
            unit.gd.hp = unit.gd.hpMax;
            unit.title.hp.gameObject.SetActive(false);
        }
        instance.PopText("+" + gethp, unit.transform.localPosition + Vector3.up * 1.5f, Color.green);
        GSpritesData.CreateEff(8, unit.transform.parent, unit.transform.localPosition);
    }

    /// <summary>
    /// Re-adding an active buff overwrites its expiry rather than extending it; for example, at
    /// currTime 40 with dur 15, expiry is 55, and GetItemDuration returns 5 at time 50.
    /// </summary>
    private void AddBuff(int sid, float dur)
    {
        useItemTick[sid] = dur + currTime;
        var cell = Instantiate(ui.ibc, ui.ibc.transform.parent);
        cell.SetData(sid);
    }

    /// <summary>
    /// 获取物品剩余时长 小于0表示生效时间已过
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public float GetItemDuration(int id)
    {
        // TryGetValue leaves tick at 0 for an unknown id, so the result is -currTime.
        float tick = 0;
        useItemTick.TryGetValue(id, out tick);
        return tick - currTime;
    }


    /// <summary>
    /// 气浪文本
    /// </summary>
    /// <param name="text"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Text PopTextHurt(string text, Vector3 pos)
    {
        return PopText(text, pos, Color.red);
    }

    /// <summary>
    /// Labels are pooled: the first inactive one is reused, or else the seed is cloned. Each label
    /// rises 1 unit while fading out over one second and is then deactivated, which returns it to
    /// the pool.
    /// </summary>
    public Text PopText(string text, Vector3 pos, Color color)
    {
        Text label = null;
        for (int i = 0; i < hurtPool.Count; i++)
        {
            if (!hurtPool[i].gameObject.activeSelf)
            {
                label = hurtPool[i];
                break;
            }
        }

        if (label == null)
        {
            label = Instantiate(hurtPopSeed, hurtPopSeed.transform.parent);
            hurtPool.Add(label);
        }

        label.color = color;
        label.text = text;
        label.transform.localPosition = pos;
        // Alpha is forced to 1 so a reused label left faded by its last tween is visible again.
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
        label.transform.DOMoveY(pos.y + 1, 1);
        label.gameObject.SetActive(true);
        label.DOFade(0, 1).OnComplete(() => { label.gameObject.SetActive(false); });

        return label;
    }

    /// <summary>
    /// The people count is reduced only if the unit is still listed, so a second call does not
    /// subtract twice; both formations are always told to drop it.
    /// </summary>
    public void RemoveUnit(GUnit unit)
    {
        if (units.Contains(unit))
        {
            if (gd.teamDict.ContainsKey(unit.gd.team))
            {
                gd.teamDict[unit.gd.team].curPeople -= unit.gd.sd.people;
            }

            units.Remove(unit);
        }

        fTeam0.RemoveUnit(unit);
        fTeam1.RemoveUnit(unit);
    }


    public void UpdatePlayerMoney(int team, int addMoney)
    {
        gd.teamDict[team].gold += addMoney;
    }

    public int _bgIdx = -1;

    /// <summary>
    /// Materials are changed only in play mode; idx must be valid for all three texture arrays.
    /// </summary>
    public void ChangeBG(int idx)
    {
        _bgIdx = idx;
        if (Application.isPlaying)
        {
            rds[0].material.SetTexture("_MainTex", floor[idx]);
            rds[1].material.SetTexture("_MainTex", near[idx]);
            rds[2].material.SetTexture("_MainTex", far[idx]);
        }
    }

    public void Test_BG0()
    {
        ChangeBG(0);
    }

    public void Test_BG1()
    {
        ChangeBG(1);
    }

    public void Test_BG2()
    {
        ChangeBG(2);
    }

    public void Test_BG3()
    {
        ChangeBG(3);
    }
}
