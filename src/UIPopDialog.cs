/*
 * Provides one shared modal dialog, taken from UIManager.GetViewTop and set up by the two static
 * Pop methods as either a single OK button or an OK/Cancel pair with custom captions. Each pop
 * records Time.timeScale, and each button closes the dialog, restores that scale, then runs its
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopDialog : UIBase
{
    public Text title;
    public Text context;
    public Action onOK;
    public Action onCANCEL;
    public GameObject btnOK;
    public GameObject btnOK2;
    public GameObject btnCANCEL;

    [HideInInspector]
    public float backScale = 1;

    public static void PopOKOnly(string title, string context, Action onOK = null)
    {
        UIPopDialog ui = UIManager.instance.GetViewTop<UIPopDialog>();
        ui.title.text = title;
        ui.context.text = context;
        ui.btnOK.SetActive(true);
        ui.btnOK2.SetActive(false);
        ui.btnCANCEL.SetActive(false);
        ui.onOK = onOK;
        // This is the time scale at the moment the dialog opens. BtnOK and BtnCANCEL write it
        // back, so a scale change made while the dialog is open does not last.
        ui.backScale = Time.timeScale;
        ui.gameObject.SetActive(true);
    }

    public static void PopOKCANCEL(string title, string context, Action onOK, Action onCANCEL, string strOk, string strCancel)
    {
        UIPopDialog ui = UIManager.instance.GetViewTop<UIPopDialog>();
        ui.title.text = title;
        ui.context.text = context;
        ui.btnOK.SetActive(false);
        ui.btnOK2.SetActive(true);
        ui.btnCANCEL.SetActive(true);
        ui.onOK = onOK;
        ui.onCANCEL = onCANCEL;
        ui.backScale = Time.timeScale;
        ui.btnOK2.GetComponentInChildren<Text>().text = strOk;
        ui.btnCANCEL.GetComponentInChildren<Text>().text = strCancel;
        ui.gameObject.SetActive(true);
    }

    public void BtnOK()
    {
        // The callback runs last, after the dialog is closed and the time scale restored.
        CloseUI();
        Time.timeScale = backScale;
        onOK?.Invoke();
    }

    public void BtnCANCEL()
    {
        CloseUI();
        Time.timeScale = backScale;
        onCANCEL?.Invoke();
    }
}
