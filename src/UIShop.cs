/*
 * Runs the shop screen. It fills the cells from the item table, polls the role's rmb each frame to
 * update its label, and opens ProductBuyUI for the toggled cell. When that dialog is confirmed,
 * the purchase takes the price and adds one of the item, or opens the ad shop if rmb falls short.
 * Closing happens inside a fade out and fade in.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using WB01.SD;

public class UIShop : UIBase
{
    public Text lrmb;
    public Text txtItemDesc;
    public UIShop_Cell[] cells;

    public Action onCloseUI;
    public Action updateMainImg;

    private void Start()
    {
        UpdateItem();

    }

    /// <summary>
    /// Cells are filled in the item dictionary's enumeration order. The loop stops once the last
    /// cell is filled, and cells beyond the item count are left as they were.
    /// </summary>
    private void UpdateItem()
    {
        int i = 0;
        foreach (KeyValuePair<int, SD_Item> item in MainData.allSeeds.items)
        {
            SD_Item dataItem = item.Value;
            UIShop_Cell cell = cells[i++];
            cell.SetData(dataItem);
            if (i >= cells.Length)
            {
                break;
            }
        }
    }

    public override void Show()
    {
        base.Show();
        GAudio.PlayBGM(2);
    }

    /// <summary>
    /// Starting at -1 makes the first Update write the label unless rmb is itself -1.
    /// </summary>
    private int _rmb = -1;

    private void Update()
    {
        if (MainData.role.rmb != _rmb)
        {
            _rmb = MainData.role.rmb;
            lrmb.text = _rmb.ToString();
        }
    }

    /// <summary>
    /// The flag stops a second buy dialog from opening while one is up. Both dialog callbacks clear
    /// it.
    /// </summary>
    private bool isShowProductBuyUI=false;
    public void OnSelectItem()
    {
        if (isShowProductBuyUI == false)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i].GetComponent<Toggle>().isOn)
                {
                    isShowProductBuyUI = true;
                    ProductBuyUI.ShowBuyDecUI(cells[i].sd, cells[i].transform.Find("imgIcon").GetComponent<Image>().sprite, () => {
                        isShowProductBuyUI = false;
                        BuySelItem();
                    }, () => {
                        isShowProductBuyUI = false;
                    },false);
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Acts on toggled cells. With enough rmb it takes the price, adds one to the owned count (a
    /// missing key counts as 0), redraws the cell, saves, and stops; otherwise it opens the ad
    /// shop.
    /// </summary>
    public void BuySelItem()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i].GetComponent<Toggle>().isOn)
            {
                var sd = cells[i].sd;
                if (MainData.role.rmb >= sd.price)
                {
                    MainData.role.rmb -= sd.price;
                    int num = 0;
                    MainData.role.items.TryGetValue(sd.id, out num);
                    num++;
                    MainData.role.items[sd.id] = num;
                    cells[i].UpdateView();
                    MainData.SaveGame();
                    break;
                }
                else
                {
                    // 弹出广告
                    ShowADShop();
                }
            }
        }
    }

    public void ShowADShop()
    {
        UIManager.instance.GetView<UIADShop>().gameObject.SetActive(true);
    }

    public override void CloseUI()
    {
        // The screen fades out over 0.2 s, closes, runs both callbacks, then fades back in over
        // 0.2 s.
        UIManager.instance.FadeOut(
            () => {
                base.CloseUI();
                this.onCloseUI?.Invoke();
                this.updateMainImg?.Invoke();
                UIManager.instance.FadeIn(null, 0.2f);
            }
            , 0.2f);
    }

}
