/*
 * Toggle icon for one unit id. Set_I marks the icon as in use if the current battle units contain
 * the id, loads its sprite from "UI/RoleIcon/icon-<id>" and sets alpha to 1 if the unit is
 * unlocked and 0.5 if not. Switching the toggle on passes the id to
 * ArmsSelectUI.Instance.SelectItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WB01.GD;
using WB01.SD;
public class UIArmIcon : MonoBehaviour
{
    public Image icon;
    private int id;
    public TextEx usingtx;
    public void Set_I(int getid)
    {
        id = getid;
        var inUse =  MainData.role.currBattaleUnit.ContainsValue(id);
        usingtx.gameObject.SetActive(inUse);
        this.gameObject.GetComponent<Toggle>().isOn = inUse;
        icon.sprite = Resources.Load<Sprite>("UI/RoleIcon/icon-"+getid);
        UpdateView();
    }

    public void ChangeValue(bool check)
    {
        if (check)
        {
            ArmsSelectUI.Instance.SelectItem(id);
           
            
        }

    }

    public void UpdateView()
    {
        //解锁状态
        if (MainData.role.unlockUnits.Contains(id))
        {
            var c1 = GetComponent<Image>().color;
            c1.a = 1;
            GetComponent<Image>().color = c1;
        }
        else
        {
            var c1 = GetComponent<Image>().color;
            c1.a = 0.5f;
            GetComponent<Image>().color = c1;
        }
        

    }
}
