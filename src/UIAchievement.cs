/*
 * On start, hides the template cell and clones one visible copy per GAchievement.成就 value, each
 * filled by SetData with that value. Back runs updateMainImg if set, then closes the view.
 */
using System;
using UnityEngine;
using WB01.SD;
using WB01.GD;

public class UIAchievement : UIBase
{
    public UIAchievement_Cell cellSeed;

    public Action updateMainImg;
    // Use this for initialization
    void Start()
    {
        cellSeed.gameObject.SetActive(false);
        var ids = Enum.GetValues(typeof(GAchievement.成就));
        for (int i = 0; i < ids.Length; i++)
        {
            var cell = GameObject.Instantiate(cellSeed, cellSeed.transform.parent);
            cell.gameObject.SetActive(true);
            cell.SetData((int)ids.GetValue(i));
        }
    }
    /// <summary>
    /// 返回
    /// </summary>
    public void Back()
    {
        if (updateMainImg != null)//更新界面
        {
            updateMainImg();
        }

        CloseUI();
    }

}
