/*
 * Queues achievement popups. AddShow finds the top view once into the static instance, adds the id
 * if it is not already queued and starts PopView when the view is inactive. PopView takes the head
 * of showList, fades in while rising from -500 to 0, then fades out and, after a 3 s delay, moves
 * up to 1000. After that it shows the next queued id or deactivates.
 */
using DG.Tweening;
using System.Collections.Generic;
using WB01.GD;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementFire : UIBase
{
    public Text txtTitle;
    public Image imgIcon;
    public CanvasGroup cg;
    public List<GAchievement.成就> showList = new List<GAchievement.成就>();
    public static UIAchievementFire instance;

    public static void AddShow(GAchievement.成就 id)
    {
        if (instance == null)
        {
            instance = UIManager.instance.GetViewTop<UIAchievementFire>();

        }
        if (!instance.showList.Contains(id))
        {
            instance.showList.Add(id);
        }
        // While a popup runs the new one waits in showList; the running popup shows it next.
        if (!instance.gameObject.activeSelf)
        {
            instance.PopView();
        }
    }

    public void PopView()
    {
        // showList must be non-empty here; both callers check for that or have just added to it.
        var id = showList[0];
        showList.RemoveAt(0);
        txtTitle.text = MainData.allSeeds.achievements[(int)id].name;
        imgIcon.sprite = GSpritesData.instance.cjIcons[(int)id];

        gameObject.SetActive(true);
        cg.alpha = 0;
        transform.localPosition = Vector3.up * -500;
        cg.DOFade(1, 0.5f);
        transform.DOLocalMoveY(0, 1f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            cg.alpha = 1;
            cg.DOFade(0, 0.3f);
            transform.DOLocalMoveY(1000, 1f).SetDelay(3f).SetEase(Ease.InExpo).OnComplete(() =>
            {
                if (showList.Count > 0)
                {
                    PopView();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            });
        });
    }
}
