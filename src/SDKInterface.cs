// 项目名称：原石秘境
// 文件名：SDKInterface.cs
// 所属模块: SDK
// 创建时间：2020.07.01
// 功能说明：本文件封装与Android和IOS通信接口，便于调用游戏化广告sdk
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Static bridge to the native ad and payment SDK. Ad requests go through SendAD or SendAD2, which
/// allow only one request at a time: isLocked stays true until OnSucc or OnFail, both handed over
/// inside sdkCB, clears it along with the stored callbacks.
/// </summary>
public class SDKInterface
{
    //与安卓通信
    [DllImport("__Internal")]
    static extern void SdkYmGatherData(string id, int val, int addVal, int type);

    //调用参数 需要跟安卓对接  
    //1001:进入游戏界面  若游戏界面上只显示一个广告，不需要处理，若有指定出现顺序的广告，调用该函数显示广告
    //1002:开关场景加载loading，显示插屏广告
    //1003:战役胜利(打开一个界面或者显示提示) 广告场景：战役  激励视频    云控：战役胜利弹出广告机制控制
    //1004:广告商店点击自动补兵(打开一个界面或者显示提示) 广告场景：战役   激励视频    云控：战役胜利弹出广告机制控制
    //1005:广告商店点击自动研究（打开一个界面或者显示提示）   广告场景：战役  插屏广告
    //1006:金币1.5倍 广告场景：战役  激励视频    云控：战役胜利弹出广告机制控制
    //1007:宝箱大奖50% 广告场景：战役  激励视频  云控：战役胜利弹出广告机制控制
    //1008:离线奖励X2（打开一个界面或者显示提示）  广告场景：游戏界面  激励视频
    //1009:充值功能 跟运营相关
    //1010:充值功能 跟运营相关
    //1011:充值功能 跟运营相关
    //1012:充值功能 跟运营相关
    //1013:充值功能 跟运营相关
    //1014:充值功能 跟运营相关
    //1020:游戏战役暂停时显示插屏广告
    //1021:战役指引关显示插屏广告
    //1022:战役每隔一段时间显示插屏广告
    //1024:战役飞行宝箱（触发得奖励） 广告场景：战役  激励视频 云控：战役胜利弹出广告机制控制
    //1025:幸运转盘（抽奖多1次） 广告场景：战役教学指引  云控：战役胜利弹出广告机制控制
    //1026:签到面板（签到额外奖励）   广告场景：战役不暂停（箱子宝箱每30分钟可看广告领取） 云控：战役胜利弹出广告机制控制
    //1027:故事模式（战役失败弹出对应弹窗（原石武器、战场治疗包）） 广告场景：战役  激励视频 云控：战役失败弹出广告机制控制
    //1028:过关模式
    //1029:无尽模式
    //1030:科技升级弹窗（玩法重置技能）
    //1031:科技升级弹窗（玩法提升技能）
    //1032:游戏主界面相关函数
    //1033:游戏主界面相关函数
    //1034:游戏主界面相关函数
    //1035:游戏主界面相关函数
    //1036:游戏主界面相关函数
    //1037:游戏主界面相关函数
    //1038:增加时中剑
    //1040:购买商品
    //1041:进入对局
    //1042:退出对局
    //1045:幸运转盘界面显示Banner广告
    //1046:战役开始
    //1047:广告商店状态查询


    public static bool isLocked = false;

    /// <summary>
    /// Created once by SDKInit and shared by every ad request; payments build their own callback
    /// object.
    /// </summary>
    public static SdkCallBack sdkCB;

    /// <summary>
    /// Runs only once; later calls do nothing because sdkCB already exists.
    /// </summary>
    public static void SDKInit()
    {
        if (sdkCB == null)
        {
            sdkCB = new SdkCallBack(OnSucc, OnFail);
            SDK.Instance.Init(sdkCB);
        }
    }

    // 发送广告请求
    private static void SendAD(int cmd, Action onSucc, Action onFail = null)
    {
        SDKInit(); // 万一外部直接调用了这个函数，此时还没初始化

        // While a request is pending, any new request is dropped without running either of its
        // callbacks.
        if (!isLocked)
        {
            isLocked = true;
            _onSucc = onSucc;
            _onFail = onFail;
            SDK.Instance.U3dToSdk(cmd, null, sdkCB);
        }
    }

    private static Action<string> AddseedCs;
    /// <summary>
    /// Works like SendAD, but stores a string callback that OnSucc passes the SDK's reply to.
    /// </summary>
    private static void SendAD2(int cmd, Action<string> onSucc, Action onFail = null)
    {
        SDKInit(); // 万一外部直接调用了这个函数，此时还没初始化

        if (!isLocked)
        {
            isLocked = true;
            AddseedCs = onSucc;
            _onFail = onFail;
            SDK.Instance.U3dToSdk(cmd, null, sdkCB);
        }
    }

    public static void ShowBanner()
    {
        Debug.Log("1032");
        SendAD(1032, null, null);
    }

    public static void LuckBanner()
    {
        Debug.Log("1045");
        SendAD(1045, null, null);
    }

    public static void BattleStart()
    {
        Debug.Log("1046");
        SendAD(1046, null, null);
    }

    public static void GetAdShopState(Action<string> onSucc)
    {
        Debug.Log("1047");
        SendAD2(1047, onSucc, null);
    }

    public static void CloseBanner()
    {
        Debug.Log("1033");
        SendAD(1033, null, null);
    }

    public static void EnterBattleToSdk()
    {
        Debug.Log("1041");
        SendAD(1041, null, null);
    }

    public static void ExitBatteToSdk()
    {
        Debug.Log("1042");
        SendAD(1042, null, null);
    }

    public static void ShowADPage()
    {
        SendAD(1001, null);
    }

    public static bool showErrMsg = true;

    //检测是否有宝箱广告
    public static void CheckFBox(MainData.GMode mode,Action onSucc)
    {
        // Story maps to 1027, tournament to 1028 and endless to 1029; any other mode keeps the
        // default 1027.
        int cmd = 1027;
        switch (mode)
        {
            case MainData.GMode.故事:
                cmd = 1027;
                break;
            case MainData.GMode.锦标赛:
                cmd = 1028;
                break;
            case MainData.GMode.无尽:
                cmd = 1029;
                break;
        }

        // Turns off the error popup until the next answer; OnSucc and OnFail turn it back on.
        showErrMsg = false;
        SDKInterface.SendAD(cmd, onSucc, null);
    }

    public static void GetBuyProductId(Action<string> onSucc)
    {
        SDKInterface.SendAD2(1040, onSucc, null);      
    }

    public static void AddSZJCount(Action onSucc)
    {
        SDKInterface.SendAD(1038, onSucc, null);
    }

    public static void CloseWinViewLeftVideo(Action onSucc)
    {
        Debug.Log("1037");
        SDKInterface.SendAD(1037, onSucc, null);
    }

    public static void OpenWinViewLeftADVideo(Action onSucc)
    {
        Debug.Log("1036");
        SDKInterface.SendAD(1036, onSucc, null);
    }

    public static void AddSpeedConstrction(Action onSucc)
    {
        SDKInterface.SendAD(1035, onSucc, null);
    }

    public static void GetWinViewState(Action<string> onSucc)
    {
        SDKInterface.SendAD2(1034, onSucc, null);
    }

    //科技升级弹窗（玩法重置技能）
    public static void UpgradeResetskl_ADVideo(Action onSucc)
    {
        SDKInterface.SendAD(1030, onSucc, null);
    }

    //科技升级弹窗（玩法提升技能）
    public static void UpgradeGetskl_ADVideo(Action onSucc)
    {
        SDKInterface.SendAD(1031, onSucc, null);
    }

    //离线奖励X2（打开一个界面或者显示提示）  广告场景：游戏界面  激励视频
    public static void OfflineView_Double(Action onSucc)
    {
        SDKInterface.SendAD(1008, onSucc, null);
    }

    //广告商店点击自动补兵(打开一个界面或者显示提示) 广告场景：战役   激励视频 云控：战役胜利弹出广告机制控制
    public static void ADShop_ADVideo(Action onSucc)
    {
        SDKInterface.SendAD(1004, onSucc, null);
    }

    //广告商店点击自动研究（打开一个界面或者显示提示）   广告场景：战役  插屏广告
    public static void ADShop_ADPage(Action onSucc = null)
    {
        SDKInterface.SendAD(1005, onSucc, null);
    }

    
    //游戏战役暂停
    public static void BattlePause_ADPage()
    {
        SendAD(1020, null, null);
    }

    //战役指引插屏广告
    public static void BattleGuide_ADPage()
    {
        SendAD(1021, null, null);
    }

    //战役每隔一段时间显示插屏广告
    public static void Battle_ADPage()
    {
        SendAD(1022, null, null);
    }

    //宝箱大奖50%广告
    public static void ADBigReward_ADVideo(Action onSucc)
    {
        SDKInterface.SendAD(1007, onSucc, null);
    }

    //战役飞行宝箱（触发得奖励） 广告场景：战役  激励视频 云控：战役胜利弹出广告机制控制
    public static void ADBattleFlyBox(Action onSucc)
    {
        SendAD(1024, onSucc, null);
    }

    //幸运转盘（抽奖多1次） 广告场景：战役教学指引  云控：战役胜利弹出广告机制控制
    public static void ADLuckyWheel(Action onSucc)
    {
        SendAD(1025, onSucc, null);
    }

    //签到面板（签到额外奖励）   广告场景：战役不暂停（箱子宝箱每30分钟可看广告领取） 云控：战役胜利弹出广告机制控制
    public static void ADSignBoard(Action onSucc)
    {
        SendAD(1026, onSucc, null);
    }

    //战役胜利(打开一个界面或者显示提示) 广告场景：战役  激励视频    云控：战役胜利弹出广告机制控制
    public static void BattleWin_ADVideo(Action onSucc)
    {
        SendAD(1003, onSucc, null);
    }

    

    #region 购买RMB

    //直接购买 指定的RMB
    public static void BuyRMB(int num, Action<string> onSucc, Action<string> onFail)
    {
        int payid = 0;
        switch (num)
        {
            case 6:
                payid = 1009;
                break;
            case 30:
                payid = 1010;
                break;
            case 68:
                payid = 1011;
                break;
            case 128:
                payid = 1012;
                break;
            case 198:
                payid = 1014;
                break;
        }
        SDKInit(); // 万一外部直接调用了这个函数，此时还没初始化
        SdkCallBack cb = new SdkCallBack(onSucc, onFail);
        SDK.Instance.CallPay("goodsid=" + payid + "", cb);
    }

#endregion

    #region 回调函数

    // 事实上，对外只需要一个广告回调接口 OnSucc
    public static void OnSucc(string val)
    {
        isLocked = false;
        Action temp = _onSucc;
        Action<string> temp2 = AddseedCs;
        AddseedCs = null;
        _onSucc = null;
        showErrMsg = true;
        if (temp2 != null)
        {
            temp2(val);
        }
        //如果定义了这个接口，则调用之
        if (temp != null)
        {
            temp();
        }
    }

    private static Action _onSucc;

    /// <summary>
    /// When showErrMsg is true, the SDK's message appears in a popup and the fail callback runs
    /// only after OK is pressed. Otherwise the callback runs at once and the flag is switched back
    /// on.
    /// </summary>
    public static void OnFail(string val)
    {
        isLocked = false;
        Action func = _onFail;
        _onFail = null;
        _onSucc = null;
        AddseedCs = null;
        if (showErrMsg)
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), val, () =>
            {
                if (func != null)
                {
                    func();
                }
            });
        }
        else
        {
            if (func != null)
            {
                func();
            }
            showErrMsg = true;
        }

    }

    private static Action _onFail;

    #endregion

    #region 埋点接口

    /// <summary>
    /// Types 0, 1 and 2 map to start, complete and fail labels used only in the log. The native
    /// call receives the raw type and is made only on iPhone, so other platforms just log.
    /// </summary>
    public static void GatherData(string id, int val, int addVal,int type)
    {
        string typeStr = string.Empty;
        switch (type)
        {
            case 0:
                typeStr = "开始";
                break;
            case 1:
                typeStr = "完成";
                break;
            case 2:
                typeStr = "失败";
                break;
        }
        Debug.Log("[Gahter]" + id + " " + val + " type:"+ typeStr);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SdkYmGatherData(id, val, addVal,type);
        }
    }

    #endregion

}

/// <summary>
/// Initialises the SDK in Start and exposes itself through instance.
/// </summary>
public class SDKReciver : MonoBehaviour
{
    public static SDKReciver instance;
    /// <summary>
    /// Result calls this when the reply contains "2", so it needs to be set before such a reply
    /// arrives.
    /// </summary>
    public Action onSucc;
    void Start()
    {
        SDKInterface.SDKInit();
        instance = this;
    }

    /// <summary>
    /// unity回调unity广告
    /// </summary>
    public void Result(string json)
    {
        // Checks the reply for "-1", "0", "1" and "2" in that order and acts on the first one
        // found, so "-1" wins over the "1" it contains. Only "2" runs onSucc; the others show a
        // message. The lock is released in every case.
        if (json.IndexOf("-1") > 0)
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("网络不稳定"), null);
        }
        else if (json.IndexOf("0") > 0)
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("没有广告"), null);
        }
        else if (json.IndexOf("1") > 0)
        {
            UIPopDialog.PopOKOnly(Lng.GetText("提示"), Lng.GetText("必须看完广告才能得到奖励"), null);
        }
        else if (json.IndexOf("2") > 0)
        {
            onSucc();
        }
        SDKInterface.isLocked = false;
    }
}
