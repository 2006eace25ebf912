// Stand-in for DOTween Pro's DOTweenAnimation component, as the game uses it: a scale animation of its transform to endValueV3.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3 = Vector3.one;
        public float duration = 1;
        Tweener tween;
        Vector3? startValue;

        public void DORestart(bool fromHere = false)
        {
            tween?.Kill();
            if (startValue == null) startValue = transform.localScale;
            if (!fromHere) transform.localScale = startValue.Value;
            tween = transform.DOScale(endValueV3, duration);
        }

        public void DOPlay()
        {
            if (tween == null) DORestart(true);
        }
    }
}
