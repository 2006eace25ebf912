/*
 * Card tweens for the main menu: a staggered drop-in, and a quarter turn whose end fades the
 * screen out and then runs a callback.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class UILogin_Anim : MonoBehaviour {

    public GameObject[] cards;
    private Action _onEnd;

    public void Anim_CardDrop()
    {
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i].transform.localPosition = new Vector3(cards[i].transform.localPosition.x, 700,
                cards[i].transform.localPosition.z);
            // Each card jumps to y 700 and falls to 0 over 0.5 seconds, delayed 0.2 seconds per
            // index, so the third card starts at 0.4 seconds.
            cards[i].transform.DOLocalMoveY(0, 0.5f).SetDelay(i * 0.2f);
        }
    }

    public void Anim_CardRotate(Action onEnd)
    {
        // Kept in a field, so a second call before the turn ends replaces the callback that runs.
        _onEnd = onEnd;
        for (int i = 0; i < cards.Length; i++) {
            Tweener twr = cards[i].transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 90, 0), 0.3f);
            // Only the first card's tween triggers the fade, so with no cards the callback never
            // runs.
            if (i == 0) {
                twr.OnComplete(()=> {
                    UIManager.instance.FadeOut(_onEnd, 0.15f);
                });
            }
        }
    }
}
