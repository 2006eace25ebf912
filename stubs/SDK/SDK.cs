// Stand-in for the phone's ad, analytics and payment SDK (SDK, SdkCallBack): each request is answered at once; no ad is shown, nothing is paid.
using System;
using UnityEngine;

public class SdkCallBack
{
    readonly Action<string> onSucc, onFail;

    public SdkCallBack(Action<string> onSucc, Action<string> onFail)
    {
        this.onSucc = onSucc;
        this.onFail = onFail;
    }

    internal void Succ(string val) => onSucc?.Invoke(val);
    internal void Fail(string val) => onFail?.Invoke(val);
}

public class SDK
{
    public static readonly SDK Instance = new SDK();
    // Only a test sets this: the next payments answer paid.
    public static bool payTestAnswerPaid;

    public void Init(SdkCallBack cb) => Debug.Log("[SDK] init");

    // Ads, banners and pings succeed. The remote settings 1034 (win view) and 1047 (ad shop) answer "0", the game's
    // ordinary path; 1040 (paid but undelivered purchase) answers none.
    public void U3dToSdk(int cmd, string param, SdkCallBack cb)
    {
        string answer = cmd == 1034 || cmd == 1047 ? "0" : "";
        Debug.Log("[SDK] " + cmd + " -> ok" + (answer == "" ? "" : ", answers " + answer));
        cb.Succ(answer);
    }

    public void CallPay(string goods, SdkCallBack cb)
    {
        Debug.Log("[SDK] pay " + goods + " -> " + (payTestAnswerPaid ? "paid" : "unpaid"));
        if (payTestAnswerPaid) cb.Succ(goods);
        else cb.Fail("未支付");
    }
}
