/*
 * Multiplier roulette shown after a win. OnAD, which waits for a rewarded video unless isGuide is
 * set, rolls a rate with GetRate and starts AnimFinish. AnimFinish steps a highlight across
 * targetTrans while Update counts animTime down, then shows btnOK. BtnClose passes the rate to
 * onSucc, and BtnCloseFail clears bigRewardRate and calls onFail, so SetData must run before
 * either button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
public class UIBigADReward : UIBase
{
    public GameObject closeBt;
    private bool animRunning;
    /// <summary>
    /// Update counts this down, and the coroutine loop in AnimFinish exits once it reaches 0 or
    /// below.
    /// </summary>
    private float animTime;
    public List<Transform> targetTrans;
    public Image selectImg;

    public float wspeed = 1;

    public UnityArmatureComponent anim;

    public GameObject btnX;//取消按钮
    public GameObject btnAD;//广告按钮
    public GameObject btnOK;//扭蛋按钮
    public Text titleX;
    private Action<int> onSucc;
    private Action onFail;
    private bool animPlayed;
    public static bool isGuide;
    /// <summary>
    /// 基础奖励值
    /// </summary>
    public static int baseReward = 50;
    private int rate;

    // Use this for initialization
    void Start()
    {
        closeBt.SetActive(true);
        btnX.SetActive(!isGuide);
        btnAD.SetActive(true);
        btnOK.SetActive(false);
        titleX.gameObject.SetActive(false);
        selectImg.enabled = false;
        string lang = Lng._curLang;
        if (lang == "en")
        {
            btnAD.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/开奖_en");
            btnOK.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-33_en");
        }
        else
        {
            btnAD.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/开奖");
            btnOK.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-33");
        }
    }

    void Update()
    {
        if (animRunning)
        {
            animTime -= Time.deltaTime;
            if (animTime <= 0)
            {
                animRunning = false;

            }
        }

    }

    IEnumerator AnimFinish()
    {
        closeBt.SetActive(false);
        selectImg.enabled = true;
        Debug.Log(rate + "x");
        animTime = 8;
        animRunning = true;
        int targetNum = 0;
        // Maps the rolled rate to the index of its slot in targetTrans.
        switch (rate)
        {
            case 3:
                targetNum = 0;
                break;
            case 5:
                targetNum = 1;
                break;
            case 10:
                targetNum = 2;
                break;
            case 100:
                targetNum = 3;
                break;
            case 50:
                targetNum = 4;
                break;
            case 20:
                targetNum = 5;
                break;
        }
        int n = 0;
        while (animTime > 0)
        {
            selectImg.transform.localPosition = targetTrans[n].localPosition;
            n++;
            yield return new WaitForSeconds(1 / wspeed);
            // Above 5 left, each step raises wspeed by 1, so waits shrink: 1, 1/2, 1/3 s and so
            // on. Below 3 left, wspeed drops by 1 per step, with a floor of 1.2.
            if (animTime > 5)
            {
                wspeed += 1;
            }
            else if (animTime < 3 && animTime > 0)
            {
                wspeed-=1;
                if (wspeed <= 1)
                {
                    wspeed = 1.2f;
                }
            }
            if (n >= targetTrans.Count)
            {
                n = 0;
            }
            // n has already advanced, so n == targetNum+1 means the slot just shown was the
            // target. Otherwise 0.8 is added and stepping continues.
            if (animTime <= 0 && n != targetNum+1)
            {
                animTime += .8f;
                animRunning = true;
            }
        }
        
        btnOK.SetActive(true);
    }

    public void SetData(Action<int> succ, Action fail)
    {
        onSucc = succ;
        onFail = fail;
    }

    public void OnAD()
    {
        if (isGuide)
        {
            btnAD.SetActive(false);
            rate = GetRate();
            // Shows the total, for example 50*5 gives "x250".
            titleX.text = "x" + baseReward * rate;
            PlayAnim();
        }
        else
        {
            SDKInterface.ADBigReward_ADVideo(() =>
            {
                btnAD.SetActive(false);
                rate = GetRate();
                titleX.text = "x" + baseReward * rate;
                PlayAnim();
            });
        }
    }

    public void PlayAnim()
    {
        StartCoroutine(AnimFinish());
    }

    public void BtnClose()
    {
        // Clearing isGuide makes the guided, ad-free run happen once.
        isGuide = false;
        onSucc(rate);
        CloseUI();
    }

    public void BtnCloseFail()
    {
        MainData.role.bigRewardRate = 0;

        onFail();
        CloseUI();
    }

    /// <summary>
    /// dice spans 0..99999. Values 0-1 give 100, 2-10 give 50, 11-100 give 25, 101-1000 give 10,
    /// 1001-10000 give 5, and the rest give 3. The initial 2 is always overwritten. In guide mode
    /// the result is forced to 10 on a base of 30.
    /// </summary>
    public int GetRate()
    {
        int r = 2;
        int dice = UnityEngine.Random.Range(0, 100000);
        if (dice <= 1)
        {
            r = 100;
        }
        else if (dice <= 10)
        {
            r = 50;
        }
        else if (dice <= 100)
        {
            r = 25;
        }
        else if (dice <= 1000)
        {
            r = 10;
        }
        else if (dice <= 10000)
        {
            r = 5;
        }
        else
        {
            r = 3;
        }

        if (isGuide)
        {
            baseReward = 30;
            r = 10;
        }
        return r;
    }
}
