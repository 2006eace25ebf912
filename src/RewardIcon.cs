/*
 * Fills one reward cell from an "id,count" string. The count goes to the text and the id picks the
 * sprite. The id is also kept in getId, so a later tap can open the detail view for that item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardIcon : MonoBehaviour
{
    public Image Icon;
    public Text numTx;
    public int getId;
    /// <summary>
    /// 支持"A,B"这种方式
    /// </summary>
    /// <param name="awardstr"></param>
    public virtual void SetData(string awardstr)
    {
        //先拆分
        string[] strs = System.Text.RegularExpressions.Regex.Split(awardstr, ",", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        // strs[1] is shown exactly as written. A string with no comma throws here, before any
        // sprite is set.
        numTx.text = strs[1];
        //赋值图片
        if (int.Parse(strs[0]) == (int)MainData.其它物品.钻石)
        {
            Icon.sprite = Resources.Load<Sprite>("UI/icon_3");
        }
        else if (int.Parse(strs[0]) == (int)MainData.其它物品.水晶)
        {
            Icon.sprite = Resources.Load<Sprite>("UI/icon_2");
        }
        else if (int.Parse(strs[0]) == (int)MainData.其它物品.石材)
        {
            Icon.sprite = Resources.Load<Sprite>("UI/icon_1");
        }
        else
        {
            // Any other id indexes the shared icon list from one, so id 7 uses itemIcons[6].
            Icon.sprite = GSpritesData.instance.itemIcons[int.Parse(strs[0]) - 1];
        }
        //获得到订单里id
        getId = int.Parse(strs[0]);
    }

    public void SetRateNum(string awardstr, int rateNum)
    {
        string[] strs = System.Text.RegularExpressions.Regex.Split(awardstr, ",", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        // Only the text changes, and it shows the count times the rate: "5,3" with rateNum 2 shows
        // 6.
        numTx.text = (int.Parse(strs[1]) * rateNum).ToString();
    }

    public virtual void ShowView()
    {
        UIManager.instance.GetViewTop<RightDaoJuView>().ShowDetailWithType(getId);
    }
}
