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
        var a = MainData.allSeeds.achievements[aid];
        title.text = a.name ;
        int t;
        MainData.role.achievements.TryGetValue(aid, out t);
        info.text = a.desc;
        succMark.gameObject.SetActive(t == 1);
        cjIcon.sprite =  GSpritesData.instance.cjIcons[aid];
    }
}
