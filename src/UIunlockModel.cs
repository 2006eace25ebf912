/*
 * Shows a newly unlocked unit. ShowModel opens the view, spawns the unit prefab for the index
 * under model, and fills its name and description. CloseUI runs the stored callback and then
 * closes the view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIunlockModel : UIBase
{
    public GameObject archerTips;
    public GameObject matchConstruct;
    public GameObject human;
    public Action closeAction;
    public Transform model;
    public TextEx des;
    public Text nameTx;
    public void ShowModel(int index, Action getaction)
    {
        Show();
        closeAction = getaction;
        var skinGo = Instantiate(GSpritesData.instance.units[index], model);
        // Index 5 is placed 80 units lower, and every other prefab sits at the local origin.
        if (index == 5)
        {
            skinGo.transform.localPosition = new Vector3(0, -80, 0);
        }
        else
        {
            skinGo.transform.localPosition = new Vector3(0, 0, 0);
        }

        // Indexes 2 and 5 also turn on an extra tip object. Any index outside 2 to 5 leaves the
        // texts as they were.
        switch (index)
        {
            case 2:
                des.text = Lng.GetText("基础的远程单位，能在远距离重创没有防御能力的敌人。");
                nameTx.text = Lng.GetText("弓手");
                archerTips.SetActive(true);
                break;
            case 3:
                des.text = Lng.GetText("来自战勇部落的重步兵，他们的盾能抵御敌人的箭矢。");
                nameTx.text = Lng.GetText("矛兵");
                break;
            case 4:
                des.text = Lng.GetText("掌握了法术奥秘的魔法单位，能召唤侍从并施展雷电法阵。");
                nameTx.text = Lng.GetText("法师");
                break;
            case 5:
                des.text = Lng.GetText("身形巨大的重型作战单位，能轻易摧毁战场上的建筑。");
                nameTx.text = Lng.GetText("巨人");
                matchConstruct.SetActive(true);
                break;
            default:
                break;
        }
    }
    public override void CloseUI()
    {
        // The callback runs before base.CloseUI, so it runs while the view is still open; a null
        // callback is skipped.
        closeAction?.Invoke();
        base.CloseUI();
    }

}
