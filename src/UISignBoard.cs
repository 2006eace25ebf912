/*
 * Runs a 15-day sign-in board. itemIds and itemNums are parallel tables indexed by step: -1 pays
 * rmb, the stone and crystal enum values pay those stocks, and any other id is an item. The
 * current step is stored in SignBoard_Step and wraps after 15, and the day of the last sign-in is
 * stored in SignBoard, which CanSign compares with today. Sign opens table2, where SignFree pays
 * the day's amount and SignDouble pays twice that after an ad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISignBoard : UIBase
{
    /// <summary>
    /// The index in both tables is the day number minus one, and both hold 15 entries.
    /// </summary>
    int[] itemIds = new int[] { -1, 1, 4, -1, 10003, 12, 6, -1, 10002, 5, 7, -1, 8, 6, 9 };
    int[] itemNums = new int[] { 100, 2, 2, 200, 2000, 50, 2, 300, 3000, 3, 2, 400, 2, 3, 2 };
    public Transform cellRoot;
    public GameObject table2;

    private int currStep;

    public Action onSign;
    public Action onClose;

    private void Start()
    {
        currStep = GetCurrentStep();

        // This expects cellRoot to have at least 15 children in day order.
        for (int i = 0; i < 15; i++)
        {
            int iid = itemIds[i];
            GameObject cell = cellRoot.GetChild(i).gameObject;
            SetCell(cell, iid, i);
        }
    }

    private void SetCell(GameObject cell, int iid, int idx)
    {
        Text[] txts = cell.GetComponentsInChildren<Text>();
        txts[0].text = Lng.GetText("第{0}天").Replace("{0}", (idx + 1).ToString());
        Image img = cell.transform.GetChild(1).GetComponent<Image>();
        GameObject todayMark = cell.transform.GetChild(5).gameObject;
        GameObject takenMark = cell.transform.GetChild(6).gameObject;
        if (iid == -1)
        {
            txts[1].text = Lng.GetText("钻石") + "x" + itemNums[idx];
        }
        else if (iid == (int)MainData.其它物品.石材)
        {
            txts[1].text = Lng.GetText("石材") + "x" + itemNums[idx];
            img.sprite = Resources.Load<Sprite>("UI/icon_1");
        }
        else if (iid == (int)MainData.其它物品.水晶)
        {
            txts[1].text = Lng.GetText("水晶") + "x" + itemNums[idx];
            img.sprite = Resources.Load<Sprite>("UI/icon_2");
        }
        else
        {
            txts[1].text = MainData.allSeeds.items[iid].name + "x" + itemNums[idx];
            // The icon array is zero-based while item ids here start at 1, so id 1 uses index 0.
            img.sprite = GSpritesData.instance.itemIcons[iid - 1];
        }
        // todayMark flags today's reward and takenMark flags days already taken.
        todayMark.SetActive(idx == currStep);
        // A step equal to currStep marks today, and lower steps are already taken.
        takenMark.SetActive(idx < currStep);
    }

    public void Sign()
    {
        table2.SetActive(true);
    }

    public void HideTable2()
    {
        table2.SetActive(false);
    }

    public void SignFree()
    {
        GetReward(1);
    }

    public void SignDouble()
    {
        SDKInterface.ADSignBoard(
            () => { GetReward(2); }
        );
    }

    /// <summary>
    /// numRate is 1 for the free reward and 2 after the ad, so day 4 pays 200 or 400 rmb. The step
    /// is read again from saved data rather than taken from currStep.
    /// </summary>
    public void GetReward(int numRate)
    {
        int step = GetCurrentStep();
        int id = itemIds[step];
        int num = itemNums[step] * numRate;
        string name = null;
        if (itemIds[step] == -1)
        {
            MainData.role.rmb += num;
            name = Lng.GetText("钻石");
        }
        else if (itemIds[step] == (int)MainData.其它物品.石材)
        {
            MainData.role.StoneMaterials += num;
            name = Lng.GetText("石材");
        }
        else if (itemIds[step] == (int)MainData.其它物品.水晶)
        {
            MainData.role.crystals += num;
            name = Lng.GetText("水晶");
        }
        else
        {
            MainData.role.AddItemNum(id, num);
            name = MainData.allSeeds.items[id].name;
        }
        // After the last day (index 14) the step wraps to 0. Storing today is what makes CanSign
        // false until the system day changes.
        step = (step + 1) % 15;
        MainData.role.dataGather["SignBoard"] = GameUtil.SystemDay();
        MainData.role.dataGather["SignBoard_Step"] = step;
        MainData.SaveGame();
        // The board closes before the result dialog opens, and onSign runs after both.
        CloseUI();
        UIPopDialog.PopOKOnly(Lng.GetText("签到成功"), Lng.GetText("获得") + name + "x" + num, null);
        onSign?.Invoke();
    }

    public static bool CanSign()
    {
        int day = 0;
        MainData.role.dataGather.TryGetValue("SignBoard", out day);
        int today = GameUtil.SystemDay();
        return day != today;
    }

    public static int GetCurrentStep()
    {
        // During the guide the board always shows the first day, and saved data is not read.
        if (UILogin.IsNeedGuide())
        {
            return 0;
        }
        int step = 0;
        MainData.role.dataGather.TryGetValue("SignBoard_Step", out step);
        return step;
    }

    public override void CloseUI()
    {
        base.CloseUI();
        onClose?.Invoke();
    }
}
