/*
 * Fills three rows of texts from the first three story save slots. A filled slot shows its level
 * and difficulty, or the 通关 text once curSceneId is above 20, plus its play time; an empty slot
 * blanks both texts. titles and times need at least three entries each.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStory_LoadView : MonoBehaviour
{
    public Text[] titles;
    public Text[] times;

    public void UpdateView()
    {
        for (int i = 0; i < 3; i++)
        {
            if (MainData.role.storySaves[i] != null)
            {
                var save = MainData.role.storySaves[i];
                string diff = string.Empty;
                // A difficulty outside 1 to 3 leaves the label empty, so only the parentheses
                // show.
                switch (save.diff)
                {
                    case 1: diff = Lng.GetText("简单");break;
                    case 2: diff = Lng.GetText("困难"); break;
                    case 3: diff = Lng.GetText("疯狂"); break;
            }
                  if (save.curSceneId <= 20)
                {
                    titles[i].text = Lng.GetText("关卡") + save.curSceneId+"("+diff+")";
                }
                else
                {
                    titles[i].text=Lng.GetText("通关")+"("+diff+")";
                }
                times[i].text = "(" + GameUtil.FormatTimeHHMMSS(save.useSeconds) + ")";
            }
            else
            {
                titles[i].text = string.Empty;
                times[i].text = string.Empty;
            }
        }
    }
}
