/*
 * Plays card and panel tweens with DOTween. Cards are placed at y 700 and drop to 0, each starting
 * 0.2 seconds after the previous one. They rotate to 90 degrees on Y, and the difficulty view pops
 * from 0.1 to full scale. Only the first card's rotation gets a completion hook, which starts a
 * 0.15 second fade-out that runs the stored callback.
 */
using System;
using UnityEngine;
using DG.Tweening;
using WB01.GD;
using WB01.SD;

public class UIStory_Anim : MonoBehaviour
{
    public GameObject[] cards;

    Action _onEnd;

    public GameObject diffView;

    public void Anim_CardDrop()
    {
        for(int i = 0; i < cards.Length; i++)
        {
            cards[i].transform.localPosition = new Vector3(cards[i].transform.localPosition.x,700,cards[i].transform.localPosition.z);
            cards[i].transform.DOLocalMoveY(0,0.5f).SetDelay(i * 0.2f);
        }
    }

    public void Anim_CardRotate(Action onEnd)
    {
        _onEnd = onEnd;
        for(int i = 0; i < cards.Length; i++)
        {
            var t = cards[i].transform.DOLocalRotateQuaternion(Quaternion.Euler(0,90,0),0.3f);
            if(i == 0)
            {
                t.OnComplete(()=>{
                    UIManager.instance.FadeOut(_onEnd,0.15f);
                });
            }
        }
    }

    public void Anim_PopDiffView()
    {
        diffView.transform.localScale = Vector3.one * 0.1f;
        diffView.transform.DOScale(1,0.3f);
    }
}
