/*
 * Drives the in-battle HUD. UIBattle builds one button per item, shows gold, population and the
 * elapsed time, and pauses or resumes the game through Time.timeScale around dialogs, shops and
 * the start text. Its Update also shows the FBox reward box once, after a delay, when team 1 has
 * at least 10 more people than team 0. UIBattle_BtnAddHuman buttons show the build queue of team 0
 * for one unit type and can queue or cancel that unit. ItemBuffCell counts down an active item's
 * remaining duration and removes itself at zero. FBox grants a temporary item once an SDK callback
 * runs.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WB01.GD;
using WB01.SD;
using Spine.Unity.Modules;
using System.Security.Cryptography;

/// <summary>
/// Reward box that appears during battle; its tip hides itself after a delay and GetReward grants a
/// temporary item.
/// </summary>
public class FBox : MonoBehaviour
{
    public DragonBones.UnityArmatureComponent anim;
    public GameObject btn;
    public GameObject tip;
    public UIBattle_ViewReciveItem viewReciveItem;
    /// <summary>
    /// Seconds until the tip hides, counted in scaled time, so it does not run down while timeScale
    /// is 0.
    /// </summary>
    private float _dt = 10;
    public void Start()
    {
    }
    void Update()
    {
        if (_dt > 0)
        {
            _dt -= Time.deltaTime;
            if (_dt <= 0)
            {
                tip.SetActive(false);
            }
        }
    }
    public void GetReward()
    {
        gameObject.SetActive(false);
        // In the 引导 (guide) mode the box always gives one item 1 and sets its temporary count to 1 rather
        // than adding.
        if (GBattle.instance.mode == MainData.GMode.引导)
        {
            MainData.role.tmpItems[(int)物品.黄金锄头] = 1;
            viewReciveItem.Show((int)物品.黄金锄头);
        }
        else
        {
            SDKInterface.ADBattleFlyBox(() =>
            {
                // Random.Range(0, 1000) excludes 1000, and 1000 is a multiple of 100, so rand
                // takes each value from 0 to 99 equally often. That gives 10% each to sids 1 to 6,
                // 15% each to 7 and 8, and 10% to 9. For example, rand 72 falls in the 60–74 band
                // and gives sid 7.
                int rand = UnityEngine.Random.Range(0, 1000) % 100;
                int sid = 1;
                if (rand < 10)
                {
                    sid = 1;
                }
                else if (rand < 20)
                {
                    sid = 2;
                }
                else if (rand < 30)
                {
                    sid = 3;
                }
                else if (rand < 40)
                {
                    sid = 4;
                }
                else if (rand < 50)
                {
                    sid = 5;
                }
                else if (rand < 60)
                {
                    sid = 6;
                }
                else if (rand < 75)
                {
                    sid = 7;
                }
                else if (rand < 90)
                {
                    sid = 8;
                }
                else
                {
                    sid = 9;
                }
                // Adds one to the temporary count, starting from 0 when the sid is not yet in
                // tmpItems.
                int count = 0;
                MainData.role.tmpItems.TryGetValue(sid, out count);
                count++;
                MainData.role.tmpItems[sid] = count;
                viewReciveItem.Show(sid);
            });
        }
    }
}
/// <summary>
/// Timer badge for an active item: it shows the remaining whole seconds and a fill mark, then
/// destroys itself.
/// </summary>
public class ItemBuffCell : MonoBehaviour
{
    public Text text;
    public Image icon;
    public Image mark;
    int sid;
    int prevS = -1;
    float maxDur;
    /// <summary>
    /// maxDur is read once here, so the fill fraction is measured against the duration the item had
    /// when the badge was set up.
    /// </summary>
    public void SetData(int sid)
    {
        this.sid = sid;

        maxDur = GBattle.instance.GetItemDuration(sid);

        // Called once by hand so the text and fill are correct before the badge becomes visible.
        Update();
        icon.sprite = GSpritesData.instance.itemIcons[sid - 1];

        gameObject.SetActive(true);
    }
    void Update()
    {
        if (GBattle.instance == null)
        {
            return;
        }
        SD_Item sd = MainData.allSeeds.items[sid];
        float dur = GBattle.instance.GetItemDuration(sid);
        // The int cast truncates, so 2.9 seconds shows as "2s"; the text is only rewritten when
        // that whole number changes.
        int s = (int)dur;
        if (s < 0) s = 0;

        if (prevS != s)
        {
            prevS = s;
            text.text = prevS + "s";
        }

        // The mark fills as time runs out. For example, with maxDur 10 and dur 2.5 the fill is
        // 0.75.
        mark.fillAmount = 1 - dur / maxDur;

        // The badge is removed as soon as less than one whole second is left, because the
        // truncated value is then 0.
        if (s <= 0)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
/// <summary>
/// Main battle HUD. Several public entry points call InitUI first, so they work even if they run
/// before Start.
/// </summary>
public class UIBattle : UIBase
{
    public TextEx timeTx;
    bool hasInit;
    public Text lMoney;
    public Text lPeople;
    public Text lPopText;
    public Button btnSeed;
    public Image blackMark;
    public GameObject lockScreen;
    public GameObject startDesc;
    public Text startDescText;
    public GameObject FBox;

    public UIBattle_BtnAddHuman btnCreateUnit;

    GBattle owner;

    GD_Team gd;
    GD_Team _shownGd;

    Dictionary<int, Button> itemDict = new Dictionary<int, Button>();
    public ItemBuffCell ibc;

    public UIBattle_UserInterface userInterface;
    public UIBattle_ViewPause viewPause;
    public UIBattle_ViewAlert viewAlert;
    public UIBattle_ViewPopDialog viewDialog;
    public UIBattle_ViewEndless viewEndless;
    public UIBattle_ViewReciveItem viewReciveItem;

    float _popDt;
    float countTime;

    public DOTweenAnimation animShow;
    public bool isShown;

    void Start()
    {
        InitUI();
    }

    /// <summary>
    /// Runs only once. It clones btnSeed for every item in the seed table into itemDict, keyed by
    /// item id, and keeps the template hidden. UpdateView needs these buttons to exist.
    /// </summary>
    void InitUI()
    {
        if (hasInit) return;
        hasInit = true;

        lockScreen.SetActive(false);
        viewPause.gameObject.SetActive(false);
        viewAlert.gameObject.SetActive(false);
        viewEndless.gameObject.SetActive(false);
        viewDialog.gameObject.SetActive(false);
        btnSeed.gameObject.SetActive(false);
        ibc.gameObject.SetActive(false);

        foreach (var kv in MainData.allSeeds.items)
        {
            Button btn = Instantiate(btnSeed, btnSeed.transform.parent);
            itemDict[kv.Key] = btn;

            // The lambda captures this iteration's key and button, so each button uses its own
            // item id and current sprite.
            btn.onClick.AddListener(() =>
            {
                UseItem(kv.Key, btn.GetComponent<Image>().sprite);
            });
        }

        lPopText.gameObject.SetActive(false);

        UpdateView();

        //隐藏ui按钮
        userInterface.gameObject.SetActive(false);

    }
    public void TT()
    {
        GBattle.instance.BattleEnd(0);
    }

    public void MarkFadeOut()
    {
        blackMark.gameObject.SetActive(true);
        blackMark.color = Color.black;

        // SetUpdate(true) makes the 2-second fade run on unscaled time, so it still plays while
        // the game is paused.
        blackMark.DOFade(0, 2).SetUpdate(true).SetDelay(0.1f).OnComplete(() =>
        {
            blackMark.gameObject.SetActive(false);
        });
    }

    public void ShowViewPause()
    {
        InitUI();

        viewPause.UpdateView(GBattle.instance.mode, this);
        viewPause.gameObject.SetActive(true);

        // 锦标赛 mode keeps running while the pause view is open; every other mode freezes time.
        if (GBattle.instance.mode != MainData.GMode.锦标赛)
        {
            Time.timeScale = 0;
        }
        SDKInterface.BattlePause_ADPage();
    }

    /// <summary>
    /// A dur of 0 freezes the game until the dialog is closed. Any other value lets it close itself
    /// through Update after dur seconds of scaled time.
    /// </summary>
    public void PopDialog(string txt, int headId, float dur, Action onClose)
    {
        InitUI();

        viewDialog.gameObject.SetActive(true);
        viewDialog.UpdateView(this, txt, headId, onClose);

        if (dur == 0)
        {
            Time.timeScale = 0;
        }
        else
        {
            _popDt = dur;
        }
    }

    public void MatchInitUI()
    {
        InitUI();
    }

    /// <summary>
    /// Creates one add-unit button per entry in currBattaleUnit from the hidden btnCreateUnit
    /// template, each bound to owner. It then stores the team data whose gold and population the
    /// labels track.
    /// </summary>
    public void SetData(GBattle owner, GD_Team gd, List<int> units)
    {
        btnCreateUnit.gameObject.SetActive(false);
        this.owner = owner;
        //创建可造的棋子按钮
        //按造棋子类型创建
        for (int i = 0; i < MainData.role.currBattaleUnit.Count; i++)
        {
            // currBattaleUnit is read with key i + 1, so its keys are taken to run from 1 to
            // Count; an id missing from ownUnitList leaves unitSd null and the next lines throw.
            SD_Unit unitSd = null;
            foreach (var item in MainData.role.ownUnitList)
            {
                if (item.id == MainData.role.currBattaleUnit[i + 1])
                {
                    unitSd = item;
                }
            }
           
            UIBattle_BtnAddHuman btn = Instantiate(btnCreateUnit, btnCreateUnit.transform.parent);
            btn.name = "BtnCreateUnit_" + i;
            btn.gameObject.SetActive(true);
            btn.Setdata(unitSd);
            // The button sprite is loaded from Resources by unit id. For example, unit 4 uses
            // "UI/RoleIcon/icon-4".
            btn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/RoleIcon/icon-" + unitSd.id);
            btn.sd = unitSd;
            btn.owner = owner;
        }
        this.gd = gd;
        // A fresh cache means the first Update compares against its default values when deciding
        // which labels to write.
        _shownGd = new GD_Team();
        // The elapsed-time label is shown only in 石中剑 mode.
        timeTx.gameObject.SetActive(owner.mode == MainData.GMode.石中剑);
    }

    public void ShowStartDesc(string text)
    {
        InitUI();

        // The description text marks line breaks with "<BR>", which are turned into newlines here.
        // The game is then frozen until HideStartDesc.
        text = text.Replace("<BR>", "\n");
        startDescText.text = text;
        startDesc.SetActive(true);

        Time.timeScale = 0f;
        SDKInterface.BattleStart();
    }

    /// <summary>
    /// Closes the start text, pause and dialog views together and resumes normal time.
    /// </summary>
    public void HideStartDesc()
    {
        startDesc.SetActive(false);
        viewPause.gameObject.SetActive(false);
        viewDialog.gameObject.SetActive(false);

        Time.timeScale = 1;
        SDKInterface.CloseBanner();
    }

    public void ShowEndless()
    {
        InitUI();

        Time.timeScale = 0;
        viewEndless.UpdateView();
        viewEndless.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the text as a dialog that closes itself after 5 seconds.
    /// </summary>
    public void PopText(string text, int headId, float duration)
    {
        PopDialog(text, headId, 5f, null);
    }

    /// <summary>
    /// _popDt counts down in scaled time, so an auto-closing dialog waits while the game is paused.
    /// </summary>
    void Update()
    {
        if (_popDt > 0)
        {
            _popDt -= Time.deltaTime;
            if (_popDt <= 0)
            {
                viewDialog.BtnOK();
            }
        }

        if (_flyBoxShow > 0)
        {
            _flyBoxShow -= Time.deltaTime;
            if (_flyBoxShow < 0)
            {
                _flyBoxShow = 0;
            }
        }

        // _flyBoxShow starts at 120 seconds and is clamped to 0. When team 1 has at least 10 more
        // people than team 0, the SDK is asked whether to show FBox.
        if (_flyBoxShow == 0 && GBattle.instance.gd.teamDict[1].curPeople - GBattle.instance.gd.teamDict[0].curPeople >= 10)
        {
            // Setting -1 makes both the countdown and this check skip from now on, so the box is
            // offered at most once per battle.
            _flyBoxShow = -1;

            SDKInterface.CheckFBox(GBattle.instance.mode, ()=> 
            {
                FBox.SetActive(true);
            });
        }

        if (gd == null)
        {
            return;
        }

        // _shownGd caches the last shown values so the labels are rewritten only on change.
        if (_shownGd.gold != gd.gold)
        {
            _shownGd.gold = gd.gold;
            lMoney.text = gd.gold.ToString();
        }

        if (_shownGd.curPeople != gd.curPeople ||
            _shownGd.maxPeople != gd.maxPeople)
        {
            _shownGd.curPeople = gd.curPeople;
            _shownGd.maxPeople = gd.maxPeople;
            lPeople.text = gd.curPeople + "/" + gd.maxPeople;
        }

        // The elapsed-time label is refreshed about once per second instead of every frame; this
        // part runs only after SetData has stored gd.
        countTime += Time.deltaTime;
        if (countTime >= 1.0f)
        {
            timeTx.text = GameUtil.FormatTimeHHMMSS((int)GBattle.instance.passTime);
            countTime = 0;
        }
    }

    /// <summary>
    /// Toggles the item panel: the show tween restarts when the panel is hidden, otherwise
    /// HideItems runs. The counts are refreshed in both cases.
    /// </summary>
    public void ShowItems()
    {
        UpdateView();
        if (!isShown)
        {
            animShow.DORestart(false);
            animShow.DOPlay();
            isShown = true;
        }
        else
        {
            HideItems();
        }
    }

    public void HideItems()
    {
        if (isShown)
        {
            isShown = false;
            // Hiding shrinks the panel's x scale to 0 over 0.2 seconds; ShowItems replays animShow
            // to bring it back.
            DOTween.To(() => animShow.transform.localScale.x, val => animShow.transform.localScale = new Vector3(val, 1, 1), 0, 0.2f);
        }
    }

    /// <summary>
    /// Pauses the battle while the shop is open. Closing the shop resumes time, refreshes item
    /// counts and restarts BGM 1.
    /// </summary>
    public void OpenShop()
    {
        Time.timeScale = 0;

        UIShop shop = UIManager.instance.GetView<UIShop>();
        shop.onCloseUI = () =>
        {
            Time.timeScale = 1;
            UpdateView();
            GAudio.PlayBGM(1);
        };
        shop.Show();
    }

    static System.Action fv;
    /// <summary>
    /// Seconds of scaled time before the fly box may be offered; Update sets it to -1 once the box
    /// has been offered.
    /// </summary>
    float _flyBoxShow = 120;

    /// <summary>
    /// With none of the item owned, a buy dialog opens; otherwise one is used at once. Outside 锦标赛
    /// mode, time is frozen while the buy dialog is open and both of its answers resume it.
    /// </summary>
    public void UseItem(int sid, Sprite sp)
    {
        int owned = 0;

        owned = MainData.role.GetItemNum(sid);
        
        if (owned == 0)
        {
            SD_Item sd = MainData.allSeeds.items[sid];
            //物品扣钱
             if (GBattle.instance.mode != MainData.GMode.锦标赛)
            {
                Time.timeScale = 0;
            }
            ProductBuyUI.ShowBuyDecUI(sd, sp, () =>
            {     
                if (GBattle.instance.mode != MainData.GMode.锦标赛)
                {
                    Time.timeScale = 1;
                }
                //扣钱
                if (MainData.role.rmb >= sd.price)
                {
                    // A successful purchase adds one item to the stock but does not use it;
                    // another tap is needed to use it.
                    MainData.role.rmb -= sd.price;
                    int count = 0;
                    MainData.role.items.TryGetValue(sd.id, out count);
                    count++;
                    MainData.role.items[sd.id] = count;
                    //神殿保存
                    MainData.SaveGame();
                    UpdateView();
                }
                else
                {
                    UIADShop adShop = UIManager.instance.GetView<UIADShop>();
                    adShop.gameObject.SetActive(true);

                }
            },()=> {
                if (GBattle.instance.mode != MainData.GMode.锦标赛)
                {
                    Time.timeScale = 1;
                }
            }, true);

        }
        else
        {
            // GBattle.UseItem applies the item, the refresh updates the shown count, and the panel
            // closes.
            GBattle.instance.UseItem(sid);
            UpdateView();
            HideItems();
            //神殿保存
            MainData.SaveGame();
        }
       
    }

    /// <summary>
    /// Looks up itemDict for every item key, so InitUI must have built the buttons first.
    /// </summary>
    public void UpdateView()
    {
        foreach (var kv in MainData.allSeeds.items)
        {
            Button btn = itemDict[kv.Key];
            int owned = MainData.role.GetItemNum(kv.Key);

            SD_Item sd = MainData.allSeeds.items[kv.Key];
            // Only items whose battlevive is 1 are shown in battle.
            btn.gameObject.SetActive(sd.battlevive == 1);
            btn.GetComponent<Image>().sprite = GSpritesData.instance.itemIcons[kv.Key - 1];
            // Child 0 of the button holds the owned count; child 1 holds the price and is shown
            // only when none are owned, which matches UseItem offering a purchase in that case.
            btn.transform.GetChild(0).GetComponentInChildren<Text>().text = owned.ToString();
            btn.name = "Item_" + kv.Key;

            btn.transform.GetChild(1).GetComponentInChildren<Text>().text = sd.price.ToString();
            btn.transform.GetChild(1).gameObject.SetActive(owned == 0);
        }
    }
}
/// <summary>
/// Add-unit button for one unit type sd. Its Update shows the queue of team 0 for this unit, the
/// build progress, whether it is affordable and whether there is room for its people.
/// </summary>
public class UIBattle_BtnAddHuman : MonoBehaviour
{
    public Button btn;
    public Button btnCancel;
    public Text tCount;
    public Image btnP;
    public Image bg;

    public SD_Unit sd;
    public GBattle owner;
    int shownCount = -1;
    public Image peopleImg;
    public TextEx cost;
    public TextEx needpcount;
    /// <summary>
    /// Writes only the cost and people labels; the caller sets sd and owner separately.
    /// </summary>
    public void Setdata(SD_Unit getsd)
    {
        cost.text = getsd.cost.ToString();
        needpcount.text= getsd.people.ToString();
    }
    void Update()
    {
        if (owner == null)
        {
            return;
        }

        GD_Team gd = owner.gd.teamDict[0];

        // count is the number of queued entries of this unit; the cancel button and the count
        // label are shown only while it is above zero.
        int count = CountBuilding();
        btnCancel.gameObject.SetActive(count > 0);
        tCount.gameObject.SetActive(count > 0);
        if (shownCount != count)
        {
            shownCount = count;
            tCount.text = shownCount.ToString();
        }

        // Progress is shown only while this unit heads the queue. For example, with buildDt 2,
        // costTime 5 and buildTimeRate 1 the fill is 0.4.
        if (gd.buildDt > 0 && gd.buildList.Count > 0 && gd.buildList[0] == sd.id)
        {
            btnP.fillAmount = gd.buildDt / (sd.costTime * gd.buildTimeRate);
        }
        else if (gd.buildList.Count > 0 && count > 0)
        {
            // Another unit is building while this one waits in the queue, so the fill shows as
            // full.
            btnP.fillAmount = 1;
        }
        else
        {
            btnP.fillAmount = 0;
        }

        // The background stays white while this unit is the one building, even if gold is now
        // below its cost; otherwise it turns red only when gold is short.
        if (gd.buildList.Count > 0 && gd.buildList[0] == sd.id)
        {
            bg.color = Color.white;
        }
        else if (gd.gold >= sd.cost)
        {
            bg.color = Color.white;
        }
        else
        {
            bg.color = Color.red;
        }

        // Turns red when adding this unit would push curPeople above maxPeople.
        if (gd.curPeople + sd.people > gd.maxPeople)
        {
            needpcount.color = Color.red;
            peopleImg.color = Color.red;
        }else
        {
            needpcount.color = Color.white;
            peopleImg.color = Color.white;
        }
    }
    public int CountBuilding()
    {
        GD_Team gd = owner.gd.teamDict[0];
        int count = 0;
        for (int i = 0; i < gd.buildList.Count; i++)
        {
            if (gd.buildList[i] == sd.id)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Removes one queued entry of this unit per call and refunds its cost. The scan runs from the
    /// end, so the newest entry goes first and the one being built is removed only when it is the
    /// last left.
    /// </summary>
    public void CancelBuild()
    {
        GD_Team gd = owner.gd.teamDict[0];
        for (int i = gd.buildList.Count - 1; i >= 0; i--)
        {
            if (gd.buildList[i] == sd.id)
            {
                gd.buildList.RemoveAt(i);
                gd.gold += sd.cost;

                Update();

                // Removing the head of the queue changes which unit is being built, so the build
                // timer is reset for the new head.
                if (i == 0)
                {
                    owner.ResetBuildDt(gd);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Queues this unit for team 0 only if CheckCost passes.
    /// </summary>
    public void UnitBuilding()
    {
        if (owner.CheckCost(sd, 0))
        {
            owner.BuildUnit(sd.id, 0);
        }
    }
}
