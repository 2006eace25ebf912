/*
 * Fills one achievement row for an id; TryGetValue leaves state 0 for ids the role lacks, so the
 * done mark shows only at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievement_Cell : MonoBehaviour
{
    public Text title;
    public Text info;
    public Image succMark;
    public Image cjIcon;

    public void SetData(int aid)
    {
        var sd = MainData.allSeeds.achievements[aid];
        title.text = sd.name ;
        int state;
        MainData.role.achievements.TryGetValue(aid, out state);
        info.text = sd.desc;
        succMark.gameObject.SetActive(state == 1);
        cjIcon.sprite =  GSpritesData.instance.cjIcons[aid];
    }
}
