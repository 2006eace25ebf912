/*
 * Opens the weekly reward view and adds one MatchLvReward icon for each ';'-separated entry in the
 * productIds of the player's current match level. It then clears MatchWeekStart, which ChooseRole
 * in the role picker sets to true.
 */
using Assets.Self;
using System.Text.RegularExpressions;
using UnityEngine;
using WB01.GD;
using WB01.SD;

public class UIWeekReward : UIBase
{
    public Transform viewParent;
    public Transform root;
    public GameObject item;

    public static void ShowUI()
    {
        var view = UIManager.instance.GetView<UIWeekReward>();
        view.Show();
        var duanwei = MainData.allSeeds.mactchLevel[MainData.role.match_LevelId];
        var ids = Regex.Split(duanwei.productIds, ";", RegexOptions.None);
        for (int i = 0; i < ids.Length; i++)
        {
            GameObject g = Instantiate(view.item, view.root);
            g.GetComponent<MatchLvReward>().SetData(ids[i]);
        }
        //状态复位
        MainData.role.MatchWeekStart = false;
    }

}
