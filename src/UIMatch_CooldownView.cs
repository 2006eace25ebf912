/*
 * Counts down the match cooldown each frame as text and on a slider capped at 86400 seconds. At
 * zero it clears the match, saves the game and reopens the owner, which then starts a new match.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch_CooldownView : MonoBehaviour
{
    private UIMatch owner;
    public Text txtCD;
    public Slider slider;

    public void UpdateView(UIMatch owner)
    {
        this.owner = owner;
        slider.maxValue = 86400;
    }

    public void Update()
    {
        double cd = MainData.role.match.cd - GameUtil.SystemTime();
        string s = GameUtil.FormatTime时分秒((int)cd);
        if (txtCD.text != s) txtCD.text = s;
        if (cd <= 0)
        {
            gameObject.SetActive(false);
            MainData.role.match = null;
            MainData.SaveGame();
            owner.Show();
        }
        slider.value = (int)cd;
    }

    public void PassTime()
    {
        if (MainData.role.rmb >= 150)
        {
            MainData.role.rmb -= 150;
            // The next Update then sees a negative remainder and closes the view.
            MainData.role.match.cd = 0;
        }
    }
}
