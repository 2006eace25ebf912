/*
 * Shop for diamonds: paid packs through SDKInterface.BuyRMB, rewarded videos and static ads, each
 * capped at 10 per day. UpdateTick refreshes the remaining counts after MainData.UpdateADTick and
 * picks the video reward from a table indexed by videos left. A banner is shown while the shop is
 * enabled and closed when it is disabled.
 */
using System;
using WB01.GD;
using WB01.SD;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UIADShop : UIBase
{
    public Action backAction;
    public GameObject btnEndlessRMBBuy;
    public GameObject labelEndlessSlotout;
    public Text nowsup;
    public Text nextsup;
    public Text vCount;
    public Text sCount;
    private int _hasV;
    private int _hasS;

    /// <summary>
    /// Holds -1 until BtnBuy runs. BuySucc reads it to pick the amount, so it must be set before
    /// the SDK calls back.
    /// </summary>
    private int buyNum=-1;
    private void Start()
    {
        UpdateTick();
    }
    private void OnEnable()
    {
        SDKInterface.ShowBanner();
    }
    /// <summary>
    /// backAction runs before the base close.
    /// </summary>
    public override void CloseUI()
    {
        if(backAction!=null)
            backAction();
        base.CloseUI();
    }
    private void OnDisable()
    {
        SDKInterface.CloseBanner();
    }

    private void UpdateTick()
    {
        MainData.UpdateADTick();
        // The remaining count indexes the 11-entry table below, so ADVideoCount must stay within
        // 0..10.
        _hasV = 10 - MainData.role.ADVideoCount;
        _hasS = 10 - MainData.role.ADStaticCount;
        vCount.text = Lng.GetText("今日剩余次数") + "：" + _hasV;
        sCount.text = Lng.GetText("今日剩余次数") + "：" + _hasS;
        // The index is videos left: 10 gives 100, 9 gives 150, 8 or fewer give 200. The next tier
        // adds 50, capped at 200, so 100 becomes 150 and 150 becomes 200.
        int[] rates = new int[11] { 200,200,200,200,200,200,200,200,200,150,100 };
        int ts = rates[_hasV];
        int tsAfter = ts + 50;
        if (tsAfter > 200)
            tsAfter = 200;

        nowsup.text = Lng.GetText("当前可获得{0}%的钻石").Replace("{0}",ts.ToString());
        nextsup.text = Lng.GetText("观看广告可将加成提升至{0}%").Replace("{0}", tsAfter.ToString());
        // The next-tier line is hidden at 1 or fewer left; the current line is hidden at 0.
        nextsup.gameObject.SetActive(_hasV > 1);
        nowsup.gameObject.SetActive(_hasV > 0);


    }

    public void BtnBuy(int num)
    {
        buyNum = num;
        SDKInterface.BuyRMB(num, BuySucc, BuyFail);

    }

    public void BuySucc(string res)
    {
        // Pack sizes are 6 for 700, 30 for 4000, 68 for 10000, 128 for 20000 and 198 for 35000.
        // Any other value adds nothing but still saves and shows the success dialog.
        switch (buyNum)
        {
            case 6:
                MainData.role.rmb += 700;
                break;
            case 30:
                MainData.role.rmb += 4000;
                break;
            case 68:
                MainData.role.rmb += 10000;
                break;
            case 128:
                MainData.role.rmb += 20000;
                break;
            case 198:
                MainData.role.rmb += 35000;
                break;
            default:
                break;
        }

        MainData.SaveGame();
        UIPopDialog.PopOKOnly(Lng.GetText("购买成功"), res);

    }
    public void BuyFail(string res)
    {
        UIPopDialog.PopOKOnly(Lng.GetText("购买失败"), res);
    }

    public void ADVideo()
    {
        if (_hasV > 0)
        {
            int[] rates = new int[11] { 200, 200, 200, 200, 200, 200, 200, 200, 200, 150, 100 };
            // The reward is fixed from the table before the ad plays. With 10 left it is 100.
            int reward = rates[_hasV];
            // With GAdShopState 0 every reward waits for the video callback. Otherwise only 5 or
            // fewer left requires the video. Above that, the reward is granted directly and the
            // dialog's OK opens ADShop_ADPage.
            if (MainData.GAdShopState == 0)
            {
                SDKInterface.ADShop_ADVideo(()=>
                {
                    MainData.role.ADVideoCount ++;
                    MainData.role.rmb += reward;
                    MainData.SaveGame();
                    UpdateTick();
                    UIPopDialog.PopOKOnly(Lng.GetText("提示"),Lng.GetText("获得{0}钻石").Replace("{0}",reward.ToString()));
                });
            }
            else if (_hasV <=5)
            {
                SDKInterface.ADShop_ADVideo(() =>
                {
                    MainData.role.ADVideoCount++;
                    MainData.role.rmb += reward;
                    MainData.SaveGame();
                    UpdateTick();
                    UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("获得{0}钻石").Replace("{0}", reward.ToString()));
                });
            }
            else
            {
                MainData.role.ADVideoCount++;
                MainData.role.rmb += reward;
                MainData.SaveGame();
                UpdateTick();
                UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("获得{0}钻石").Replace("{0}", reward.ToString()),()=>
                {
                    SDKInterface.ADShop_ADPage();
                });
            }
        }
        
    }
    public void ADStatic()
    {

        // Each static-ad use grants a flat 50 diamonds, then opens the ad page from the dialog's
        // OK.
        if (_hasS > 0)
        {
            MainData.role.ADStaticCount ++;
            MainData.role.rmb += 50;
            MainData.SaveGame();
            UpdateTick();
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("获得50钻石"),()=>
            {
                SDKInterface.ADShop_ADPage();
            });
        }
        
    }
    
}
