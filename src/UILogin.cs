/*
 * Drives the main menu. On the first entry in a process it loads the seeds and the save and
 * back-fills fields that older saves lack. It then sets up once-per-day events (a Tuesday match
 * reward and a daily rmb view), applies store top-ups reported by the SDK, locks the match and
 * runs its one-hour cooldown timer. Menu buttons route through MainSelect to child views, and each
 * view is handed ResetMainImg so it can clear the highlight that SetBtlistImg sets. SelectMode
 * opens the world map, the match (starting its cooldown or offering ways to reset it) or the
 * ShiZhongJian view, and FGuide leads into a tutorial battle run by GuideBattle and OnBattleEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using WB01.GD;
using WB01.SD;

public class UILogin : UIBase
{
    
    //主菜单
    public static UIOfflineReward offlineView = null;
    public Button matchBtConstruct;
    public Button matchBt;
    public DuanWeiItem duanweiGo;
    public Text cd_entermactchTx;
    /// <summary>
    /// Button highlights, indexed like MainSelect's index; SetBtlistImg leaves at most one enabled.
    /// </summary>
    public List<GameObject> btlist;
    

    public GameObject selectMode;
    public GameObject selectLng;
    public GameObject viewDebug;
    public GameObject btnDay;
    public GameObject flyDayBtn;
    public GameObject btnLucky;
    public GameObject btnResetTick;
    public UIManager uiManager;
    public GameObject failView;
    public UIMatch_WinView winView;
    public GameObject ttt;//测试入口展示fla

    public GameObject btnDebug;

    
    
    public DragonBones.UnityArmatureComponent flyBox;
    /// <summary>
    /// Static, so the fly-in animation plays only on the first Start in a process, not after SetLng
    /// rebuilds the menu.
    /// </summary>
    static bool hasFly = false;
    /// <summary>
    /// Static, so the seeds and the save load once per process; a rebuilt menu reuses what MainData
    /// already holds.
    /// </summary>
    static bool loaded = false;

    public GBattle gb;
    /// <summary>
    /// Live copy of gb made by GuideBattle; the battle callbacks and OnBattleEnd read it.
    /// </summary>
    GBattle battle;

    void Start()
    {
        if (!loaded)
        {
            MainData.LoadAllSeeds();
            MainData.LoadGame();
            loaded = true;
            // Runs after LoadAllSeeds and LoadGame because the defaults it fills read allSeeds and
            // the loaded role.
            SetNewAddData();
        }
        btnDebug.SetActive(false);
        selectMode.SetActive(false);
        selectLng.SetActive(false);
        duanweiGo.gameObject.SetActive(false);
        GAudio.PlayBGM(GAudio.R.主菜单环境_Wav);
        UpdateView();
        CheckFLogin();

        if (!hasFly)
        {
            hasFly = true;
            flyDayBtn.SetActive(false);
            flyBox.gameObject.SetActive(true);
            // When the armature's animation completes, the box hides and the day button pops in,
            // scaling from half to full size over 0.3 seconds.
            flyBox.AddDBEventListener(EventObject.COMPLETE, (string a, EventObject b) =>
            {
                flyBox.gameObject.SetActive(false);
                flyDayBtn.SetActive(true);
                flyDayBtn.transform.localScale = Vector3.one * 0.5f;
                flyDayBtn.transform.DOScale(1f, 0.3f);
            }
            );
        }

        // GuideView clicks go to GuideClick, which clears this hook before opening mode 1.
        uiManager.GuideView.GetComponent<GuideView>().clickFun = GuideClick;
        // The coroutine's first pass runs at once, before the match lock check below. That check
        // may then zero the cooldown and overwrite the timer text.
        StartCoroutine(Update_cd_Entermatch());


        uiManager.StartTimeConstruction();
        MainData.ResetTimeSZJ();
        //检查是否有1元补单未发货的情况。
        SDKInterface.GetBuyProductId((val) =>
        {
            // An empty value means nothing is pending, and a non-numeric one would make int.Parse
            // throw. Each listed product id adds a fixed rmb amount, and any other id adds
            // nothing.
            if (!string.IsNullOrEmpty(val))
            {
                int productid = int.Parse(val);
                Debug.Log("补" + productid);
                switch (productid)
                {
                    case 1009:
                        MainData.role.rmb += 700;
                        break;
                    case 1010:
                        MainData.role.rmb += 4000;
                        break;
                    case 1011:
                        MainData.role.rmb += 10000;
                        break;
                    case 1012:
                        MainData.role.rmb += 20000;
                        break;
                    case 1014:
                        MainData.role.rmb += 999999;
                        break;
                }
            }
        });

        if (MainData.role.match != null)
        {
            int weekRewardDay = 0;
            // TryGetValue leaves 0 when the key is missing, so a first run counts as a new day
            // unless SystemDay returns 0.
            MainData.role.dataGather.TryGetValue("MatchWeekRewardDay", out weekRewardDay);
            int sysDay = GameUtil.SystemDay();
            if (weekRewardDay != sysDay)
            {
                // The day is stamped before the Tuesday check, so the reward is granted at most
                // once per day.
                MainData.role.dataGather["MatchWeekRewardDay"] = sysDay;
                if (DateTime.Today.DayOfWeek == DayOfWeek.Tuesday)
                {
                    //发武勋
                    SD_MatchLevel lv = MainData.allSeeds.mactchLevel[MainData.role.match_LevelId];
                    // Win points are reset to the current level's surpluswinPoint before the rank
                    // is recomputed below.
                    MainData.role.match_winpoint = lv.surpluswinPoint;
                    UIWeekReward.ShowUI();
                }
            }

            // The rank is derived again from win points on each entry, which keeps match_LevelId
            // in step with them before the save.
            SD_MatchLevel duanwei = MainData.GetDuanwei(MainData.role.match_winpoint);
            MainData.role.match_LevelId = duanwei.id;
            duanweiGo.SetData(duanwei);
            duanweiGo.gameObject.SetActive(true);
            MainData.SaveGame();
        }

        if (MainData.role.story != null && MainData.role.story.curSceneId > 10)
        {
            matchBt.enabled = true;
            matchBtConstruct.enabled = true;
        }
        else
        {
            matchBt.enabled = false;
            matchBtConstruct.enabled = false;
            cd_entermactchTx.text = Lng.GetText("通关故事模式第10关解锁");
            // While the match is locked the cooldown is cleared. The timer coroutine then exits
            // after its next one-second wait and leaves the unlock hint in place.
            MainData.role.cd_Entermatch = 0;
        }

        int manyDay = 0;
        MainData.role.dataGather.TryGetValue("ManyrmbDay", out manyDay);
        int manySysDay = GameUtil.SystemDay();
        // Shows UIEndlessRMB at most once per system day, and only while manyRmb is 1.
        if (manyDay != manySysDay &&MainData.role.manyRmb==1)
        {
            MainData.role.dataGather["ManyrmbDay"] = manySysDay;

            uiManager.GetView<UIEndlessRMB>().Show();
        }

        SDKInterface.GetAdShopState((val) =>
        {
            Debug.Log("getstate");
            if (!string.IsNullOrEmpty(val))
            {
                // An empty reply leaves GAdShopState as it was; a non-numeric one would make
                // int.Parse throw.
                MainData.GAdShopState = int.Parse(val);
                Debug.Log("GAdShopState=" + MainData.GAdShopState);
            }
        });
    }
    void SetNewAddData() {
        
        // Each block fills a field only when it is null or zero, so existing saves keep their data
        // and only the missing parts get defaults.
        if (MainData.role.skillDic == null) {
            MainData.role.skillDic = new Dictionary<int, int>();
        }

        //本次增加单位，先解决
        //上次存档逻辑
        if (MainData.role.unlockUnits == null) {
            // Default unlocked unit ids are 1 and 2; ownUnitList below is built from whatever this
            // list holds.
            MainData.role.unlockUnits = new List<int>() { 1, 2 };
        }
        if (MainData.role.ownUnitList == null) {
            MainData.role.ownUnitList = new List<SD_Unit>();
            for (int i = 0; i < MainData.role.unlockUnits.Count; i++) {
                // Each unlocked id is looked up in allSeeds.units, so every id in the list must
                // exist in the seeds.
                SD_Unit data= MainData.allSeeds.units[MainData.role.unlockUnits[i]];
                MainData.role.ownUnitList.Add(data);
            }
        }
        if (MainData.role.ConstructionLvDic == null) {
            MainData.role.ConstructionLvDic = new Dictionary<int, int>();
            // Construction ids 1 through 5 start at level 1.
            for (int i = 1; i <6 ; i++) {
                MainData.role.ConstructionLvDic[i] = 1;
            } 
        }
        if (MainData.role.DayMaxStoneCry == 0) {
            // Base daily exchange cap, which CrystalExchangeUI scales.
            MainData.role.DayMaxStoneCry = 3000;
        }
        if (MainData.role.BadgesAwardDic == null) {
            MainData.role.BadgesAwardDic = new Dictionary<int, int>();
            foreach (int key in MainData.allSeeds.badges.Keys) {
                MainData.role.BadgesAwardDic[key] = 0;
            }
        }
        if (MainData.role.Badges == null)
        {
            MainData.role.Badges = new Dictionary<int, int>();
            foreach (int key in MainData.allSeeds.badges.Keys)
            {
                MainData.role.Badges[key] = 0;
            }
        }
        MainData.UpdateUnlockList();
        if (MainData.role.rankingsRoles == null) {
            MainData.role.rankingsRoles = new List<SD_MatchRole>();
            // The role ends up holding the seed list object itself, not the list created on the
            // line above.
            MainData.role.rankingsRoles = MainData.allSeeds.matchroles;
        }
    }
    public void ToSettingView()
    {
        uiManager.GetView<UIVoiceSetting>().Show(SetLng);
    }
    
    void GuideClick() {
        // Cleared first, so the guide hook fires only once.
        uiManager.GuideView.GetComponent<GuideView>().clickFun = null;
        SelectMode(1);
    }

    /// <summary>
    /// Index map: 0 achievements, 1 UIGuoKu, 2 match, 3 barracks, 4 town, 5 shop and 6
    /// ShiZhongJian. The same index then highlights the matching btlist entry.
    /// </summary>
    public void MainSelect(int index)
    {
        if (index == 0)
        {
            ShowAchievement();
        }
        else if (index == 1)
        {
            ShowGuokuUi();
        }
        else if (index == 4)
        {
            ShowTownUi();
        }
        else if (index == 2)
        {
            SelectMode(2);
        }
        else if (index == 6)
        {
            SelectMode(3);
        }
        else if (index == 5)
        {
            ShowShop();
        }
        else if (index == 3)
        {
            ShowBarracks();
        }
        SetBtlistImg(index);
    }
    void SetBtlistImg(int index)
    {
        // An index outside the list, such as the -1 from ResetMainImg, turns every highlight off.
        for (int i = 0; i < btlist.Count; i++)
        {
            if (index == i)
            {
                btlist[i].GetComponent<Image>().enabled = true;
            }
            else
            {
                btlist[i].GetComponent<Image>().enabled = false;
            }
        }
    }

    IEnumerator Update_cd_Entermatch()
    {
        while (MainData.role.cd_Entermatch > 0)
        {
            double curTime = GameUtil.SystemTime();
            // cd_Entermatch holds the time the match was entered, and the cooldown lasts 3600
            // seconds from then.
            float passTime = (float)(curTime - MainData.role.cd_Entermatch);
            int durTime = 3600 - (int)(passTime);
            if (durTime > 0)
            {
                // Example: after 1000 seconds have passed, 2600 are left and the text shows 43:20;
                // with 45 seconds left it shows 00:45.
                int minutes = durTime / 60;
                if (minutes >= 1)
                {
                    cd_entermactchTx.text = minutes.ToString().PadLeft(2, '0')
                                            + ":" + (durTime % 60).ToString().PadLeft(2, '0');
                }
                else
                {
                    cd_entermactchTx.text = "00:" + durTime.ToString().PadLeft(2, '0');
                }
            }
            else
            {
                // Once expired, the cooldown is cleared to 0 so the loop exits after its next
                // wait.
                MainData.role.cd_Entermatch = 0;
                cd_entermactchTx.text = string.Empty;
            }
            yield return new WaitForSeconds(1);
        }
        // The text is cleared only when the match is unlocked, so the locked hint stays.
        if (MainData.role.story!=null && MainData.role.story.curSceneId>10)
            cd_entermactchTx.text = string.Empty;
    }

    void UpdateView()
    {
        // ttt is shown only when IsNeedGuide reports no guide is needed.
        if (ttt)
        {
            ttt.SetActive(!IsNeedGuide());
        }
        MainData.UpdateADTick();
        // The sign button shows only while CanSign is true, and the wheel button only while
        // WheelCount is above 0.
        btnDay.SetActive(UISignBoard.CanSign());
        btnLucky.SetActive(UILuckyWheel.WheelCount() > 0);
    }

    public void ShowBarracks() {
        SetBtlistImg(3);
        // The highlight is set before the fade. The view opens and the screen fades back in only
        // when the 0.2 second fade-out completes.
        UIManager.instance.FadeOut(() =>
        {
            var barracks = uiManager.GetView<BarracksUI>();
            // Gives the view ResetMainImg so it can clear the menu highlight.
            barracks.updateMainImg = ResetMainImg;
            barracks.Show();
            UIManager.instance.FadeIn(null, 0.2f);
        }, 0.2f);
    }

    public void CheckFLogin()
    {
        // Creates the view through the static field once per process; later calls do nothing.
        if (offlineView == null)
        {
            offlineView = UIManager.instance.GetViewTop<UIOfflineReward>();
            offlineView.gameObject.SetActive(true);
        }
    }

    public void ShowUISignBoard()
    {
        var uiSign = uiManager.GetView<UISignBoard>();
        // Signing refreshes the buttons and rechecks the offline view, while closing only
        // refreshes the buttons.
        uiSign.onSign = (() =>
        {
            UpdateView();
            CheckFLogin();
        });
        uiSign.onClose = UpdateView;
        uiSign.Show();
    }

    public void ShowUILuckyWheel()
    {
        var wheel = uiManager.GetView<UILuckyWheel>();
        wheel.onWheel = UpdateView;
        wheel.Show();
    }

    public void ShowDebug()
    {
        viewDebug.SetActive(true);
    }
    public void ShowAchievement()
    {
        var ui = uiManager.GetView<UIAchievement>();
        ui.updateMainImg = ResetMainImg;
        ui.Show();
        SetBtlistImg(0);
    }
    public void ShowGuokuUi()
    {
        var ui = uiManager.GetView<UIGuoKu>();
        ui.updateMainImg = ResetMainImg;
        ui.Show();
        SetBtlistImg(1);
    }
    public void ShowTownUi()
    {
        var ui = uiManager.GetView<UITown>();
        ui.updateMainImg = ResetMainImg;
        ui.Show();
        SetBtlistImg(4);
    }
    public void SetSelectMode(bool visible)
    {
        GAudio.PlayBGM(GAudio.R.主菜单环境_Wav);
        // Without a pending guide, select mode is shown and the cards drop in; otherwise the guide
        // prompt runs.
        if (!IsNeedGuide())
        {
            selectMode.SetActive(visible);
            GetComponent<UILogin_Anim>().Anim_CardDrop();
        }
        else
        {
            FGuide();
        }
    }

    public void FGuide()
    {
        // In the first dialog, start runs GuideBattle and skip opens a confirm. That confirm's OK
        // marks FirstGuide done, saves and opens select mode, and its cancel calls FGuide again to
        // restart the prompt.
        UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("欢迎进入火柴人的世界，完成引导可以获得海量钻石。"),
            () =>
            {
                GuideBattle();
            },
            () =>
            {
                UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("跳过引导将失去海量钻石。"),
                            () =>
                            {
                                MainData.role.dataGather["FirstGuide"] = 1;
                                MainData.SaveGame();
                                UpdateView();
                                selectMode.SetActive(true);
                                GetComponent<UILogin_Anim>().Anim_CardDrop();
                            },
                            () =>
                            {
                                FGuide();
                            }, Lng.GetText("确定"), Lng.GetText("取消"));
            }, Lng.GetText("开始引导"), Lng.GetText("跳过引导"));
    }

    public void ResetTimeTick()
    {
    }

    public static bool IsNeedGuide()
    {
        return false;
    }

    void GuideBattle()
    {
        // The menu is hidden both right away and when the 0.15 second fade-in completes.
        UIManager.instance.FadeIn(() =>
        {
            gameObject.SetActive(false);
        }, 0.15f);
        gameObject.SetActive(false);
        // The scene 1 seed supplies the AI attack and fallback strategies and atkBP for the guide
        // battle.
        SD_Scene sd = MainData.allSeeds.scenes[1];
        GD_Battle battleData = new GD_Battle();
        battleData.InitWithGuide();
        UIBattle ui = UIManager.instance.GetView<UIBattle>();
        // Runs a copy of the gb template made under the same parent, so the template itself stays
        // untouched here.
        battle = Instantiate(gb, gb.transform.parent);
        battle.CreateNewBattle(battleData, ui, MainData.GMode.引导, 1, (进攻策略)sd.AIAttack, (撤退策略)sd.AIFallback, sd.atkBP);
        battle.onBattleEnd = OnBattleEnd;
        // Reset closes this battle and calls GuideBattle again, which makes a new copy.
        battle.onResetBattle = delegate ()
        {
            battle.CloseBattle();
            gameObject.SetActive(true);
            GuideBattle();
        };
        // Exiting marks the guide done and saves, the same as skipping it.
        battle.onExitBattle = delegate ()
        {
            battle.CloseBattle();
            gameObject.SetActive(true);
            selectMode.SetActive(true);
            MainData.role.dataGather["FirstGuide"] = 1;
            MainData.SaveGame();
            UpdateView();
        };
    }
    public void OnBattleEnd(int winner)
    {
        gameObject.SetActive(true);
        float passTime = battle.passTime;
        battle.CloseBattle();
        // Winner 0 is a success. It sets the guide reward values and marks FirstGuide, but the
        // save happens in HideWinFail when the win view closes.
        if (winner == 0)
        {
            //成功
            selectMode.SetActive(true);
            UIMatch_WinView.rewardRMB = 30;
            MainData.role.bigRewardRate = 1f;
            UIBigADReward.isGuide = true;
            winView.gameObject.SetActive(true);
            winView.UpdateTime(passTime);

            MainData.role.dataGather["FirstGuide"] = 1;

            UpdateView();
        }
        else
        {
            //失败
            failView.gameObject.SetActive(true);
        }
    }
    public void HideWinFail()
    {
        // Saves only when closing a win, which stores the FirstGuide flag that OnBattleEnd set.
        if (winView.gameObject.activeSelf)
        {
            winView.gameObject.SetActive(false);
            MainData.SaveGame();
        }
        failView.SetActive(false);
    }

    public void SetSelectLng(bool visible)
    {
        selectLng.SetActive(visible);
    }

    public void ResetMainImg()
    {
        // -1 matches no button, so every highlight turns off.
        SetBtlistImg(-1);
    }

    public void ShowShop()
    {
        SetBtlistImg(5);
        UIManager.instance.FadeOut(() =>
        {
            var shop = uiManager.GetView<UIShop>();
            shop.updateMainImg = ResetMainImg;
            shop.Show();
            UIManager.instance.FadeIn(null, 0.2f);
        }, 0.2f);
    }

    public void SetLng(string lng)
    {
        Debug.Log("[ChangeLng]: " + lng);
        // The choice is kept in PlayerPrefs, and the seeds are reloaded under the new language.
        PlayerPrefs.SetString("GameLng", lng);
        Lng.SetLanguage(lng);
        MainData.LoadAllSeeds();
        selectLng.SetActive(false);
        // This menu is destroyed and a fresh UILogin is shown. Because loaded is static, the new
        // Start does not reload the save.
        Destroy(gameObject);
        var login = UIManager.instance.GetView<UILogin>();
        login.Show();
    }

    /// <summary>
    /// The crystal and stone entries share one exchange view, and the type passed in picks which
    /// trade it offers.
    /// </summary>
    public void ShowCrystalExchange()
    {
        var ui = uiManager.GetView<CrystalExchangeUI>();
        ui.ShowType(ExchangeUI.水晶);
    }
    public void ShowStoneExchange()
    {
        var ui = uiManager.GetView<CrystalExchangeUI>();
        ui.ShowType(ExchangeUI.石材);
    }
    public void SelectMode(int mode)
    {
        // Refreshes winViewState from the SDK on every call; an empty reply keeps the old value.
        SDKInterface.GetWinViewState(new Action<string>((val) => {
            if (!string.IsNullOrEmpty(val))
            {
                //此游戏分享是否开启
                MainData.role.winViewState = int.Parse(val);
            }
        }));

        if (mode == 1)
        {
            // After the cards turn, the world map opens under a fade-in and the menu closes.
            GetComponent<UILogin_Anim>().Anim_CardRotate(() =>
            {
                uiManager.FadeIn(null, 0.15f);
                uiManager.GetView<UIWordMap>().Show();
                CloseUI();
            });
        }
        else if (mode == 2)
        {
            if (MainData.role.cd_Entermatch > 0)
            {
                string countkey = "FreeMatch";
                // Allows one free reset per day under FreeMatch. The banner stays up until either
                // dialog button closes it.
                int surpluscount = MainData.SurplusCount(1, countkey, "FreeMatchDay");
                SDKInterface.ShowBanner();
                if (surpluscount > 0)
                {
                    UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("竞技场正在准备中，是否要消耗一张决斗战书立即重置冷却时间？(当前可免消耗 {0} 次)").Replace("{0}", surpluscount.ToString()),
                                () =>
                                {
                                    SDKInterface.CloseBanner();
                                    surpluscount -= 1;
                                    // Stores usage as 1 minus the remaining count: with 1 free
                                    // reset left, using it stores 1.
                                    MainData.role.dataGather[countkey] = 1 - surpluscount;

                                    MainData.role.cd_Entermatch = 0;  
                                    MainData.SaveGame();
                                    cd_entermactchTx.text = string.Empty;
                                },
                                () =>
                                {
                                    SDKInterface.CloseBanner();
                                },Lng.GetText("确定"), Lng.GetText("取消"));
                }
                else
                {
                    int letterCount = 0;
                    // A missing entry for item 10 counts as 0; that count is what the dialog shows
                    // and spends.
                    MainData.role.items.TryGetValue(10, out letterCount);
                    UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("竞技场正在准备中，是否要消耗一张决斗战书立即重置冷却时间？(当前拥有决斗战书:{0})").Replace("{0}", letterCount.ToString()),
                        () =>
                        {
                            SDKInterface.CloseBanner();
                            // With none left, the dialog offers the shop instead of resetting.
                            if (letterCount > 0)
                            {
                                letterCount -= 1;
                                MainData.role.items[10] = letterCount;
                                MainData.role.cd_Entermatch = 0;
                                MainData.SaveGame();
                                cd_entermactchTx.text = string.Empty;
                            }
                            else
                            {
                                UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("是否去商店购买决斗战书？"), ShowShop, null, Lng.GetText("确定"), Lng.GetText("取消"));
                            }
                        },()=> { SDKInterface.CloseBanner(); }, Lng.GetText("确定"), Lng.GetText("取消"));
                }

            }
            else
            {
                // Entering stamps the current time to start the cooldown, which
                // Update_cd_Entermatch counts down from on the next menu Start.
                MainData.role.cd_Entermatch = GameUtil.SystemTime();
                MainData.SaveGame();
                SetBtlistImg(2);
                GetComponent<UILogin_Anim>().Anim_CardRotate(() =>
                {
                    uiManager.FadeIn(null, 0.15f);
                    uiManager.GetView<UIMatch>().Show();
                    CloseUI();
                });
            }
        }
        else if (mode == 3) //时钟件
        {
            var ui = uiManager.GetView<ShiZhongJian>();
            ui.updateMainImg = ResetMainImg;
            // EnterCallfunc closes this menu when the ShiZhongJian view calls it.
            ui.EnterCallfunc = ShizhongjianCallFunc;
            ui.Show();
            SetBtlistImg(6);
        }
    }
    public void ShizhongjianCallFunc() {
        CloseUI();
    }
 
}
