/*
 * Shows one inventory item. DaoJu_Item fills a list cell from an SD_Item row and the role's owned
 * count, and on click passes the cell's icon, count, name and description to the DaoJuDetail view.
 * DaoJuDetail can also be filled from a bare type id: three MainData.其它物品 values are currencies
 * with fixed icons and text, and any other value is looked up as an item id.
 */
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class DaoJu_Item : MonoBehaviour
{
    public TextEx numTx;
    public Image btnImg;
    private WB01.SD.SD_Item  sditem;
    private int num;
    public void SetData(WB01.SD.SD_Item sd)
    {
        sditem = sd;
        Debug.Log(sd.id);
        // Item ids are 1-based while itemIcons is 0-based, so id 3 uses itemIcons[2].
        btnImg.sprite = GSpritesData.instance.itemIcons[sd.id - 1];
        // TryGetValue leaves num at 0 when the role owns none of this item, so the cell shows 0.
        MainData.role.items.TryGetValue(sd.id, out num);
        numTx.text = num.ToString();
    }
    public void ShowDetail()
    {
        UIManager.instance.GetView<DaoJuDetail>().ShowDetail(btnImg.sprite, num,sditem.name, sditem.desc);
    }
}
public class DaoJuDetail : UIBase
{
    public TextEx desTx;
    public Image icon;
    public TextEx titleTx;
    public TextEx NumTx;
    public void ShowDetail(Sprite sp, int num, string title , string des)
    {
        this.gameObject.SetActive(true);
        icon.sprite = sp;
        titleTx.text = title;
        NumTx.text =Lng.GetText("已拥有：")  + num;
        desTx.text = des;
    }
    public void DetailWithType(int type)
    {
        // The count line is hidden only for 钻石, and that branch sets no count text.
        NumTx.gameObject.SetActive(type != (int)MainData.其它物品.钻石);
        if(type == (int)MainData.其它物品.钻石)
        {
            icon.sprite = Resources.Load<Sprite>("UI/icon_3");
            titleTx.text = Lng.GetText("钻石");
            desTx.text = Lng.GetText("贵重的钻石，可以在商店中购买道具或在国库中兑换物品。");
        }else if (type == (int)MainData.其它物品.水晶)
        {
            icon.sprite = Resources.Load<Sprite>("UI/icon_2");
            titleTx.text = Lng.GetText("水晶");
            desTx.text = Lng.GetText("蕴含魔力的结晶，可以在兵营中解锁和强化作战单位。");
            NumTx.text = Lng.GetText("已拥有：")+ MainData.role.crystals;
        }
        else if (type == (int)MainData.其它物品.石材)
        {
            icon.sprite = Resources.Load<Sprite>("UI/icon_1");
            titleTx.text = Lng.GetText("石材");
            desTx.text = Lng.GetText("结实的建筑材料，可以在主城中对城镇的建筑进行升级。");
            NumTx.text = Lng.GetText("已拥有：")+ MainData.role.StoneMaterials;
        }
        else
        {
            // Any other type must be a valid key of allSeeds.items, since the row is read without
            // a check.
            SD_Item sd = MainData.allSeeds.items[type];
            icon.sprite = GSpritesData.instance.itemIcons[type-1];
            titleTx.text = sd.name;
            desTx.text = sd.desc;
            int num = 0;
            MainData.role.items.TryGetValue(type, out num);
            NumTx.text =Lng.GetText("已拥有：")+ num;
        }
        this.gameObject.SetActive(true);
    }
}
