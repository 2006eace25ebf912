/*
 * Shows a one-time guide prompt: the first call to Guide sets the prompt text, shows the click
 * button and starts a coroutine that pulses the button's scale. Clicks are forwarded to whatever
 * callback the caller has put in clickFun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class GuideView : MonoBehaviour
{
    public Action clickFun;
    public TextEx tx;
    public GameObject clickBt;
    /// <summary>
    /// Only a value of 0 lets Guide run, and Guide raises it, so later calls do nothing.
    /// </summary>
    int guideNum = 0;



	public void Guide()
    {
        if (guideNum == 0)
        {
            guideNum++;

            tx.text = "点击出征，去收复更多火柴人领土";

            clickBt.SetActive(true);
            StopCoroutine("ScaleChange");
            StartCoroutine(ScaleChange());

        }
    }

    public void Click_Action()
    {
        if (clickFun != null)
        {
            clickFun();
        }
    }

    /// <summary>
    /// Every 0.05 s the scale moves 0.05 along its own direction. From (1.1,1.1,1.1) each axis
    /// changes by about 0.029 per step, so it takes about 7 steps to drop below 0.9 and turn back.
    /// The loop never ends on its own.
    /// </summary>
    IEnumerator ScaleChange()
    {
       
        bool tosmall = true;
        clickBt.transform.localScale = new Vector3( 1.1f, 1.1f, 1.1f);
        while (true)
        {
            var scalespeed = 0.05f;
            yield return new WaitForSeconds(scalespeed);
            if (tosmall)
            {
                clickBt.transform.localScale -= clickBt.transform.localScale.normalized * scalespeed;
                if (clickBt.transform.localScale.x < 0.9f)
                {
                    tosmall = false;
                }
            }
            else
            {
                clickBt.transform.localScale += clickBt.transform.localScale.normalized * scalespeed;
                if (clickBt.transform.localScale.x > 1.1f)
                {
                    tosmall = true;
                }
            }
        }
    }

}
