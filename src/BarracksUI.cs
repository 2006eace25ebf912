/*
 * Shows a lock text or a button for each unit slot, depending on whether the role has unlocked
 * that unit. Closing runs behind a fade: the base close and the updateMainImg callback run once
 * the fade-out ends, and then the fade-in starts.
 */
using System;
using DragonBones;
using UnityEngine;

public class BarracksUI : UIBase
{
    public TextEx[] unlockTxs;
    public GameObject[] buttons;
    public GameObject arms_selectUI;
    public Action updateMainImg;

    void Start()
    {
    }

    public override void Show()
    {
        base.Show();
        // Slot i stands for unit id i + 1, so index 0 is unit 1. buttons must hold at least as
        // many entries as unlockTxs.
        for (int i = 0; i < unlockTxs.Length; i++)
        {
            unlockTxs[i].gameObject.SetActive(!MainData.role.unlockUnits.Contains(i + 1));
            buttons[i].gameObject.SetActive(MainData.role.unlockUnits.Contains(i + 1));
        }
    }

    public override void CloseUI()
    {
        UIManager.instance.FadeOut(() =>
        {
            base.CloseUI();
            if (updateMainImg != null)
            {
                updateMainImg();
            }
            UIManager.instance.FadeIn(null, 0.2f);
        }, 0.2f);
    }

    public void ShowArmsSelectUI(int tag)
    {
        ArmsSelectUI.Instance.ShowIndex(tag);
    }
}
