/*
 * Runs the pre-battle upgrade screen in four game modes: 故事, 锦标赛, 无尽 and 石中剑. Show builds one cell
 * per 职业 allowed in the mode, sets which unit avatars and skill toggles appear, and seeds the
 * sklLvs cache. Update polls the mode's points, skill levels and rmb every frame and redraws only
 * values that changed; in 锦标赛 it also runs a countdown that closes the screen. Choosing a toggle
 * sets selSklId, which SklLvUp and ResetSkl act on. In 故事 and 石中剑 a level costs rmb on a doubling
 * scale, while the other modes spend one skill point per level.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class UIUpgrade : UIBase
{
    public GameObject startBtn;

    public GameObject waitDes;
    /// <summary>
    /// Seconds gathered toward the next tick of the 锦标赛 countdown.
    /// </summary>
    float timecount;

    public Text startTx;

    public GameObject backBtn;
    /// <summary>
    /// Last skill levels drawn, indexed like skls; -1 means not yet drawn.
    /// </summary>
    public List<int> sklLvs = new List<int>();

    /// <summary>
    /// -1 means no skill chosen; SklLvUp and ResetSkl refuse to act until one is.
    /// </summary>
    int selSklId = -1;
    /// <summary>
    /// rmb price of the next level of the chosen skill, set by UpdateXiaohaoTx.
    /// </summary>
    int shizhongjianCost;

    public TextEx xiaohaoTx;
    public GameObject lvXiaoHaoGo;

    public GameObject spGo;

    public Text TxBtGet;
    public GameObject btnGetSkl;

    /// <summary>
    /// First skill index in use: 1 by default, 0 in 无尽 mode, where toggle 0 also appears.
    /// </summary>
    int startAt = 1;

    public Text lMoney;

    public Text zhuangshiTx;

    /// <summary>
    /// Start at -1 so the first Update always writes the points and rmb texts.
    /// </summary>
    private int _sklp = -1;
    private int _zhuangshi = -1;
    /// <summary>
    /// Countdown seconds left in 锦标赛 mode before the screen closes itself.
    /// </summary>
    private float matchCountTime = 30f;
    public UIUpgrade_Cell cell;

    public List<Toggle> skls;
    public List<GameObject> units;

    MainData.GMode mode;

    public Text textDesc;

    public GameObject alert;
    static Action jt;

    public Action funcOnClose;


    public void Show(MainData.GMode mode)
    {
        waitDes.SetActive(false);
        SDKInterface.ShowBanner();
        base.Show();
        this.mode = mode;
        alert.SetActive(false);

        // Avatar 0 is shown only in 无尽 mode.
        units[0].SetActive(mode == MainData.GMode.无尽);

        UIUpgrade_Avatar[] avatars = GetComponentsInChildren<UIUpgrade_Avatar>();
        for (int i = 0; i < avatars.Length; i++)
        {
            avatars[i].mode = mode;
        }


        // cell is a hidden template; clones go under its parent.
        cell.gameObject.SetActive(false);
        units[8].SetActive(false);

        foreach (职业 item in System.Enum.GetValues(typeof(职业)))
        {
            UIUpgrade_Cell c = null;

            lvXiaoHaoGo.SetActive(false);
            int index = -1;

            // index decides whether this 职业 gets a cell: in 锦标赛 it is the 职业's position in
            // match.units (-1 when absent), and in 无尽 it is set for values 1 to 6. 故事 and 石中剑
            // leave -1, so only 基地 gets a cell there.
            switch (mode)
            {
                case MainData.GMode.故事:
                    spGo.SetActive(false);
                    btnGetSkl.SetActive(false);
                    break;
                case MainData.GMode.锦标赛:
                    btnGetSkl.SetActive(false);
                    TxBtGet.text = Lng.GetText("点数翻倍");
                    index = MainData.role.match.units.IndexOf((int)item);
                    backBtn.SetActive(false);
                    break;
                case MainData.GMode.无尽:
                    btnGetSkl.SetActive(true);
                    index = -1;
                    if ((int)item >= 1 && (int)item <= 6)
                    {
                        index = 1;
                    }
                    break;
                case MainData.GMode.石中剑:
                    spGo.SetActive(false);
                    btnGetSkl.SetActive(false);
                    break;
                default:
                    break;
            }
            // An avatar appears when its slot number is in unlockUnits; slot 8 is skipped here and
            // shown only by the 基地 case below.
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i] == null)
                {
                    continue;
                }
                bool show = false;
                for (int j = 0; j < MainData.role.unlockUnits.Count; j++)
                {
                    if (MainData.role.unlockUnits[j] == i)
                    {
                        show = true;
                        break;
                    }
                }
                if (i != 8)
                {
                    units[i].SetActive(show);
                }
            }
            if (item == 职业.基地)
            {
                index = 8;
                units[8].SetActive(true);
            }
            if (index < 0)
            {
                continue;
            }
            c = Instantiate(cell, cell.transform.parent);
            c.SetData(item, mode);
            c.gameObject.SetActive(true);
        }


        // sklLvs begins with one -1 and gains one per toggle from startAt, so sklLvs[i] lines up
        // with skls[i] whether startAt is 0 or 1; the -1 values make the first Update draw every
        // bar.
        sklLvs.Clear();
        sklLvs.Add(-1);
        // Toggle unlocks go by story scene, which is 1 when there is no story data.
        int curSceneId = 1;
        if (MainData.role.story != null)
            curSceneId = MainData.role.story.curSceneId;
        if (mode == MainData.GMode.无尽) { startAt = 0; }
        for (int i = startAt; i < skls.Count; i++)
        {
            SD_JobLvUp skl = GetSklSD(i);
            skls[i].isOn = false;
            if (mode == MainData.GMode.无尽)
            {
                units[0].gameObject.SetActive(true);
            }
            // A toggle shows once its unlock scene is reached; toggles 11 and 12 need one scene
            // more, so with unlocklv 3 they show from scene 4.
            if (i > 0)
            {
                skls[i].gameObject.SetActive(skl.unlocklv <= curSceneId);
            }
            if (i == 11 || i == 12)
            {
                skls[i].gameObject.SetActive(skl.unlocklv + 1 <= curSceneId);
            }
            sklLvs.Add(-1);
        }

        GAudio.PlayBGM(2);

        // Called directly so the texts and bars are right before the next frame.
        Update();
        SDKInterface.ShowADPage();
    }

    private void Update()
    {
        int nsklp = 0;
        switch (mode)
        {
            case MainData.GMode.故事:
                nsklp = MainData.role.story.sklP;
                break;
            case MainData.GMode.锦标赛:
                nsklp = MainData.role.match.sklP;

                #region 锦标赛升级界面倒计时
                // Each second the countdown drops by one and the start button text shows what is
                // left; at 0 the screen closes as if started.
                timecount += Time.deltaTime;

                if (timecount >= 1)
                {
                    matchCountTime--;
                    startTx.text = Lng.GetText("开始") + "\n(" + matchCountTime + ")";
                    timecount = 0;
                    if (matchCountTime == 0)
                    {
                        CloseUI();
                    }
                }
                #endregion

                break;
            case MainData.GMode.无尽:
                nsklp = MainData.role.endless.sklP;
                break;
            case MainData.GMode.石中剑:
                nsklp = MainData.role.shizhongjian.sklP;
                break;
            default:
                break;
        }
        if (_sklp != nsklp)
        {
            _sklp = nsklp;
            lMoney.text = _sklp.ToString();
        }

        for (int i = startAt; i < skls.Count; i++)
        {
            int v = 0;
            switch (mode)
            {
                case MainData.GMode.故事:
                    MainData.role.story.JobLvUp.TryGetValue(i, out v);
                    break;
                case MainData.GMode.无尽:
                    MainData.role.endless.JobLvUp.TryGetValue(i, out v);
                    break;
                case MainData.GMode.锦标赛:
                    MainData.role.match.JobLvUp.TryGetValue(i, out v);
                    break;
                case MainData.GMode.石中剑:
                    MainData.role.shizhongjian.JobLvUp.TryGetValue(i, out v);
                    break;
                default:
                    break;
            }
            // A bar redraws only when its level changed; the fill is level over max level, so 2 of
            // 5 gives 0.4, while skill 0 is out of 1.
            if (v != sklLvs[i])
            {
                sklLvs[i] = v;
                if (i > 0)
                {
                    SD_JobLvUp sjl = GetSklSD(i);
                    skls[i].transform.FindEx("ImgLv").GetComponent<Image>().fillAmount = (float)v / sjl.maxLv;
                }
                else
                {
                    skls[i].transform.FindEx("ImgLv").GetComponent<Image>().fillAmount = v / 1f;
                }
            }
        }

        // Models grow 10% per level: skill 14 scales avatar 8 and skill 12 scales avatar 6, so
        // level 3 gives 1.3.
        units[8].transform.localScale = Vector3.one * (1 + 0.1f * sklLvs[14]);
        units[6].transform.localScale = Vector3.one * (1 + 0.1f * sklLvs[12]);

        if (MainData.role.rmb != _zhuangshi)
        {
            _zhuangshi = MainData.role.rmb;
            zhuangshiTx.text = _zhuangshi.ToString();
        }

    }

    /// <summary>
    /// Handler shared by all toggles: the first one switched on, from startAt upward, becomes the
    /// chosen skill.
    /// </summary>
    public void OnValueChanged(bool value)
    {
        for (int i = startAt; i < skls.Count; i++)
        {
            if (skls[i].isOn == true)
            {
                ChangeSkl(i);
                break;
            }
        }
    }

    /// <summary>
    /// Skill 0 has no description entry here; it uses a fixed text, and elsewhere its max level is
    /// taken as 1.
    /// </summary>
    public void ChangeSkl(int sklId)
    {
        selSklId = sklId;
        if (mode == MainData.GMode.石中剑 || mode == MainData.GMode.故事)
        {
            UpdateXiaohaoTx();
        }

        if (sklId > 0)
        {
            SD_JobLvUp cur = GetSklSD(sklId);
            textDesc.text = cur.desc;

        }
        else
        {
            textDesc.text = Lng.GetText("设置一个路障阻挡敌人");
        }
    }

    /// <summary>
    /// The rmb price shows only in 故事 and 石中剑 modes, and hides once the skill is at max.
    /// </summary>
    void UpdateXiaohaoTx()
    {
        lvXiaoHaoGo.SetActive(mode == MainData.GMode.石中剑 || mode == MainData.GMode.故事);
        if (mode == MainData.GMode.石中剑 || mode == MainData.GMode.故事)
        {
            if (selSklId >= 0)
            {
                int lv = 0;
                if (mode == MainData.GMode.石中剑)
                {
                    lv = MainData.role.shizhongjian.GetSkillLv((技能)selSklId);
                }
                else
                {
                    lv = MainData.role.story.GetSkillLv((技能)selSklId);
                }
                int maxlv = selSklId == 0 ? 1 : GetSklSD(selSklId).maxLv;
                if (lv >= maxlv) { lvXiaoHaoGo.SetActive(false); }

                // Levels 0 to 4 cost 30 doubled once per level (30, 60, 120, 240, 480); from level
                // 5 on, the previous value stays.
                if (lv == 0)
                {
                    shizhongjianCost = 30;
                }
                else if (lv == 1)
                {
                    shizhongjianCost = 60;
                }
                else if (lv == 2)
                {
                    shizhongjianCost = 120;
                }
                else if (lv == 3)
                {
                    shizhongjianCost = 240;
                }
                else if (lv == 4)
                {
                    shizhongjianCost = 480;
                }

                xiaohaoTx.text = shizhongjianCost.ToString();
            }
        }
    }
    // 激励奖励升级技能点
    public void GetSkl()
    {
        // Each reward is granted only in the ad's callback: 无尽 adds 1 point and hides the button,
        // 锦标赛 adds the match scene's startBP, and 故事 adds 1 and hides the button once its video
        // count reaches 0.
        if (mode == MainData.GMode.无尽)
        {
            UIPopDialog.PopOKCANCEL(
                Lng.GetText("提示"),
                Lng.GetText("观看广告，获取更多升级点数"), () =>
                {
                    SDKInterface.UpgradeGetskl_ADVideo(() =>
                    {
                        MainData.role.endless.sklP += 1;
                        MainData.SaveGame();
                        btnGetSkl.SetActive(false);
                    });

                }, null, Lng.GetText("确定"), Lng.GetText("取消"));
        }
        else if (mode == MainData.GMode.锦标赛)
        {
            UIPopDialog.PopOKCANCEL(
                Lng.GetText("提示"),
                Lng.GetText("观看广告，获取更多升级点数"), () =>
                {
                    SDKInterface.UpgradeGetskl_ADVideo(() =>
                    {
                        MainData.role.match.sklP += MainData.allSeeds.matchScenes[MainData.role.match.matchMode].startBP;
                        MainData.SaveGame();
                        btnGetSkl.SetActive(false);
                    });

                }, null, Lng.GetText("确定"), Lng.GetText("取消"));
        }
        else if (mode == MainData.GMode.故事)
        {
            UIPopDialog.PopOKCANCEL(
                Lng.GetText("提示"),
                Lng.GetText("观看广告，获取更多升级点数"), () =>
                {
                    SDKInterface.UpgradeGetskl_ADVideo(() =>
                    {
                        MainData.role.story.sklP += 1;
                        MainData.SaveGame();

                        MainData.SetVideoCount(MainData.GMode.故事, -1);
                        Debug.Log(MainData.GetVideoCount(MainData.GMode.故事));
                        if (MainData.GetVideoCount(MainData.GMode.故事) <= 0)
                        {
                            btnGetSkl.SetActive(false);
                        }
                    });
                }, null, Lng.GetText("确定"), Lng.GetText("取消"));
        }
    }

    // 重置技能树
    public void ResetSkl()
    {
        // Resetting refunds the chosen skill's level as points and costs 30 rmb per level, so
        // level 3 costs 90; without enough rmb an ad can pay instead.
        if (selSklId == -1)
        {
            UIPopDialog.PopOKOnly("提示", "请先选择一个军械");
            return;
        }
        int clv = 0;
        switch (mode)
        {
            case MainData.GMode.故事:
                clv = MainData.role.story.GetSkillLv((技能)selSklId);
                break;
            case MainData.GMode.锦标赛:
                clv = MainData.role.match.GetSkillLv((技能)selSklId);
                break;
            case MainData.GMode.无尽:
                clv = MainData.role.endless.GetSkillLv((技能)selSklId);
                break;
            case MainData.GMode.石中剑:
                clv = MainData.role.shizhongjian.GetSkillLv((技能)selSklId);
                break;
            default:
                break;
        }
        Debug.Log(clv);
        if (clv == 0)
        {
            UIPopDialog.PopOKOnly("提示", "该军械没有可重置的技能点");
            return;
        }

        // clv is captured by the dialog callbacks, so the refund matches the level read now.
        int expend = clv * 30;
        UIPopDialog.PopOKCANCEL(
            Lng.GetText("提示"),
            Lng.GetText(string.Format("是否花费{0}钻石重置升级?", expend)), () =>
            {
                if (MainData.role.rmb < expend)
                {
                    UIPopDialog.PopOKCANCEL(
                        Lng.GetText("提示"),
                        Lng.GetText("钻石不足，是否观看广告重置升级？"), () =>
                        {
                            SDKInterface.UpgradeResetskl_ADVideo(() =>
                            {
                                SetSklp(clv);
                            });
                        }, null, Lng.GetText("确定"), Lng.GetText("取消"));
                }
                else
                {
                    MainData.role.rmb -= expend;
                    SetSklp(clv);
                }
            }, null, Lng.GetText("确定"), Lng.GetText("取消")
        );
    }

    /// <summary>
    /// Adds value back to the mode's points, then sets the skill to level 0. In 故事 and 石中剑 the
    /// price text is refreshed, since level 0 costs 30 again.
    /// </summary>
    private void SetSklp(int value)
    {
        switch (mode)
        {
            case MainData.GMode.故事:
                MainData.role.story.sklP += value;
                MainData.role.story.SetSKillLv((技能)selSklId, 0);
                UpdateXiaohaoTx();
                break;
            case MainData.GMode.锦标赛:
                MainData.role.match.sklP += value;
                MainData.role.match.SetSKillLv((技能)selSklId, 0);
                break;
            case MainData.GMode.无尽:
                MainData.role.endless.sklP += value;
                MainData.role.endless.SetSkillLv((技能)selSklId, 0);
                break;
            case MainData.GMode.石中剑:
                MainData.role.shizhongjian.sklP += value;
                MainData.role.shizhongjian.SetSkillLv((技能)selSklId, 0);
                UpdateXiaohaoTx();
                break;
            default:
                break;
        }
        MainData.SaveGame();
    }

    // 升级技能
    public void SklLvUp()
    {
        if (selSklId == -1)
        {
            UIPopDialog.PopOKOnly("提示", "请先选择一个军械");
            return;
        }
        int sklp = 0, lv = 0;
        // 故事 and 石中剑 take this rmb path, priced from shizhongjianCost, which ChangeSkl set for the
        // chosen skill.
        if (mode == MainData.GMode.石中剑 || mode == MainData.GMode.故事)
        {
            if (mode == MainData.GMode.石中剑)
            {
                lv = MainData.role.shizhongjian.GetSkillLv((技能)selSklId);
            }
            else
            {
                lv = MainData.role.story.GetSkillLv((技能)selSklId);
            }
            int maxlv = selSklId == 0 ? 1 : GetSklSD(selSklId).maxLv;
            if (selSklId >= 0 && MainData.role.rmb >= shizhongjianCost && lv < maxlv)
            {
                MainData.role.rmb -= shizhongjianCost;
                if (mode == MainData.GMode.石中剑)
                {
                    MainData.role.shizhongjian.SetSkillLv((技能)selSklId, lv + 1);
                }
                else if (mode == MainData.GMode.故事)
                {
                    MainData.role.story.SetSKillLv((技能)selSklId, lv + 1);
                    // After each story upgrade, every group of skills at max level fires its
                    // achievement.
                    if (CheckStorySkillFull(技能.矿工_包) && CheckStorySkillFull(技能.矿工_包))
                    {
                        GAchievement.FireAchievement(GAchievement.成就.满级矿工);
                    }
                    if (CheckStorySkillFull(技能.剑士_剑) && CheckStorySkillFull(技能.剑士_头盔))
                    {
                        GAchievement.FireAchievement(GAchievement.成就.满级剑士);
                    }
                    if (CheckStorySkillFull(技能.弓手_弓))
                    {
                        GAchievement.FireAchievement(GAchievement.成就.满级弓箭手);
                    }
                    if (CheckStorySkillFull(技能.矛兵_头盔) && CheckStorySkillFull(技能.矛兵_盾) && CheckStorySkillFull(技能.矛兵_矛))
                    {
                        GAchievement.FireAchievement(GAchievement.成就.满级矛士);
                    }
                    if (CheckStorySkillFull(技能.法师_召唤) && CheckStorySkillFull(技能.法师_杖))
                    {
                        GAchievement.FireAchievement(GAchievement.成就.满级巫师);
                    }
                    if (CheckStorySkillFull(技能.巨人_体型) && CheckStorySkillFull(技能.巨人_武器))
                    {
                        GAchievement.FireAchievement(GAchievement.成就.满级巨人);
                    }
                    if (CheckStorySkillFull(技能.基地_产出) && CheckStorySkillFull(技能.基地_射手) && CheckStorySkillFull(技能.基地_生命))
                    {
                        GAchievement.FireAchievement(GAchievement.成就.满级雕像);
                    }
                }
                MainData.SaveGame();
                UpdateXiaohaoTx();
            }
            else if (MainData.role.rmb < shizhongjianCost)
            {
                UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("钻石不足，是否免费获取钻石？"), () => { UIManager.instance.GetViewTop<UIADShop>().Show(); }, null, Lng.GetText("获取钻石"), Lng.GetText("不用了"));
            }
            else if (lv >= maxlv)
            {
                UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("已经满级了。"));

            }
        }
        else
        {
            switch (mode)
            {
                case MainData.GMode.锦标赛:
                    sklp = MainData.role.match.sklP;
                    lv = MainData.role.match.GetSkillLv((技能)selSklId);
                    break;
                case MainData.GMode.无尽:
                    sklp = MainData.role.endless.sklP;
                    lv = MainData.role.endless.GetSkillLv((技能)selSklId);
                    break;
                case MainData.GMode.石中剑:
                    sklp = MainData.role.shizhongjian.sklP;
                    lv = MainData.role.shizhongjian.GetSkillLv((技能)selSklId);
                    break;
                default:
                    break;
            }
            int maxlv = selSklId == 0 ? 1 : GetSklSD(selSklId).maxLv;
            // Each level in these modes costs exactly one point.
            if (selSklId >= 0 && sklp > 0 && lv < maxlv)
            {
                switch (mode)
                {
                    case MainData.GMode.锦标赛:
                        MainData.role.match.sklP--;
                        MainData.role.match.SetSKillLv((技能)selSklId, lv + 1);
                        break;
                    case MainData.GMode.无尽:
                        MainData.role.endless.sklP--;
                        MainData.role.endless.SetSkillLv((技能)selSklId, lv + 1);
                        break;
                    case MainData.GMode.石中剑:
                        MainData.role.shizhongjian.sklP--;
                        MainData.role.shizhongjian.SetSkillLv((技能)selSklId, lv + 1);
                        break;
                    default:
                        break;
                }
                MainData.SaveGame();
            }
            else if (sklp <= 0)
            {
                UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("升级技能点不足。"));

            }
            else if (lv >= maxlv)
            {
                UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("已经满级了。"));
            }
        }
    }

    /// <summary>
    /// Needs an entry in joblvups for id, since GetSklSD returns null when none matches.
    /// </summary>
    private bool CheckStorySkillFull(技能 id)
    {
        int lv = MainData.role.story.GetSkillLv(id);
        int maxlv = GetSklSD((int)id).maxLv;
        return lv >= maxlv;
    }

    /// <summary>
    /// Linear search of joblvups by id; null when none matches.
    /// </summary>
    private SD_JobLvUp GetSklSD(int sklId)
    {
        for (int i = 0; i < MainData.allSeeds.joblvups.Count; i++)
        {
            if (MainData.allSeeds.joblvups[i].id == sklId)
            {
                return MainData.allSeeds.joblvups[i];
            }
        }
        return null;
    }

    public void ShowShop()
    {
        SDKInterface.CloseBanner();

        UIManager.instance.GetView<UIShop>().Show();
    }
    /// <summary>
    /// 锦标赛 starts after a short wait and returns early. 故事 and 石中剑 close at once; other modes close
    /// only when no points are left and otherwise show alert.
    /// </summary>
    public void BtnReady()
    {
        SDKInterface.CloseBanner();
        int sklp = 0;
        switch (mode)
        {
            case MainData.GMode.故事:
                sklp = MainData.role.story.sklP;
                break;
            case MainData.GMode.锦标赛:
                sklp = MainData.role.match.sklP;
                StartCoroutine(MatchStart());
                return;
            case MainData.GMode.无尽:
                sklp = MainData.role.endless.sklP;
                break;
            case MainData.GMode.石中剑:
                sklp = MainData.role.shizhongjian.sklP;
                break;
            default:
                break;
        }
        if (mode == MainData.GMode.石中剑 || mode == MainData.GMode.故事)
        {
            CloseUI();
        }
        else if (sklp <= 0)
        {
            CloseUI();
        }
        else
        {
            alert.SetActive(true);
        }
    }

    IEnumerator MatchStart()
    {
        startBtn.SetActive(false);
        waitDes.SetActive(true);
        // Random.Range with ints excludes its upper bound, so the wait is 1 to 5 seconds.
        int waitSeconds = UnityEngine.Random.Range(1, 6);
        yield return new WaitForSeconds(waitSeconds);
        CloseUI();

    }

    public void BtnAlertCancel()
    {
        alert.SetActive(false);
    }

    /// <summary>
    /// Destroys the screen without CloseUI, so there is no fade and funcOnClose does not run.
    /// </summary>
    public void Back()
    {
        SDKInterface.CloseBanner();

        Destroy(this.gameObject);
    }

    public override void CloseUI()
    {
        // The fade-out runs first, and the close work happens in its callback.
        UIManager.instance.FadeOut(() =>
        {
            UIManager.instance.FadeIn(null, 0.15f);
            base.CloseUI();
            if (this.funcOnClose != null)
            {
                // The callback is cleared before it runs, so it fires only once, even if it closes
                // this screen again.
                Action systemFunc = this.funcOnClose;
                this.funcOnClose = null;
                systemFunc.Invoke();
            }

            // In 故事 mode closing hides the story background and map, then starts the battle with
            // -1.
            if (mode == MainData.GMode.故事)
            {
                UIManager.instance.uIStory.BGView.SetActive(false);
                UIManager.instance.uIStory.mapView.SetActive(false);
                UIManager.instance.uIStory.StartBattle(-1);
            }
        }
        , 0.2f);
    }
}
