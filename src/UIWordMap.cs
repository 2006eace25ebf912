/*
 * Drives the world map. Show unlocks the chapter buttons from the story's current scene, starts
 * the endless-mode countdown and refreshes the sign-in and wheel buttons. The endless entry uses
 * MainData.role.cd_EnterEndless as a start time: entering stores the current time, and the
 * coroutine counts 30 minutes from it and writes 0 once they pass. ToEndless lets a free daily use
 * or item 11 clear that time early. Scene changes run inside UIManager fade-out and fade-in
 * callbacks.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WB01;

public class UIWordMap : UIBase
{
    //开始to日常
    public GameObject btnDay;
    //开始to幸运转盘
    public GameObject btnLucky;
    public GameObject shalouImg;
    public TextEx cd_enterEndlessTx;
    public Button bt0;
    public Button bt1;
    public Button bt2;

    public TextEx SecondNum;
    public TextEx endlessNum;
    public TextEx ThirdNum;
    public TextEx FirstNum;
    private void ShowShop()
    {
        UIManager.instance.FadeOut(delegate
        {
            UIManager.instance.GetView<UIShop>().Show();

            UIManager.instance.FadeIn(null, 0.2f);
        }, 0.2f);
    }

    public override void Show()
    {
        //剧情模式
        if (MainData.role.story != null)
        {
            // curSceneId 1 to 20 means chapter one is in progress and 21 to 40 means chapter two.
            // For example, 25 shows chapter one as cleared and "25/40".
            if (MainData.role.story.curSceneId < 20 + 1)
            {
                bt1.enabled = false;
                bt2.enabled = false;
                FirstNum.text = MainData.role.story.curSceneId + "/20";
                FirstNum.color = Color.white;

                SecondNum.text = "未解锁";
                SecondNum.color = Color.red;
            }
            else if (MainData.role.story.curSceneId < 40 + 1)
            {
                bt1.enabled = true;
                bt2.enabled = false;

                FirstNum.text = Lng.GetText("已通关");
                FirstNum.color = Color.green;
                SecondNum.text = MainData.role.story.curSceneId + "/40";
                SecondNum.color = Color.white;
            }
            else
            {
                bt1.enabled = true;
                FirstNum.text = Lng.GetText("已通关");
                FirstNum.color = Color.green;
                SecondNum.text = Lng.GetText("已通关");
                SecondNum.color = Color.green;
            }
        }
        else
        {
            bt1.enabled = false;
            bt2.enabled = false;
            FirstNum.text = "1/20";
            FirstNum.color = Color.white;
            SecondNum.text = "未解锁";
            SecondNum.color = Color.red;
        }
        ThirdNum.text = "敬请期待";
        ThirdNum.color = Color.red;

        base.Show();
        // Each call to Show starts another countdown coroutine.
        StartCoroutine(Update_EnterEndless());
        UpdateView();
    }

    public void ShowUISignBoard()
    {
        UISignBoard sb = UIManager.instance.GetView<UISignBoard>();
        //执行签到后，刷新主页
        sb.onSign = delegate ()
        {
            // Both signing in and closing the board refresh the sign-in and wheel buttons.
            UpdateView();
        };
        sb.onClose = UpdateView;
        sb.Show();
    }
    public void ShowUILuckyWheel()
    {
        UILuckyWheel wheel = UIManager.instance.GetView<UILuckyWheel>();
        wheel.onWheel = UpdateView;
        wheel.Show();
    }
    private void UpdateView()
    {
        MainData.UpdateADTick();
        // The daily button shows only while a sign-in is available, and the wheel button only
        // while spins remain.
        btnDay.SetActive(UISignBoard.CanSign());
        btnLucky.SetActive(UILuckyWheel.WheelCount() > 0);
    }

    public override void CloseUI()
    {
        UIManager.instance.FadeOut(delegate
        {
            base.CloseUI();
            UIManager.instance.GetView<UILogin>().Show();

            UIManager.instance.FadeIn(null, 0.2f);
        }, 0.2f);
    }

    public void Chapter(int tag)
    {
        // Tag 1 is refused until curSceneId passes 20, which matches bt1 unlocking in Show; other
        // tags are not blocked here.
        if (tag == 1 && MainData.role.story.curSceneId <= 20)
        {
            return;
        }
        UIManager.instance.FadeOut(delegate
        {
            // base.CloseUI skips this class's override, so opening a chapter does not bring up the
            // login view.
            base.CloseUI();
            UIManager.instance.uIStory = UIManager.instance.GetView<UIStory>();
            UIManager.instance.uIStory.Show_Chapter(tag);
        }, 0.2f);
    }

    IEnumerator Update_EnterEndless()
    {
        while (MainData.role.cd_EnterEndless > 0)
        {
            shalouImg.SetActive(true);
            double curTime = GameUtil.SystemTime();
            float passTime = (float)(curTime - MainData.role.cd_EnterEndless);
            // Gives the seconds left of the 30-minute wait: a start 100 s ago leaves 1700, shown
            // as "28:20".
            int durTime = 30 * 60 - (int)passTime;
            if (durTime > 0)
            {
                var min = durTime / 60;
                if (min >= 1)
                {
                    cd_enterEndlessTx.text = min.ToString().PadLeft(2, '0') + ":" + (durTime % 60).ToString().PadLeft(2, '0');
                }
                else
                {
                    // Under a minute, only seconds are shown, so 45 appears as "00:45".
                    cd_enterEndlessTx.text = "00:" + durTime.ToString().PadLeft(2, '0');
                }
            }
            else
            {
                // Clearing the start time ends the loop at its next check, one second later.
                MainData.role.cd_EnterEndless = 0;
                cd_enterEndlessTx.text = string.Empty;
            }
            yield return new WaitForSeconds(1.0f);
        }
        // Once the wait is over, the label shows the endless mode's current floor, or nothing if
        // there is no endless data.
        if (MainData.role.endless != null)
        {
            cd_enterEndlessTx.text = Lng.GetText("第") + MainData.role.endless.curSceneId + Lng.GetText("层");
        }
        else
        {
            cd_enterEndlessTx.text = string.Empty;
        }

        shalouImg.SetActive(false);
    }
    /// <summary>
    /// button监听前往副本
    /// </summary>
    public void ToEndless()
    {
        if (MainData.role.cd_EnterEndless > 0)
        {
            var countkey = "FreeEndless";
            int surpluscount = MainData.SurplusCount(1, countkey, "FreeEndlessDay");
            SDKInterface.ShowBanner();
            if (surpluscount > 0)
            {
                // The OK handler stores 1 minus the remaining count under the key: with 1 free use
                // left, the count drops to 0 and 1 is written.
                UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("深渊正在准备中，是否要消耗一张深渊号令立即重置冷却时间？(当前可免消耗 {0} 次)").Replace("{0}", surpluscount.ToString()), delegate ()
                {
                    SDKInterface.CloseBanner();
                    surpluscount--;
                    MainData.role.dataGather[countkey] = 1 - surpluscount;
                    MainData.role.cd_EnterEndless = 0;
                    MainData.SaveGame();
                    cd_enterEndlessTx.text = string.Empty;
                }, SDKInterface.CloseBanner, Lng.GetText("确定"), Lng.GetText("取消"));

            }
            else
            {
                int num = 0;
                //没有则根据道具栏获取0
                MainData.role.items.TryGetValue(11, out num);
                UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("深渊正在准备中，是否要消耗一张深渊号令立即重置冷却时间？(当前拥有深渊号令:{0})").Replace("{0}", num.ToString()), delegate ()
                {
                    SDKInterface.CloseBanner();
                    if (num > 0)
                    {
                        // num is the count read when the dialog opened, and its lowered value is
                        // written back to the item table.
                        num--;
                        MainData.role.items[11] = num;
                        MainData.role.cd_EnterEndless = 0;
                        MainData.SaveGame();
                        cd_enterEndlessTx.text = string.Empty;
                    }
                    else
                    {
                        UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("是否去商店购买深渊号令？"), delegate ()
                        {
                            ShowShop();
                        }, null, Lng.GetText("确定"), Lng.GetText("取消"));
                    }
                }, SDKInterface.CloseBanner, Lng.GetText("确定"), Lng.GetText("取消"));

            }
        }
        else
        {
            // Entering stores the start time, which begins the wait before the next entry.
            MainData.role.cd_EnterEndless = GameUtil.SystemTime();
            MainData.SaveGame();
            UIManager.instance.FadeOut(delegate
            {
                base.CloseUI();
                UIManager.instance.FadeIn(null, 0.15f);
                UIManager.instance.GetView<UIEndless>().Show();
            }, 0.2f);
        }
    }
}
