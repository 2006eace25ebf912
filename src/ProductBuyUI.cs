/*
 * Opens a purchase dialog for one SD_Item. ShowBuyDecUI fills the shared view, and for ids 10, 11
 * and 12 it shows a per-day purchase count from MainData.SurplusCount under a key built from the
 * item id. buy checks the role's rmb against the price, records one more purchase for those
 * limited ids and then calls BuyAction. close runs CloseAction and destroys the view. The banner
 * shown when the dialog opens is closed in close.
 */
using System;
using WB01.SD;
using UnityEngine;
using UnityEngine.UI;
public class ProductBuyUI : UIBase
{
    public Image icon;
    public Action BuyAction;
    public Action CloseAction;
    public Text nameTx;
    public Text decTx;
    public Text PriceTx;
    public Text limitTx;
    public GameObject buyBt;

    public SD_Item sditem;
    /// <summary>
    /// When true, a successful buy also destroys the view; it is set from the isBuyClose argument.
    /// </summary>
    public bool buyclose = false;

    public static void ShowBuyDecUI(SD_Item sd, Sprite sp, Action BuyAction, Action CloseAction, bool isBuyClose = false)
    {
        SDKInterface.ShowBanner();
        ProductBuyUI syui = UIManager.instance.GetView<ProductBuyUI>();
        syui.buyclose = isBuyClose;
        syui.sditem = sd;
        syui.icon.sprite = sp;
        syui.nameTx.text = sd.name;
        syui.decTx.text = sd.desc;
        syui.PriceTx.text = sd.price.ToString();
        syui.BuyAction = BuyAction;
        syui.CloseAction = CloseAction;
        // For id 10 the key is "limitMatch10" and the day key is "limitMatchDay". The remaining
        // count is displayed, and the buy button is hidden when it is 0. Ids 11 and 12 follow the
        // same pattern with their own prefixes.
        if (sd.id ==10)
        {
            string getdataString = "limitMatch" + sd.id.ToString();
            var lastcount =  MainData.SurplusCount(sd.limit,getdataString,"limitMatchDay");
            syui.limitTx.text =string.Format(Lng.GetText("今日可购买{0}次"),lastcount.ToString());
            syui.buyBt.SetActive(lastcount > 0);
        }
        else if (sd.id == 11)
        {
            string getdataString = "limitEndless" + sd.id.ToString();
            var lastcount = MainData.SurplusCount(sd.limit,getdataString, "limitEndlessDay");
            syui.limitTx.text = Lng.GetText(string.Format(Lng.GetText("今日可购买{0}次"), lastcount.ToString()));
            syui.buyBt.SetActive(lastcount > 0);
        }
        else if (sd.id == 12)
        {
            string getdataString = "limitFengyu" + sd.id.ToString();
            var lastcount = MainData.SurplusCount(sd.limit, getdataString, "limitFengyuDay");
            syui.limitTx.text = Lng.GetText(string.Format(Lng.GetText("今日可购买{0}次"), lastcount.ToString()));
            syui.buyBt.SetActive(lastcount > 0);
        }
        else
        {
            // Items other than 10, 11 and 12 have no daily counter, so the label is hidden.
            syui.limitTx.gameObject.SetActive(false);
        }
        syui.Show();
    }
    public void close()
    {
        SDKInterface.CloseBanner();
        if (CloseAction != null)
        {
            CloseAction();
        }
        Destroy(this.gameObject);
    }
    public void buy()
    {
        if (BuyAction != null)
        {
            // The purchase path runs only when the role's rmb covers the price. Otherwise a dialog
            // is shown instead.
            if (MainData.role.rmb >= sditem.price)
            {
                if (sditem.id == 10)
                {
                    string getdataString = "limitMatch" + sditem.id.ToString();
                    var lastcount = MainData.SurplusCount(sditem.limit, getdataString, "limitMatchDay");
                    // The stored value is the number used today, limit minus remaining after this
                    // purchase. For example, with limit 3 and 2 remaining: remaining becomes 1 and
                    // 2 is stored.
                    lastcount -= 1;
                    limitTx.text = Lng.GetText(string.Format(Lng.GetText("今日可购买{0}次"), lastcount.ToString()));
                    MainData.role.dataGather[getdataString] = sditem.limit-lastcount ;
                    buyBt.SetActive(lastcount > 0);
                }
                else if (sditem.id == 11)
                {
                    string getdataString = "limitEndless" + sditem.id.ToString();
                    var lastcount = MainData.SurplusCount(sditem.limit, getdataString, "limitEndlessDay");
                    lastcount -= 1;
                    limitTx.text = Lng.GetText(string.Format(Lng.GetText("今日可购买{0}次"), lastcount.ToString()));
                    MainData.role.dataGather[getdataString] = sditem.limit - lastcount;
                    buyBt.SetActive(lastcount > 0);
                }
                else if (sditem.id == 12)
                {
                    string getdataString = "limitFengyu" + sditem.id.ToString();
                    var lastcount = MainData.SurplusCount(sditem.limit, getdataString, "limitFengyuDay");
                    lastcount -= 1;
                    limitTx.text = Lng.GetText(string.Format(Lng.GetText("今日可购买{0}次"), lastcount.ToString()));
                    MainData.role.dataGather[getdataString] = sditem.limit - lastcount;
                    buyBt.SetActive(lastcount > 0);
                }
                // This runs after any counter update, so limited and unlimited items both reach
                // it.
                BuyAction();
                if (buyclose)
                {
                    Destroy(this.gameObject);
                }
            }
            else
            {
                UIPopDialog.PopOKCANCEL(Lng.GetText("提示"),Lng.GetText("钻石不足，是否免费获取钻石？"),BuyAction,null,Lng.GetText("获取钻石"),Lng.GetText("不用了"));
            }
        }
    }
}
