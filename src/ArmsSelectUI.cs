/*
 * Lets the player pick, unlock and star-upgrade the unit that fills one barracks slot. ShowIndex
 * reads that slot's comma-separated unit ids, spawns one toggle cell per unit under m_root, and
 * places a model prefab under model. SelectItem and UpdataView then track one current unit,
 * preferring the player's owned copy, and derive its crystal cost and its cost in item 12 from the
 * star-level table. StarLevelUp and Unlock spend both cached costs, refresh and save, and
 * ChangeUnit writes the pick into the slot. CloseUI destroys every spawned child, so each
 * ShowIndex builds on an empty screen.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class ArmsSelectUI : MonoBehaviour
{// 单位选择UI
    public GameObject rightUi;

    public GameObject cryGo;
    public GameObject fengyuGo;
    public Transform model;
    private int crycost;
    private int fengyucost;
    public Text cryTx;
    public Text FengyuTx;
    public GameObject star;
    public Transform rootStars;
    public Text RTitleTx;
    public Text rightTx;
    public Text bottomTx;
    public GameObject btchange;
    public GameObject btuplevle;
    public GameObject btSpada;
    public GameObject btMage;
    public GameObject btSwordman;
    public GameObject skillGo;
    public Text descTx;
    public Transform m_root;
    public GameObject m_cell;
    public Text title;

    /// <summary>
    /// One seed entry per id listed for the open slot, in list order; ShowIndex rebuilds it and
    /// uses entry 0 as the fallback pick.
    /// </summary>
    List<SD_Unit> Sd_UnitsList; //单位list

    /// <summary>
    /// Either the seed entry or, once owned, the player's own entry from ownUnitList, so star
    /// changes made here write into the player's data.
    /// </summary>
    SD_Unit currentSd_unit;
    static ArmsSelectUI _instance;
    /// <summary>
    /// Barracks slot being edited; it indexes both barracks and currBattaleUnit.
    /// </summary>
    public int GetIndex = 0;
    public int selectID = 0;

    /// <summary>
    /// Resources.FindObjectsOfTypeAll also returns inactive objects, so this finds the panel while
    /// it is hidden; the first match is cached.
    /// </summary>
    public static ArmsSelectUI Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = Resources.FindObjectsOfTypeAll(typeof(ArmsSelectUI))[0] as ArmsSelectUI;
            }

            return _instance;
        }
    }

    //打开ui
    public void ShowIndex(int index)
    {
        UIManager.instance.ShowNewUnit = false;
        gameObject.SetActive(true);
        GetIndex = index;
        // For example, "1,4" yields two cells, for units 1 and 4; any item that is not an integer
        // makes int.Parse throw.
        string value = MainData.allSeeds.barracks[index];
        Debug.Log(value);
        string[] values = Regex.Split(value, ",", RegexOptions.IgnoreCase);
        if (Sd_UnitsList != null)
        {
            Sd_UnitsList = null;
        }
        Sd_UnitsList = new List<SD_Unit>();
        bool selected = false;
        foreach (var item in values)
        {
            SD_Unit sd = MainData.allSeeds.units[int.Parse(item)];
            Sd_UnitsList.Add(sd);
            GameObject go = Instantiate(m_cell, m_root);
            go.GetComponent<UIArmIcon>().Set_I(sd.id);
            go.GetComponent<Toggle>().group = gameObject.GetComponent<ToggleGroup>();
            // When the slot's current unit is listed, it becomes selectID and the fallback below
            // is skipped.
            if (MainData.role.currBattaleUnit[GetIndex] == sd.id)
            {
                selectID = sd.id;
                selected = true;
            }
        }
        if (!selected)
        {
            Debug.Log(m_root.childCount);
            // Nothing matched, so the first cell is switched on and SelectItem makes the first
            // listed unit current.
            m_root.GetChild(0).GetComponent<Toggle>().isOn = true;
            SelectItem(Sd_UnitsList[0].id);
        }
        // Model prefabs are indexed from zero while slots are not, so slot 1 uses prefab 0; slot
        // 6's model is lowered by 80 units.
        GameObject unitModel = Instantiate(GSpritesData.instance.units[index - 1], model);
        if (index == 6)
        {
            unitModel.transform.localPosition = new Vector3(0, -80, 0);
        }
        else
        {
            unitModel.transform.localPosition = new Vector3(0, 0, 0);
        }
        Debug.Log(selectID);
        // UpdataView runs again 0.1 seconds later, after this frame's cell and toggle setup.
        this.Invoke("UpdataView", 0.1f);
    }
    //选择单位
    public void SelectItem(int getid)
    {
        selectID = getid;
        currentSd_unit = MainData.allSeeds.units[getid];
        // If the player owns this unit, its owned entry replaces the seed, so the stars shown are
        // the player's; a star of 0 is raised to 1.
        foreach (SD_Unit item in MainData.role.ownUnitList)
        {
            if (item.id == currentSd_unit.id)
            {
                currentSd_unit = item;
                if (currentSd_unit.star == 0)
                {
                    currentSd_unit.star = 1;
                }
            }
        }
        UpdataView();
    }

    //更新ui状态
    public void UpdataView()
    {

        if (currentSd_unit.star == 0)
        {
            currentSd_unit.star = 1;
        }

        // The star level selects the cost row: cost is the unit's base times the row's basecost
        // truncated to int, so baseCry 50 with basecost 2.7 gives 50 * 2 = 100.
        SD_BarrackLv sd = MainData.allSeeds.lvBarrack[currentSd_unit.star];

        crycost = MainData.allSeeds.units[currentSd_unit.id].baseCry * (int)sd.basecost;
        cryTx.text = "x" + crycost.ToString();
        // A cost shows red when the player holds less than it.
        if (MainData.role.crystals >= crycost)
        {
            cryTx.color = Color.white;
        }
        else
        {
            cryTx.color = Color.red;
        }

        fengyucost = MainData.allSeeds.units[currentSd_unit.id].baseRmb * (int)sd.basecost;
        FengyuTx.text = "x" + fengyucost.ToString();

        int havefengyu = 0;
        // A missing key leaves havefengyu at 0.
        MainData.role.items.TryGetValue(12, out havefengyu);
        Debug.Log("兵装碎片" + havefengyu);

        if (havefengyu >= fengyucost)
        {
            FengyuTx.color = Color.white;
        }
        else
        {
            FengyuTx.color = Color.red;
        }

        // A material whose cost is 0 has its icon hidden.
        cryGo.SetActive(crycost != 0);
        fengyuGo.SetActive(fengyucost != 0);

        Debug.Log("当前" + currentSd_unit.id);
        SD_Unit unitSd = MainData.allSeeds.units[currentSd_unit.id];
        Debug.Log("当前1" + unitSd.id);
        Debug.Log(unitSd.name);
        descTx.text = unitSd.des;
        title.text = unitSd.name;

        btMage.SetActive(false);
        btSwordman.SetActive(false);
        btSpada.SetActive(false);

        Debug.Log(MainData.role.unlockUnits);

        // Unlocked units offer star upgrades, plus a switch button unless the unit already fills
        // this slot; locked units show the unlock texts and hide both buttons.
        if (MainData.role.unlockUnits.Contains(currentSd_unit.id))
        {
            RTitleTx.text = Lng.GetText("晋升");
            rightTx.text = Lng.GetText("晋升可以提高单位的各项能力");
            if (MainData.role.currBattaleUnit[GetIndex] == currentSd_unit.id)
            {
                btchange.SetActive(false);
                bottomTx.text = Lng.GetText("使用中");
            }
            else
            {
                btchange.SetActive(true);
            }
            btuplevle.SetActive(true);

        }
        else
        {
            RTitleTx.text = Lng.GetText("解锁");
            rightTx.text = Lng.GetText("解锁兵装");
            bottomTx.text = Lng.GetText("未解锁");
            btchange.SetActive(false);
            btuplevle.SetActive(false);
        }
        switch ((单位)currentSd_unit.id)
        {
            case 单位.矿工:
                skillGo.SetActive(false);
                break;
            case 单位.剑士:
                skillGo.SetActive(false);
                btSwordman.SetActive(false);
                break;
            case 单位.射手:
                skillGo.SetActive(false);
                break;
            case 单位.斯巴达:
                skillGo.SetActive(false);
                btSpada.SetActive(false);
                break;
            case 单位.法师:
                skillGo.SetActive(false);
                btMage.SetActive(false);
                break;
            case 单位.巨人:
                skillGo.SetActive(false);
                break;
            default:
                break;
        }
        SetStars();
        // Each cell redraws itself so its state matches the new selection.
        for (int i = 0; i < m_root.childCount; i++)
        {
            m_root.GetChild(i).gameObject.GetComponent<UIArmIcon>().UpdateView();
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, which is why these loops can walk childCount
    /// while removing.
    /// </summary>
    public void CloseUI()
    {
        for (int i = 0; i < m_root.childCount; i++)
        {
            Destroy(m_root.GetChild(i).gameObject);
        }
        for (int i = 0; i < rootStars.childCount; i++)
        {
            Destroy(rootStars.GetChild(i).gameObject);
        }
        for (int i = 0; i < model.childCount; i++)
        {
            Destroy(model.GetChild(i).gameObject);
        }
        // ChangeUnit reads selectID, so it is cleared here.
        selectID = 0;
        gameObject.SetActive(false);
    }

    void SetStars()
    {
        for (int i = 0; i < rootStars.childCount; i++)
        {
            Destroy(rootStars.GetChild(i).gameObject);
        }
        int n = currentSd_unit.star;
        if (n == 0)
        {
            n = 1;
            currentSd_unit.star = 1;
        }
        // One star object per star level, after the old ones are destroyed.
        for (int i = 0; i < n; i++)
        {
            Instantiate(star, rootStars);
        }
        //检查解锁兵种
        MainData.SetUnlockBadges();
        // At 5 stars the upgrade side panel hides, matching the cap in StarLevelUp.
        rightUi.SetActive(currentSd_unit.star != 5);
    }

    /// <summary>
    /// Spends the costs cached by the last UpdataView, so that method must have run for the current
    /// unit. Crystals are taken first, then item 12, and only then does the star rise; the view
    /// refreshes and the game is saved.
    /// </summary>
    public void StarLevelUp()
    {
        if (currentSd_unit.star >= 5)
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("等级已满!"), null);
            return;
        }
        int havefengyu = 0;
        MainData.role.items.TryGetValue(12, out havefengyu);
        // Both materials are checked before either is taken.
        if (MainData.role.crystals >= crycost && havefengyu >= fengyucost)
        {
            MainData.role.crystals -= crycost;
        }
        else
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("材料不足，赶快进行游戏收集材料吧"), null);
            return;
        }

        if (havefengyu >= fengyucost)
        {
            MainData.role.items[12] = havefengyu - fengyucost;
        }
        else
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("材料不足，赶快进行游戏收集材料吧"), null);
            return;
        }
        currentSd_unit.star += 1;
        UpdataView();
        MainData.SaveGame();
    }

    /// <summary>
    /// Spends the same cached costs as StarLevelUp, then records the unit as unlocked and owned.
    /// UpdataView then takes its unlocked branch.
    /// </summary>
    public void Unlock()
    {
        int havefengyu = 0;
        MainData.role.items.TryGetValue(12, out havefengyu);
        // Both materials are checked before either is taken.
        if (MainData.role.crystals >= crycost && havefengyu >= fengyucost)
        {
            MainData.role.crystals -= crycost;
        }
        else
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("材料不足，赶快进行游戏收集材料吧"), null);
            return;
        }

        if (havefengyu >= fengyucost)
        {
            MainData.role.items[12] = havefengyu - fengyucost;
        }
        else
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("材料不足，赶快进行游戏收集材料吧"), null);
            return;
        }
        MainData.role.unlockUnits.Add(currentSd_unit.id);
        // The current entry itself goes into ownUnitList, so later SelectItem calls find this same
        // object.
        MainData.role.ownUnitList.Add(currentSd_unit);
        UpdataView();
        MainData.SaveGame();
    }

    /// <summary>
    /// The selection is saved into the slot before closing, because CloseUI clears selectID.
    /// </summary>
    public void ChangeUnit()
    {
        MainData.role.currBattaleUnit[GetIndex] = selectID;
        MainData.SaveGame();
        CloseUI();
    }
}
