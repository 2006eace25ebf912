/*
 * Speed-up popup for a running construction upgrade, with two choices. Show stores a gem callback
 * and an ad callback. Bt0action runs the gem callback only if rmb covers needRmb, which UITownCell
 * refreshes each tick; otherwise it offers the ad shop and leaves the popup open. Bt1action runs
 * the ad callback, and CloseUI clears both callbacks before hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class UIaddSpeedCns : MonoBehaviour
{
    Action ZuanshiAction;
    Action AdAction;
    public TextEx rmbTx;
    public int needRmb;
    static UIaddSpeedCns _instance = null;
    public static UIaddSpeedCns Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = (Resources.FindObjectsOfTypeAll(typeof(UIaddSpeedCns))[0]) as UIaddSpeedCns;
            }
            return _instance;
        }
    }
    public void Show(Action zuanshiAction, Action adAction)
    {
        ZuanshiAction = zuanshiAction;
        AdAction = adAction;
        gameObject.SetActive(true);
    }
    public void Bt0action()
    {
        if(MainData.role.rmb < needRmb)
        {
            UIPopDialog.PopOKCANCEL(Lng.GetText("提示"),Lng.GetText("钻石不足，是否免费获取钻石？"), () =>
            {
                UIManager.instance.GetViewTop<UIADShop>().gameObject.SetActive(true);
            }, null, Lng.GetText("获取钻石"), Lng.GetText("不用了"));
            return;
        }
        if(null!= ZuanshiAction)
            ZuanshiAction();
        CloseUI();
    }
    public void Bt1action()
    {
        if (null != AdAction)
            AdAction();
        CloseUI();
    }
    public void CloseUI()
    {
        AdAction = null;
        ZuanshiAction = null;
        gameObject.SetActive(false);
    }
}
