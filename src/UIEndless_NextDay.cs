/*
 * Fills the endless-mode next-day panel. showLoad picks the loading view over the win view, and
 * the kill count, reached depth and next scene id come from MainData.role.endless; the scene label
 * is copied into both next-day texts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WB01.SD;

public class UIEndless_NextDay : MonoBehaviour
{
    public GameObject viewLoad;
    public GameObject viewWin;
    public Text txtKill;
    public Text txtPassDay;
    public Text txtNextDay;
    public Text txtNextDay2;

    private UIEndless owner;

    public void UpdateView(UIEndless owner, bool showLoad)
    {
        this.owner = owner;

        viewWin.SetActive(!showLoad);
        viewLoad.SetActive(showLoad);

        txtKill.text = Lng.GetText("消灭丧尸")   + ":" + MainData.role.endless.killCount;
        txtPassDay.text = Lng.GetText("抵达层数")   + ":" + MainData.role.endless.passDay;
        txtNextDay.text = "(" + Lng.GetText("第") + MainData.role.endless.curSceneId + Lng.GetText("层") + ")";
        txtNextDay2.text = txtNextDay.text;
    }
}
