/*
 * Lists the units saved in the endless run as icon cells with counts. UpdateView counts
 * MainData.role.endless.units by type, fills the template cellSeed with the first type and a new
 * clone with each further type, and SetCell picks a sprite or hides the cell. Clones are kept in a
 * list so the next call can remove them. CloseUI hides the view and sets the time scale back to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// 无尽模式胜利界面
/// </summary>
public class UIBattle_ViewEndless : MonoBehaviour
{
    public GameObject cellSeed;

    /// <summary>
    /// Maps each unit type to how many saved units have that type; it is rebuilt on each
    /// UpdateView.
    /// </summary>
    Dictionary<单位, int> jobDict;
    List<GameObject> clones = new List<GameObject>();

    public void UpdateView()
    {
        // Cells cloned by an earlier call are removed first, so calling this again adds no more.
        foreach (var old in clones) Destroy(old);
        clones.Clear();
        jobDict = new Dictionary<单位, int>();
        for (int i = 0; i < MainData.role.endless.units.Count; i++)
        {
            var unit = MainData.role.endless.units[i];

            // sdId is cast straight to the enum, so an id with no matching case gets the default
            // icon in SetCell.
            var type = (单位)unit.sdId;
            var count = 0;
            // TryGetValue leaves count at 0 for a type not yet seen, so the first unit of a type
            // gives a count of 1.
            jobDict.TryGetValue(type, out count);
            count++;
            jobDict[type] = count;
        }

        int index = 0;
        foreach (var kv in jobDict)
        {
            // The template serves as the first cell, so three types give the template plus two
            // clones. With no saved units the loop never runs and cellSeed keeps its earlier
            // state.
            if (index == 0)
            {
                SetCell(cellSeed, (kv.Key), kv.Value);
            }
            else
            {
                var cell = Instantiate(cellSeed, cellSeed.transform.parent);
                clones.Add(cell);
                SetCell(cell, (kv.Key), kv.Value);
            }
            index++;
        }
    }

    void SetCell(GameObject cell, 单位 uid, int num)
    {
        cell.SetActive(true);

        var img = cell.GetComponent<Image>();
        var txt = cell.GetComponentInChildren<Text>();
        txt.text = "X" + num;

        GSpritesData sprites = GSpritesData.instance;

        switch(uid)
        {
            case global::单位.但丁:
                img.sprite = sprites.matchRoles[8];
                break;
            case global::单位.矿工:
                img.sprite = sprites.matchOurHeads[0];
                break;
            case global::单位.剑士:
                img.sprite = sprites.matchOurHeads[1];
                break;
            case global::单位.射手:
                img.sprite = sprites.matchOurHeads[2];
                break;
            case global::单位.斯巴达:
                img.sprite = sprites.matchOurHeads[3];
                break;
            case global::单位.法师:
                img.sprite = sprites.matchOurHeads[4];
                break;
            case global::单位.巨人:
                img.sprite = sprites.matchOurHeads[5];
                break;
            case global::单位.医生:
                // These types get no visible cell: the template or clone stays in place but
                // inactive, and it still advanced the index in UpdateView.
                cell.SetActive(false);
                break;
            case global::单位.精英斯巴达:
                cell.SetActive(false);
                break;
            case global::单位.精英矛兵:
                cell.SetActive(false);
                break;
            case global::单位.精英射手:
                cell.SetActive(false);
                break;
            case global::单位.精英巨人:
                cell.SetActive(false);
                break;
            case global::单位.玩家基地:
                cell.SetActive(false);
                break;
            case global::单位.法师召唤物:
                cell.SetActive(false);
                break;
            default:
                img.sprite = sprites.itemIcons[8];
                break;
        }
    }

    public void CloseUI()
    {
        this.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    void OnEnable()
    {
        SDKInterface.ShowBanner();
    }
    private void OnDisable()
    {
        SDKInterface.CloseBanner();
    }
}
