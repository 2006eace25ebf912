/*
 * Shows one shop slot with its item's price and owned count. SetData activates and binds the slot.
 * Buy takes the price from rmb and adds one of the item when rmb covers it, and otherwise does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class UIShop_Cell : MonoBehaviour
{
    public Text txtCost;
    public Text txtNum;
    public SD_Item sd;

    public void SetData(SD_Item sd)
    {
        this.gameObject.SetActive(true);
        this.sd = sd;
        UpdateView();
    }

    public void UpdateView()
    {
        int num = 0;
        MainData.role.items.TryGetValue(sd.id, out num);
        txtCost.text = sd.price.ToString();
        txtNum.text = num.ToString();
    }

    public void Buy()
    {
        if (MainData.role.rmb >= sd.price)
        {
            MainData.role.rmb -= sd.price;
            int num = 0;
            MainData.role.items.TryGetValue(sd.id, out num);
            num++;
            MainData.role.items[sd.id] = num;
            UpdateView();
        }
    }
}
