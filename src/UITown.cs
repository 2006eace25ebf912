/*
 * Runs a town screen for building upgrades and a badge gallery. UITown.Show spawns one UITownCell
 * for each building id from 1 to 5, each hooked to UIManager's CnscountTimeHander tick, plus one
 * ZhanliPin_Item per badge. A cell's level button opens UITownLevelUI, which checks level
 * requirements and stone, then calls back into the cell. The cell starts a timed upgrade stored in
 * MainData.role as cd_ConstructLvTime and lvConstructId, and only one building upgrades at a time.
 * While it runs, the cell's tick updates the countdown and the gem price UIaddSpeedCns charges to
 * finish early.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class UITown : UIBase
{
    public Button townBt;
    public Button zlpBt;
    public Transform mroot_zhanliping;
    public GameObject cell_zhanliping;
    public Transform mroot_Town;
    public GameObject cell_Town;
    public GameObject scroll_Town;
    public GameObject scroll_zhanliping;
    public Action updateMainImg;
    public void Back()
    {
        if (null != updateMainImg)
            updateMainImg();
        CloseUI();
    }

    public override void Show()
    {
        base.Show();
        // Building ids 1 to 5 match the five description cases in UITownCell.SetData.
        for (int i = 1; i < 6; i++)
        {
            GameObject viewObj = GameObject.Instantiate(cell_Town, mroot_Town);
            viewObj.GetComponent<UITownCell>().SetData(i);
            // Each cell removes this subscription in OnDestroy, so destroyed cells stop receiving
            // ticks.
            UIManager.instance.CnscountTimeHander += viewObj.GetComponent<UITownCell>().CountTime;
        } 
        foreach (int i in MainData.allSeeds.badges.Keys)
        {
            GameObject viewObj = GameObject.Instantiate(cell_zhanliping, mroot_zhanliping);
            viewObj.GetComponent<ZhanliPin_Item>().SetData(i);
        } 
        Town();
    }

    public void Town()
    { 
        var colors = zlpBt.colors;
        colors.normalColor = Color.gray;
        zlpBt.colors = colors;
        zlpBt.transform.localScale = new Vector3(1f, 1f, 1f);
        var colors2 = townBt.colors;
        colors2.normalColor = Color.white;
        townBt.colors = colors2;
        townBt.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        scroll_zhanliping.SetActive(false);
        scroll_Town.SetActive(true);
    }

    public void zhanliping()
    {
        var colors = zlpBt.colors;
        colors.normalColor = Color.white;
        zlpBt.colors = colors;
        zlpBt.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        var colors2 = townBt.colors;
        colors2.normalColor = Color.gray;
        townBt.colors = colors2;
        townBt.transform.localScale = new Vector3(1f, 1f, 1f);
        scroll_zhanliping.SetActive(true);
        scroll_Town.SetActive(false);
    }
}
public class UITownCell : MonoBehaviour
{
    /// <summary>
    /// Gems needed to finish the running upgrade now; Cd_ConstructLvTime recomputes this each tick
    /// and pushes it to UIaddSpeedCns.
    /// </summary>
    private int addspeedNeedRmb;
    public GameObject AddspeedBt;
    public Image imgSlider;
    /// <summary>
    /// Bar size captured at Start; progress scales only its width.
    /// </summary>
    Vector2 fullBarSize;
    public GameObject timeGo ;
    public Text timeTx;
    public GameObject stoneGo;
    public Image icon;
    public Text nameTx;
    public Text levelTx;
    public Text desTx;
    /// <summary>
    /// 建造界面的 button
    /// </summary>
    public GameObject btnLevel;
    /// <summary>
    /// currsd is the row for the current level, and its needTime and needStone are the duration and
    /// cost of reaching the next level; nextsd is the next level's row, used for the effect text.
    /// </summary>
    public WB01.SD.SD_ConstructionUnit currsd;
    public WB01.SD.SD_ConstructionUnit nextsd;
    int id;
    int CurrLevel;

    void Start()
    {
        fullBarSize = imgSlider.rectTransform.sizeDelta;
    }
    void OnDestroy()
    {
        // Pairs with the += in UITown.Show, so the manager keeps no handler for a destroyed cell.
        UIManager.instance.CnscountTimeHander -= CountTime;
    }
    /// <summary>
    /// Per-tick update. While an upgrade runs, only the cell whose id equals lvConstructId shows
    /// its timer, speed-up button and bar, and the other cells hide them. With no upgrade running,
    /// it clears the timer and reruns SetData.
    /// </summary>
    void Cd_ConstructLvTime()
    {
        Debug.Log(MainData.role.cd_ConstructLvTime);
        if (MainData.role.cd_ConstructLvTime > 0)
        {
            if (id == MainData.role.lvConstructId)
            {
                double now = GameUtil.SystemTime();
                // The difference is treated as seconds and needTime as minutes. needTime 10 gives
                // 600 s, so 475 s elapsed leaves remaining 125.
                float elapsed = (float)(now - MainData.role.cd_ConstructLvTime);
                int remaining = currsd.needTime * 60 - (int)elapsed;
                // Each started minute costs 4 gems: 125 s is 2.08 min, rounded up to 3, giving 12.
                addspeedNeedRmb = (int)Math.Ceiling(remaining / 60F) * 4;
                Debug.Log("剩余秒数" + remaining);
                UIaddSpeedCns.Instance.needRmb = addspeedNeedRmb;
                UIaddSpeedCns.Instance.rmbTx.text = "x" + addspeedNeedRmb;
                if (remaining > 0)
                {
                    // 125 s gives m = 2 and shows 02:05; under a minute, 45 s shows 00:45.
                    int m = remaining / 60;
                    if (m >= 1)
                    {
                        timeTx.text = m.ToString().PadLeft(2, '0') + ":" + (remaining % 60).ToString().PadLeft(2, '0');
                    }
                    else
                    {
                        timeTx.text = "00" + ":" + remaining.ToString().PadLeft(2, '0');
                    }
                }
                else
                {
                    timeTx.text = string.Empty;
                }
                // Fraction of the total time: 475 of 600 s fills 0.79 of the bar width.
                float progress = elapsed / (currsd.needTime * 60F);
                imgSlider.rectTransform.sizeDelta = new Vector2(fullBarSize.x * progress, fullBarSize.y);

            }
            timeGo.SetActive(id == MainData.role.lvConstructId);
            AddspeedBt.SetActive(id == MainData.role.lvConstructId);
        } 
        else
        {
            timeTx.text = string.Empty;
            timeGo.SetActive(false);
            // SetData rereads the level from ConstructionLvDic and shows the level button again
            // once no upgrade is running.
            SetData(id);
        }
    }
    public void CountTime()
    {
        Cd_ConstructLvTime();
    }
    /// <summary>
    /// Reads the building's level from ConstructionLvDic and its rows from ConstructionUnitDic,
    /// where the row index is the level minus 1. Level 2 uses row 1 as currsd and row 2 as nextsd.
    /// </summary>
    public void SetData(int getid)
    {
        timeGo.SetActive(false);
        AddspeedBt.SetActive(false);
        id = getid;
        CurrLevel = MainData.role.ConstructionLvDic[id];
        currsd = MainData.allSeeds.ConstructionUnitDic[id][CurrLevel-1];
        // At the last row the building is at its top level, so the button and stone cost are
        // hidden and nextsd keeps its previous value.
        if (CurrLevel >= MainData.allSeeds.ConstructionUnitDic[id].Count)
        {
            btnLevel.SetActive(false);
            stoneGo.SetActive(false);
        }
        else
        {
            if (MainData.role.cd_ConstructLvTime > 0)
            {
                // During an upgrade only the upgrading building hides its button; the others keep
                // it, and ToLevelUp then turns them away.
                btnLevel.SetActive(id != MainData.role.lvConstructId);
            }else
            {
                btnLevel.SetActive(true);
            }
            nextsd = MainData.allSeeds.ConstructionUnitDic[id][CurrLevel];
        }
        
        levelTx.text = Lng.GetText("等级") + CurrLevel;
        nameTx.text = currsd.name;
        // TownBuilds is 0-based, so id 1 uses entry 0.
        icon.sprite = GSpritesData.instance.TownBuilds[id - 1];
        switch (getid)
        {
            case 1:
                desTx.text = Lng.GetText("额外提高战斗人口上限");
                break;
            case 2:
                desTx.text = Lng.GetText("额外提高战斗单位属性");
                break;
            case 3:
                desTx.text = Lng.GetText("额外提高战斗中雕像的生命值");
                break;
            case 4:
                desTx.text = Lng.GetText("提高水晶和石材的兑换上限");
                break;
            case 5:
                desTx.text = Lng.GetText("提高战斗中的初始金钱");
                break;
        }
    }
    public void ShowAddSpeedUI()
    {
        // The gem path finishes the upgrade at once: it takes the gems, raises the upgrading
        // building's level and clears the timer; with no upgrade running it takes nothing.
        UIaddSpeedCns.Instance.Show(() =>
        {
            if(MainData.role.cd_ConstructLvTime >0)
            {
                MainData.role.rmb -= addspeedNeedRmb;
                MainData.role.ConstructionLvDic[MainData.role.lvConstructId]++; 
            }
            MainData.role.cd_ConstructLvTime = 0;
            MainData.SaveGame();
            SetData(id);
        }, () =>
        {
            // The ad path calls AddSpeedConstrction with a callback that takes one hour (3600 s)
            // off the upgrade.
            SDKInterface.AddSpeedConstrction(() =>
            {
                double now = GameUtil.SystemTime();
                float elapsed = (float)(now - MainData.role.cd_ConstructLvTime);
                int remaining = currsd.needTime * 60 - (int)elapsed;
                // Within an hour of the end, it completes the upgrade like the gem path but
                // charges nothing. Otherwise it moves the start time back 3600 s: needTime 120 min
                // is 7200 s, so 1000 s elapsed leaves 6200, which drops to 2600.
                if(remaining <= 3600)
                {
                    if (MainData.role.cd_ConstructLvTime > 0)
                        MainData.role.ConstructionLvDic[MainData.role.lvConstructId]++;
                    MainData.role.cd_ConstructLvTime = 0;
                    MainData.SaveGame();
                    SetData(id);
                }else
                {
                    MainData.role.cd_ConstructLvTime -= 3600;
                    MainData.SaveGame();
                }
            });
        });
    }
    public void ToLevelUp()
    {
        // Only one building may upgrade at a time, because the role holds a single
        // cd_ConstructLvTime and lvConstructId.
        if (MainData.role.cd_ConstructLvTime > 0)
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("需要等待升级中的建筑完成升级"), null);
            return;
        }
        // Builds the current and next effect lines. Ids 1 and 5 show effect as a raw number and
        // ids 2 to 4 as a percent, so 0.15 shows 15%.
        string currdes= string.Empty;
        string nextdes = string.Empty;
        switch (id)
        {
            case 1:
                currdes = Lng.GetText("额外提高战斗人口上限")+ currsd.effect;
                nextdes =Lng.GetText("额外提高战斗人口上限")+ nextsd.effect;
                break;
            case 2:
                currdes = Lng.GetText("战斗单位的HP、ATK+")+ currsd.effect*100F + "%";
                nextdes =Lng.GetText("战斗单位的HP、ATK+")+ nextsd.effect*100F + "%";
                break;
            case 3:
                currdes = Lng.GetText("雕像HP+")+ currsd.effect *100F+ "%";
                nextdes = Lng.GetText("雕像HP+")+nextsd.effect *100F+ "%";
                break;
            case 4:
                currdes = Lng.GetText("水晶、石材兑换上限+")+ currsd.effect *100F+ "%";
                nextdes = Lng.GetText("水晶、石材兑换上限+") + nextsd.effect*100F + "%";
                break;
            case 5:
                currdes = Lng.GetText("战斗中的初始金钱")+ currsd.effect;
                nextdes =Lng.GetText("战斗中的初始金钱")+ nextsd.effect;
                break;
        }
        // LevelUpAction is passed as the callback that UITownLevelUI runs after its stone check.
        UITownLevelUI.Instance.ShowDetail(icon.sprite, currsd,CurrLevel, CurrLevel+1, currdes, nextdes, LevelUpAction);
    }

    void LevelUpAction()
    {
        // A nonzero start time marks an upgrade as running, and the stone cost is taken now from
        // the current level's row.
        MainData.role.cd_ConstructLvTime= GameUtil.SystemTime();
        MainData.role.lvConstructId = id;
        MainData.role.StoneMaterials -= currsd.needStone;
        MainData.SaveGame();
        UIManager.instance.StartTimeConstruction();
        // SetData then hides this cell's level button, since its id is now lvConstructId.
        SetData(id);
    }
}
public class UITownLevelUI : MonoBehaviour
{
    public WB01.SD.SD_ConstructionUnit currsd;
    public GameObject levelBt;
    public GameObject txGo;
    public Text bingyingTx;
    public Text diaoxiangTx;
    public Text shopTx;
    public Text guokuTx;
    public Text zhuchengTx;
    public Action levelAction;
    static UITownLevelUI _instance = null;
    public static UITownLevelUI Instance
    {
        get
        {
            if (null == _instance)
            {
                // Same lazy lookup as HuiJi_Detail.Instance, so an inactive dialog is found too.
                _instance = (Resources.FindObjectsOfTypeAll(typeof(UITownLevelUI))[0]) as UITownLevelUI;
            }
            return _instance;
        }
    }
    public Image icon;
    public Text currLvTx;
    public Text nextLvTx;
    public Text needStone;
    public Text currLvDesTx;
    public Text nextLvDesTx;
    public Text titleTx;
    /// <summary>
    /// Fills the upgrade dialog and decides whether levelBt is shown. Building 1 needs each of
    /// buildings 2 to 5 at level condition or higher, and any other building needs building 1 at
    /// condition. Stone is checked later, by HandleAction.
    /// </summary>
    public void ShowDetail(Sprite sp, WB01.SD.SD_ConstructionUnit sd, int currlv, int nextlv, string currdes, string nextdes, Action action)
    {
        currsd = sd;
        // Both requirement blocks start hidden and are shown only where a check fails.
        txGo.SetActive(false);
        zhuchengTx.gameObject.SetActive(false);
        levelAction = action;
        this.gameObject.SetActive(true);
        icon.sprite = sp;
        titleTx.text = sd.name;
        currLvTx.text =  Lng.GetText("等级 ")+ currlv ;
        nextLvTx.text = Lng.GetText("等级 ")+ nextlv ;
        currLvDesTx.text = currdes;
        nextLvDesTx.text = nextdes;
        needStone.text ="x"+ sd.needStone.ToString() ;
        // Red marks too little stone but leaves the button available; HandleAction then refuses
        // the upgrade.
        if (sd.needStone > MainData.role.StoneMaterials)
        {
            needStone.color = Color.red;
        }else
        {
            needStone.color = Color.white;
        }
        int condition = sd.condition;
        bool currunlock = true;
        // For building 1, every ConstructionLvDic key is checked against the same condition; keys
        // other than 2 to 5 are skipped.
        if (sd.id == 1)
        {
            foreach (int k in MainData.role.ConstructionLvDic.Keys)
            {
                int v = MainData.role.ConstructionLvDic[k];
                if (k == 2)
                {
                    bingyingTx.text =Lng.GetText("需要兵营 等级")+ v + "/" + condition;
                    if (v < condition)
                    {
                        currunlock = false;
                        bingyingTx.color = Color.red;
                    }else
                    {
                        bingyingTx.color = Color.green;
                    }
                }
                else if (k == 3)
                {
                    diaoxiangTx.text =Lng.GetText("需要雕像 等级")+ v + "/" + condition;
                    if (v < condition)
                    {
                        currunlock = false;
                        diaoxiangTx.color = Color.red;
                    }else
                    {
                        diaoxiangTx.color = Color.green;
                    }
                }
                else if (k == 4)
                {
                    shopTx.text =Lng.GetText("需要商店 等级")+ v + "/" + condition; 
                    if (v < condition)
                    {
                        currunlock = false;
                        shopTx.color = Color.red;
                    }else
                    {
                        shopTx.color = Color.green;
                    }
                } 
                else if (k == 5)
                {
                    guokuTx.text =Lng.GetText("需要国库 等级")+ v + "/" + condition;
                    if (v < condition)
                    {
                        currunlock = false;
                        guokuTx.color = Color.red;
                    }else
                    {
                        guokuTx.color = Color.green;
                    }
                }
            }

 
            if (!currunlock)
            {
                txGo.SetActive(true);
                levelBt.SetActive(false);
            }else
            {
                levelBt.SetActive(true);
            }
        }
        else
        {
            int zhuchengLevel = MainData.role.ConstructionLvDic[1];
            zhuchengTx.text = Lng.GetText("需要主城 等级")+ zhuchengLevel + "/" + condition ;
            if (zhuchengLevel < condition)
            {
                currunlock = false;
                zhuchengTx.color = Color.red;
                zhuchengTx.gameObject.SetActive(true);
                levelBt.SetActive(false);
            }
            else
            {
                levelBt.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Gate before the upgrade starts. With too little stone it shows a prompt and keeps the dialog
    /// open; otherwise it runs the cell's callback and closes. With no callback set, nothing
    /// happens.
    /// </summary>
    public void HandleAction()
    {
        if (currsd.needStone > MainData.role.StoneMaterials)
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("材料不足，赶快进行游戏收集材料吧"), null);
            return;
        }
        else
        {
            if (null != levelAction)
            {
                levelAction();
                CloseUi();
            }
        }
    }

    public void CloseUi()
    {
        // Clearing the callback means HandleAction cannot run it again after the dialog closes.
        levelAction = null;
        this.gameObject.SetActive(false);
    }

}
/// <summary>
/// Badge grid cell. SetData reads the badge row and the role's Badges value, where 1 means
/// unlocked, and a click passes that flag to HuiJi_Detail.
/// </summary>
public class ZhanliPin_Item : MonoBehaviour
{
    public Image redimg;
    public GameObject face;
    bool unlock;
    public TextEx nameTx;
    public Image icon;
    int id;
    WB01.SD.SD_Badges MySd;
    public void ShowHuijiView()
    {
        HuiJi_Detail.Instance.ShowDetail(icon.sprite, MySd, unlock);

    }

    void SetUnlocked()
    {
        unlock = true;
        face.SetActive(true);
        icon.material =null;
    }

    void SetLocked()
    {
        unlock = false;
        face.SetActive(false);
        // Locked badges draw with the manager's gray material, and SetUnlocked removes it.
        icon.material = UIManager.instance.GetGrayMat();
    }

    void Update()
    {
        // isinit stays false until SetData sets id, so Update does not index BadgesAwardDic before
        // then; every badge id needs an entry there.
        if (isinit)
        {
            redimg.gameObject.SetActive(MainData.role.BadgesAwardDic[id] == 1);
        }
    }
    bool isinit = false;
    public void SetData(int getid)
    {
        isinit = true;
        id = getid;
        WB01.SD.SD_Badges sd = MainData.allSeeds.badges[id];
        MySd = sd;
        nameTx.text = sd.name;
        // Icons load from Resources under UI/ using the row's iconName.
        icon.sprite = Resources.Load<Sprite>("UI/" + sd.iconName);
        int num = 0;
        // A missing entry leaves num at 0, so the badge shows as locked.
        MainData.role.Badges.TryGetValue(id, out num);
        if (num == 1)
        {
            SetUnlocked();
        }
        else
        {
            SetLocked();
        }
    }
}
