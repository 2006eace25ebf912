/*
 * Steps through the pics sprites. Play shows the view and stores the callback; Next fades to the
 * following picture. After the last picture it resets to the first, hides the view and runs the
 * stored callback. isLock ignores Next while a fade is running.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIStory_StoryView : MonoBehaviour
{
    public Sprite[] pics;
    public Image img;

    Action _onEnd;

    bool isLock;

    int picIndex;

    public void Play(Action onEnd)
    {
        gameObject.SetActive(true);
        _onEnd = onEnd;
        // Play does not set img; the first picture is whatever img holds, which the end of Next
        // resets to pics[0].
        picIndex = 0;
    }

    public void Next()
    {
        if(isLock)
        {
            return;
        }
        isLock = true;
        UIManager.instance.FadeOut(()=>{
            picIndex++;
            if(picIndex < pics.Length)
            {
                img.sprite = pics[picIndex];
                UIManager.instance.FadeIn(()=>{
                    isLock = false;
                },0.5f);
            }
            else
            {
                picIndex = 0;
                img.sprite = pics[picIndex];
                isLock = false;
                gameObject.SetActive(false);
                if(_onEnd != null)
                {
                    _onEnd();
                }
            }
        },0.5f);
    }
}
