/*
 * One bracket slot that shows nobody, an opponent from the match role table, or the local player,
 * with a rank badge and a portrait. The static lastOur tracks the cell whose highlight effect was
 * last turned on. SetOur moves the highlight to this cell, while SetNull and SetEnemy turn off
 * only this cell's own effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatchMap_Cell : MonoBehaviour
{
    /// <summary>
    /// Shared by every cell, so each SetLastOur call first hides the effect on the previously
    /// highlighted cell.
    /// </summary>
    public static UIMatchMap_Cell lastOur = null;
    public Text nicname;
    public DuanWeiItem duanwei;
    public Image imgIcon;
    public GameObject eff;//特效框框
    public void SetNull()
    {
        this.nicname.text = string.Empty;
        this.imgIcon.gameObject.SetActive(false);
        HideLastOur();
    }

    public void SetEnemy(int uid)
    {
        this.gameObject.SetActive(true);
        // Every SetEnemy call overwrites enemyRoleIndex, so after a bracket refresh it holds the
        // id of the last opponent drawn.
        MainData.role.match.enemyRoleIndex = uid;
        var enemy = MainData.allSeeds.matchroles[uid];
        this.nicname.text = enemy.name;
        duanwei.SetData(MainData.GetDuanwei(enemy.winpoint));
        // skin is 1-based, so skin 3 uses sprite index 2. The sprite is replaced only when that
        // index fits the array; otherwise the previous sprite stays.
        if (GSpritesData.instance.matchRoles.Length - 1 >= enemy.skin - 1)
        {
            imgIcon.sprite = GSpritesData.instance.matchRoles[enemy.skin - 1];
        }
        this.imgIcon.gameObject.SetActive(true);
        HideLastOur();
    }

    public void SetOur()
    {
        var roleIndex = MainData.role.match.playerRole;
        var local = MainData.allSeeds.matchheads[roleIndex];
        if (string.IsNullOrEmpty(MainData.role.matchNicName))
        {
            this.nicname.text = "你";
        }
        else
        {
            this.nicname.text = MainData.role.matchNicName;
        }
        duanwei.SetData(MainData.GetDuanwei(MainData.role.match_winpoint));
        // Unlike SetEnemy, playerRole is used directly as a 0-based sprite index.
        imgIcon.sprite = GSpritesData.instance.matchRoles[roleIndex];
        this.imgIcon.gameObject.SetActive(true);
        SetLastOur();
    }
    //设置我为最高级
    public void SetLastOur()
    {
        if (lastOur != null) lastOur.HideLastOur();
        lastOur = this;
        eff.SetActive(true);
    }
    //隐藏特效
    public void HideLastOur()
    {
        eff.SetActive(false);
    }
}
