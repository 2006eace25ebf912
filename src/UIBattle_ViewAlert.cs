/*
 * Shows a text with OK and cancel callbacks. Either button first hides the view and then runs its
 * callback if one was given. The banner ad shows while the view is enabled and closes when it is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UIBattle_ViewAlert : MonoBehaviour
{
    public Text txtDesc;

    Action onOk;
    Action onCancel;

    public void UpdateView(string txt, Action onOk, Action onCancel)
    {
        txtDesc.text = txt;

        this.onOk = onOk;
        this.onCancel = onCancel;
    }

    public void OnOk()
    {
        CloseUI();
        if (onOk != null)
        {
            onOk();
        }
    }

    public void OnCancel()
    {
        CloseUI();

        if (onCancel != null)
        {
            onCancel();
        }
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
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
