// Stand-in for DOTween (DG.Tweening): tweens run frame by frame on EngineLoop.OnTick, in game or unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, InExpo, OutExpo }
    public enum RotateMode { Fast, LocalAxisAdd }
    public delegate void TweenCallback();

    public class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();
        static Tweener()
        {
            EngineLoop.OnTick += Tick;
            EngineLoop.OnReset += running.Clear;
        }

        readonly object target;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float elapsed;
        internal float delay;
        internal bool unscaled;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            running.Add(this);
        }

        internal void Kill() => running.Remove(this);

        static void Tick()
        {
            foreach (var t in running.ToArray())
            {
                if (t.target is UnityEngine.Object o && o == null) { running.Remove(t); continue; }
                if (!running.Contains(t)) continue;
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.elapsed < t.delay) continue;
                if (t.apply == null) t.apply = t.begin();
                float k = t.duration <= 0 ? 1 : Mathf.Min(1, (t.elapsed - t.delay) / t.duration);
                t.apply(Eval(t.ease, k));
                if (k < 1) continue;
                running.Remove(t);
                t.onComplete?.Invoke();
            }
        }

        static float Eval(Ease e, float k)
        {
            switch (e)
            {
                case Ease.InQuad: return k * k;
                case Ease.OutQuad: return k * (2 - k);
                case Ease.InExpo: return k == 0 ? 0 : Mathf.Pow(2, 10 * (k - 1));
                case Ease.OutExpo: return k == 1 ? 1 : 1 - Mathf.Pow(2, -10 * k);
                default: return k;
            }
        }

        internal static float Lerp(float a, float b, float k) => a + (b - a) * k;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float k) => new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));
        internal static Color Lerp(Color a, Color b, float k) => new Color(Lerp(a.r, b.r, k), Lerp(a.g, b.g, k), Lerp(a.b, b.b, k), Lerp(a.a, b.a, k));
    }

    public static class DOTween
    {
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
            => new Tweener(null, duration, () => { float a = getter(); return k => setter(Tweener.Lerp(a, endValue, k)); });
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease) { t.ease = ease; return t; }
        public static Tweener SetDelay(this Tweener t, float delay) { t.delay = delay; return t; }
        public static Tweener SetUpdate(this Tweener t, bool isIndependentUpdate) { t.unscaled = isIndependentUpdate; return t; }
        public static Tweener OnComplete(this Tweener t, TweenCallback action) { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
            => new Tweener(t, duration, () => { var a = t.position; return k => t.position = new Vector3(Tweener.Lerp(a.x, endValue, k), t.position.y, t.position.z); });

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
            => new Tweener(t, duration, () => { var a = t.position; return k => t.position = new Vector3(t.position.x, Tweener.Lerp(a.y, endValue, k), t.position.z); });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
            => new Tweener(t, duration, () => { var a = t.localPosition; return k => t.localPosition = new Vector3(t.localPosition.x, Tweener.Lerp(a.y, endValue, k), t.localPosition.z); });

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => new Tweener(t, duration, () => { var a = t.localScale; return k => t.localScale = Tweener.Lerp(a, endValue, k); });

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => new Tweener(t, duration, () =>
            {
                var a = t.localEulerAngles;
                var b = mode == RotateMode.LocalAxisAdd ? a + endValue : endValue;
                // Each Euler angle is lerped on its own from start to end. So going from 350 to 10
                // degrees, the tween turns back 340 degrees through 180. DOTween's RotateMode.Fast
                // instead takes the shortest way, which here is 20 degrees forward.
                return k => t.localEulerAngles = Tweener.Lerp(a, b, k);
            });

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration)
            => new Tweener(t, duration, () => { var a = t.localRotation; return k => t.localRotation = Quaternion.Slerp(a, endValue, k); });

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => new Tweener(g, duration, () => { float a = g.alpha; return k => g.alpha = Tweener.Lerp(a, endValue, k); });

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => new Tweener(g, duration, () => { float a = g.color.a; return k => { var c = g.color; c.a = Tweener.Lerp(a, endValue, k); g.color = c; }; });

        public static Tweener DOFade(this Material m, float endValue, float duration)
            => new Tweener(m, duration, () => { float a = m.color.a; return k => { var c = m.color; c.a = Tweener.Lerp(a, endValue, k); m.color = c; }; });

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
            => new Tweener(g, duration, () => { var a = g.color; return k => g.color = Tweener.Lerp(a, endValue, k); });
    }
}
