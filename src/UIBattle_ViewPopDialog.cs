/*
 * Shows a speech popup with a portrait and a text for the owning UIBattle. BtnOK closes the
 * owner's start description and then runs the stored close callback, if any.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
public class UIBattle_ViewPopDialog : MonoBehaviour
{
    public Text popText;
    public Image imgIcon;

    UIBattle owner;
    System.Action onClose;

    public void UpdateView(UIBattle owner, string popText, int headId , Action onClose)
    {
        this.owner = owner;

        Debug.Log(headId);
        // An id past the end of paopaoHead keeps the previous sprite.
        if (headId <= GSpritesData.instance.paopaoHead.Length - 1)
        {
            imgIcon.sprite = GSpritesData.instance.paopaoHead[headId];
        }

        this.popText.text = popText;
        this.onClose = onClose;
    }

    public void BtnOK()
    {
        owner.HideStartDesc();
        if (onClose != null)
        {
            onClose();
        }
    }
}
