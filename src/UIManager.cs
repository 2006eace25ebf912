/*
 * Holds the scene-wide UI. Views come from instantiating the entry in views whose exact type
 * matches, under the normal or the top layer. The class also runs screen fades on the black image
 * and a once-a-second construction-upgrade countdown that raises CnscountTimeHander. It also picks
 * the language that Lng uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WB01.SD;
using Object = UnityEngine.Object;

public delegate void CountTimeForConstructionHander();

public class UIManager : MonoBehaviour
{
    public static UIManager instance;
    /// <summary>
    /// These are templates, not live screens: each GetView or GetViewTop call clones a fresh copy,
    /// and null entries are skipped.
    /// </summary>
    public List<UIBase> views;
    public Transform  UILayer;
    public Transform TOPLayer;

    public Image black;

    /// <summary>
    /// 剧情界面引用
    /// </summary>
    public UIStory uIStory;

    public GameObject GuideView;

    public event CountTimeForConstructionHander CnscountTimeHander;

    public bool ShowNewUnit = true;


    public void Init()
    {
        for (var i = 0; i < views.Count; i++)
        {
            if(views[i]!=null)
                views[i].gameObject.SetActive(false);
        }
        instance = this;
    }

    private T _GetView<T>(Transform parent) where T:UIBase
    {
        for (var i = 0; i < views.Count; i++)
        {
            // The match is on the exact runtime type, so a subclass template is not returned for
            // its base type; with no match the result is null.
            if (views[i] != null && views[i].GetType() == typeof(T))
            {
                return GameObject.Instantiate(views[i] as T, parent);
            }
        }
        return null;
    }
    
    public T GetView<T>() where T : UIBase
    {
        return _GetView<T>(UILayer);
    }

    public T GetViewTop<T>() where T : UIBase
    {
        return _GetView<T>(TOPLayer);
    }

    public void Start()
    {
        Init();
        GetView<UIStart>().Show();
    }

    public void FadeOut(Action onComplete = null,float duration = 0.15f)
    {
        // The lambda reads the shared _onComplete only when the tween finishes, so the callback
        // from the most recent FadeOut or FadeIn call is the one that runs.
        _onComplete = onComplete;
        black.gameObject.SetActive(true);
        black.color = new Color(0, 0, 0, 0);
        // SetUpdate(true) runs the tween on unscaled time, so the fade still completes while
        // Time.timeScale is 0.
        black.DOColor(new Color(0, 0, 0, 1), duration).SetUpdate(true).OnComplete(()=>
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
        });
    }
        
    public void FadeIn(Action onComplete = null,float duration = 0.15f)
    {
        _onComplete = onComplete;
        black.gameObject.SetActive(true);
        black.color = new Color(0, 0, 0, 1);
        black.DOColor(new Color(0, 0, 0, 0), duration).SetUpdate(true).OnComplete(()=>
        {
            black.gameObject.SetActive(false);
            if (_onComplete != null)
            {
                _onComplete();
            }
        });
    }

    Action _onComplete;

    /// <summary>
    /// 灰色shader材质:
    /// </summary>
    public Material GetGrayMat()
    {
        // Each call builds a new Material; null is returned when the UI/Grey shader is not found.
        Shader shader = Shader.Find("UI/Grey");
        if (shader == null)
        {
            Debug.Log("null");
            return null;
        }
        return new Material(shader);
    }

    public void StartTimeConstruction()
    {
        //流逝时间UI上的改变
        StopCoroutine("Update_cd_ConstructionTime");
        // Restarting by name stops any running copy first, so repeated calls keep one countdown
        // going.
        StartCoroutine("Update_cd_ConstructionTime");
    }

    IEnumerator Update_cd_ConstructionTime()
    {
        // cd_ConstructLvTime holds the upgrade's start time, and 0 means no upgrade, which also
        // ends the loop.
        while (MainData.role.cd_ConstructLvTime > 0)
        {
            Debug.Log(MainData.role.cd_ConstructLvTime);

            var curTime = GameUtil.SystemTime();
            var passTime = (float) (curTime - MainData.role.cd_ConstructLvTime);
            var CurrLevel = MainData.role.ConstructionLvDic[MainData.role.lvConstructId];
            var sd = MainData.allSeeds.ConstructionUnitDic[MainData.role.lvConstructId][CurrLevel - 1];
            // needTime is in minutes: with needTime 10 and 420 seconds passed, 600 - 420 = 180
            // seconds remain and nothing changes this tick.
            int durTime = sd.needTime * 60 - (int)passTime;
            if (durTime > 0)
            {
            }
            else
            {
                // At zero the level in ConstructionLvDic rises by one, the start time is cleared
                // and the game is saved. Listeners are still told on this tick.
                if(MainData.role.cd_ConstructLvTime >0)
                    MainData.role.ConstructionLvDic[MainData.role.lvConstructId]++;
                MainData.role.cd_ConstructLvTime = 0;
                MainData.SaveGame();
                StopCoroutine("Update_cd_ConstructionTime");
            }
            if (CnscountTimeHander != null)
            {
                CnscountTimeHander();
            }
            yield return new WaitForSeconds(1.0f);
        }

    }
    /// <summary>
    /// A saved "GameLng" choice takes priority; otherwise any Chinese system language maps to "cn"
    /// and every other language to "en". The result is also stored in Lng._curLang.
    /// </summary>
    public static string GetLng()
    {
        //中英文切换
        var Lang = PlayerPrefs.GetString("GameLng");
        Debug.Log("语言"+Lang);
        if (!string.IsNullOrEmpty(Lang))
        {
            Lng._curLang = Lang;
        }
        else
        {
            if (Application.systemLanguage != SystemLanguage.Chinese
                && Application.systemLanguage != SystemLanguage.ChineseSimplified
                && Application.systemLanguage != SystemLanguage.ChineseTraditional)
                Lng._curLang = "en";
            else
                Lng._curLang = "cn";
        }

        return Lng._curLang;
    }

}
