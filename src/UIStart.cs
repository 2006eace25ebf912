/*
 * Shows the title screen, whose label, logo and start button sprite follow the current language:
 * English or the default. StartGame fades out, shows the login view, fades back in and then
 * destroys the title object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStart : UIBase
{
    public Button BtnStart;
    public Image logoImg;
    public Text startlabel;
    private void Start()
    {
        if (UIManager.GetLng() == "en")
        {
            startlabel.text = "START";
            logoImg.sprite = Resources.Load<Sprite>("LangImage/LOGO_en");
            BtnStart.image.sprite = Resources.Load<Sprite>("LangImage/startbtn_en");
        }
        else
        {
            startlabel.text = "开始游戏";
            logoImg.sprite = Resources.Load<Sprite>("LangImage/LOGO");
            BtnStart.image.sprite = Resources.Load<Sprite>("LangImage/startbtn");
        }
    }

    public void StartGame()
    {
        UIManager.instance.FadeOut(
            () => {
                UIManager.instance.GetView<UILogin>().Show();
                UIManager.instance.FadeIn(
                () => {
                    // The title object is destroyed only after the fade-in finishes, so it is
                    // removed after the login view is already visible.
                    Destroy(gameObject);
                }
                , 0.2f);
            }
            , 0.2f);
    }
}
