/*
 * Runs a treasury screen with a materials tab and an items tab. Show spawns one DaoJu_Item cell
 * for each item id the role holds, then opens on the materials tab. Update rewrites the rmb,
 * crystal and stone totals every frame, so they follow spending while the screen is open. Back
 * runs the optional updateMainImg callback before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class UIGuoKu : UIBase
{
    public Button cailiaoBt;
    public Button daojuBt;
    public Transform mroot_Daoju;
    public GameObject cell_Daoju;

    public GameObject scroll_Cailiao;
    public GameObject scroll_Daoju;
    public TextEx zuanshiTx;
    public TextEx cryTx;
    public TextEx stoneTx;
    public Action updateMainImg;
    public void Back()
    {
        if (null != updateMainImg)
            updateMainImg();
        CloseUI();

    }

    public override void Show()
    {
        base.Show();
        foreach ( int itemid in MainData.role.items.Keys)
        {
            // Every owned id must exist in allSeeds.items, since the row is read without a check.
            WB01.SD.SD_Item sd = MainData.allSeeds.items[itemid];
            GameObject viewObj = GameObject.Instantiate(cell_Daoju, mroot_Daoju);
            viewObj.GetComponent<DaoJu_Item>().SetData(sd);

        }
        Cailiao();
    }

    public void Update()
    {
        zuanshiTx.text =string.Format(Lng.GetText("拥有钻石：{0}"),MainData.role.rmb.ToString() );
        cryTx.text =string.Format(Lng.GetText("拥有水晶：{0}"),MainData.role.crystals.ToString() );
        stoneTx.text =string.Format(Lng.GetText("拥有石材：{0}"),MainData.role.StoneMaterials.ToString() );

    }

    public void Cailiao()
    {
        // Button colors is a struct, so it is copied, edited and assigned back. The active tab
        // turns white at scale 1.05 and the other turns gray at 1.
        var colors = cailiaoBt.colors;
        colors.normalColor = Color.white;
        cailiaoBt.colors = colors;
        cailiaoBt.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        var colors2 = daojuBt.colors;
        colors2.normalColor = Color.gray;
        daojuBt.colors = colors2;
        daojuBt.transform.localScale = new Vector3(1f, 1f, 1f);
        scroll_Daoju.SetActive(false);
        scroll_Cailiao.SetActive(true);
    }

    public void Daoju()
    {
        var colors = daojuBt.colors;
        colors.normalColor = Color.white;
        daojuBt.colors = colors;
        daojuBt.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        var colors2 = cailiaoBt.colors;
        colors2.normalColor = Color.gray;
        cailiaoBt.colors = colors2;
        cailiaoBt.transform.localScale = new Vector3(1f, 1f, 1f);
        scroll_Daoju.SetActive(true);
        scroll_Cailiao.SetActive(false);
    }

}
