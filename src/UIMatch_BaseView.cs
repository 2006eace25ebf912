/*
 * Fills the match summary panel from MainData.role.match: a round label from currentStep, a
 * difficulty label from diff, and the head icon from playerRole.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch_BaseView : MonoBehaviour
{
    private UIMatch owner;
    public Text txtDiff;
    public Text txtTurn;
    public Image headIcon;

    public void UpdateView(UIMatch owner)
    {
        this.owner = owner;
        string s = string.Empty;
        switch (MainData.role.match.currentStep)
        {
            // currentStep 0 to 3 name the four rounds, from the first round to the final.
            case 0:s = Lng.GetText("首轮比赛");break;
            case 1:s = Lng.GetText("八强赛");break;
            case 2:s = Lng.GetText("四强赛");break;
            case 3:s = Lng.GetText("决赛");break;
        }
        txtTurn.text = Lng.GetText("赛局") + ":" + s;
        switch (MainData.role.match.diff)
        {
            case 1:s = Lng.GetText("普通");break;
            case 2:s = Lng.GetText("困难");break;
            case 3:s = Lng.GetText("疯狂");break;
        }
        txtDiff.text = Lng.GetText("难度") + ":" + s;
        headIcon.sprite = GSpritesData.instance.matchRoles[MainData.role.match.playerRole];
    }
}
