/*
 * Runs the pause menu. UpdateView stores the mode and the owning UIBattle, shows only that mode's
 * button group, and sets both toggles from the saved values; the toggle handlers write those
 * values back and save at once. Exit differs by mode. Story and 石中剑 leave directly. The other
 * modes ask first, and tournament and endless stamp an entry cooldown on confirm. FailGame swaps
 * this view for the owner's alert before giving up the battle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UIBattle_ViewPause : MonoBehaviour
{
    public Text title;
    public Toggle togBGM;
    public Toggle togSOUND;

    public GameObject btnsShizhongJian;
    public GameObject btnsStory;
    public GameObject btnsMatch;
    public GameObject btnsEndless;
    public GameObject btnsGuide;

    MainData.GMode gameMode;

    UIBattle owner;

    public void OnChangeToggle()
    {
        if (togBGM.isOn)
        {
            // Settings are stored as 5 for on and 0 for off, and UpdateView reads any value above
            // 0 as on.
            MainData.role.bgmuscOn = 5;
            GAudio.UnPauseBGM();
        }
        else
        {
            MainData.role.bgmuscOn = 0;
            GAudio.PauseBGM();
        }

        GAudio.BgmON = togBGM.isOn;

        MainData.SaveGame();
    }

    public void OnChangeEffectVoice()
    {
        GAudio.SoundON = togSOUND.isOn;
        if (togSOUND.isOn)
        {
            MainData.role.effectVoice = 5;
        }
        else
        {
            MainData.role.effectVoice = 0;
        }

        MainData.SaveGame();
    }

    /// <summary>
    /// Must run before any button is used, because owner is only set here.
    /// </summary>
    public void UpdateView(MainData.GMode mode, UIBattle owner)
    {
        gameMode = mode;
        if (mode == MainData.GMode.锦标赛)
        {
            // Only tournament mode changes the title; other modes keep whatever text the title
            // already has.
            title.text = "菜单";
        }

        btnsGuide.SetActive(mode == MainData.GMode.引导);
        btnsStory.SetActive(mode == MainData.GMode.故事);
        btnsMatch.SetActive(mode == MainData.GMode.锦标赛);
        btnsEndless.SetActive(mode == MainData.GMode.无尽);
        btnsShizhongJian.SetActive(mode == MainData.GMode.石中剑);

        this.owner = owner;

        togBGM.isOn = (MainData.role.bgmuscOn > 0);
        togSOUND.isOn = (MainData.role.effectVoice > 0);
    }

    public void BackGame()
    {
        owner.HideStartDesc();
    }

    public void RestartGame()
    {
        owner.HideStartDesc();
        GBattle.instance.ResetGame();
    }

    public void ExitSaveGame()
    {
        var msg = string.Empty;
        if (gameMode == MainData.GMode.故事)
        {
            SDKInterface.ExitBatteToSdk();
            owner.HideStartDesc();
            GBattle.instance.ExitGame();

        }
        else if (gameMode == MainData.GMode.石中剑)
        {
            SDKInterface.ExitBatteToSdk();
            owner.HideStartDesc();
            GBattle.instance.BattleEnd(0);

        }
        else
        {
            if (gameMode == MainData.GMode.锦标赛)
            {
                msg = "离开竞技场会放弃当前比赛进度，并且需要等待冷却时间结束才能再次进入，确定要退出吗？";
            }
            else if (gameMode == MainData.GMode.无尽)
            {
                msg = "离开深渊需要等待冷却时间结束才能再次进入，确定要退出吗？";
            }

            // For modes other than tournament and endless, msg stays empty. The cooldown is
            // stamped only on confirm, so a player who cancels keeps playing without it.
            UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText(msg), () =>
            {
                if (gameMode == MainData.GMode.锦标赛)
                {
                    MainData.role.cd_Entermatch = GameUtil.SystemTime();
                }
                else if (gameMode == MainData.GMode.无尽)
                {
                    MainData.role.cd_EnterEndless = GameUtil.SystemTime();
                }
                SDKInterface.ExitBatteToSdk();
                owner.HideStartDesc();
                GBattle.instance.ExitGame();

            }, null, Lng.GetText("确定"), Lng.GetText("取消"));
        }
    }

    public void PassGuide()
    {
        // The cancel callback is empty, so cancelling does nothing more here.
        UIPopDialog.PopOKCANCEL(Lng.GetText("提示"), Lng.GetText("跳过引导将失去海量钻石。"), () =>
        {
            owner.HideStartDesc();
            GBattle.instance.ExitGame();

        }, () =>
        {
        }, Lng.GetText("确定"), Lng.GetText("取消"));

    }

    public void FailGame()
    {
        // The pause view hides while the alert shows, and cancel reverses both. Confirm stamps the
        // mode's cooldown the same way ExitSaveGame does, then calls Die on GBattle's TowerL
        // instead of exiting.
        gameObject.SetActive(false);
        owner.viewAlert.gameObject.SetActive(true);
        owner.viewAlert.UpdateView(Lng.GetText("你确定要退出吗？所有进度都将丢失。"), () =>
        {
            if (gameMode == MainData.GMode.锦标赛)
            {
                MainData.role.cd_Entermatch = GameUtil.SystemTime();
            }
            else if (gameMode == MainData.GMode.无尽)
            {
                MainData.role.cd_EnterEndless = GameUtil.SystemTime();
            }
            SDKInterface.ExitBatteToSdk();
            owner.HideStartDesc();
            GBattle.instance.TowerL.Die();
        }, () =>
        {
            gameObject.SetActive(true);
            owner.viewAlert.gameObject.SetActive(false);
        });
    }

    void OnEnable()
    {
        SDKInterface.ShowBanner();
    }
    private void OnDisable()
    {
        SDKInterface.CloseBanner();
    }
}
