using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings screen opened from the login screen: the music and sound switches, saved in the
/// profile as the battle pause menu saves them, and the language buttons, which close the screen
/// and hand the chosen language ("cn" or "en") to the callback given to Show.
/// </summary>
public class UIVoiceSetting : UIBase
{
    public Toggle togBGM;
    public Toggle togSOUND;
    public Button btnCn;
    public Button btnEn;
    public Button btnClose;

    Action<string> onSelectLng;

    public void Show(Action<string> onSelectLng)
    {
        this.onSelectLng = onSelectLng;
        // The switches show the saved state before their listeners are added, so showing saves nothing.
        togBGM.isOn = GAudio.BgmON;
        togSOUND.isOn = GAudio.SoundON;
        togBGM.onValueChanged.AddListener(OnChangeBGM);
        togSOUND.onValueChanged.AddListener(OnChangeSound);
        btnCn.onClick.AddListener(() => SelectLng("cn"));
        btnEn.onClick.AddListener(() => SelectLng("en"));
        btnClose.onClick.AddListener(CloseUI);
        Show();
    }

    void OnChangeBGM(bool on)
    {
        GAudio.BgmON = on;
        if (on)
        {
            GAudio.UnPauseBGM();
        }
        else
        {
            GAudio.PauseBGM();
        }
        MainData.SaveGame();
    }

    void OnChangeSound(bool on)
    {
        GAudio.SoundON = on;
        MainData.SaveGame();
    }

    public void SelectLng(string lng)
    {
        CloseUI();
        onSelectLng(lng);
    }
}
