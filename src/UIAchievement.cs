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
        var ias = Enum.GetValues(typeof(GAchievement.成就));
        for (int i = 0; i < ias.Length; i++)
        {
            var e = GameObject.Instantiate(cellSeed, cellSeed.transform.parent);
            e.gameObject.SetActive(true);
            e.SetData((int)ias.GetValue(i));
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
