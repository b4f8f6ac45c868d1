// Stand-in for DOTween (DG.Tweening): tweens advanced every frame by a hidden updater object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here; DOTween defines many more.
    /// </summary>
    public enum Ease { Linear, InSine, OutQuad }

    public class Tween
    {
        internal Object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete, onUpdate;
        internal bool started, killed;

        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tween OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetDelay(float d) { delay = d; return this; }

        float Eval(float k)
        {
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InSine: return 1 - (float)Math.Cos(k * Math.PI / 2);
                default: return k * (2 - k); // OutQuad
            }
        }

        // Stops this tween without completing it.
        public void Kill() { killed = true; DOTween.tweens.Remove(this); }

        internal void Step(float dt)
        {
            if (target == null) { Kill(); return; } // target destroyed: dropped silently
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) { started = true; begin(); }
            // A small tolerance so that float sums of frame times end on the frame that reaches the duration.
            float k = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration + 1e-4f);
            apply(k >= 1 ? 1 : Eval(k));
            onUpdate?.Invoke();
            if (k < 1 || killed) return;
            Kill();
            onComplete?.Invoke();
        }
    }

    class DOTweenUpdater : MonoBehaviour
    {
        void Update() { DOTween.Step(Time.deltaTime); }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenUpdater updater;

        /// <summary>
        /// Returns nothing here, whereas DOTween's KillAll returns the number of tweens killed.
        /// </summary>
        public static void KillAll()
        {
            foreach (var t in tweens) t.killed = true;
            tweens.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
                if (!t.killed) t.Step(dt);
        }

        internal static Tween To<T>(Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            if (updater == null) // first use, or destroyed (e.g. by Engine.Reset)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenUpdater>();
            }
            T start = default(T);
            var tw = new Tween { target = target, duration = duration, begin = () => start = get() };
            tw.apply = k => set(k >= 1 ? end : lerp(start, end, k));
            tweens.Add(tw);
            return tw;
        }
    }

    public static class ShortcutExtensions
    {
        static float L(float a, float b, float k) { return a + (b - a) * k; }

        public static Tween DOAnchorPos(this RectTransform t, Vector2 end, float duration)
        {
            return DOTween.To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, (a, b, k) => a + (b - a) * k);
        }

        public static Tween DOAnchorPos3DY(this RectTransform t, float endY, float duration)
        {
            return DOTween.To(t, () => t.anchoredPosition3D.y, y => { var p = t.anchoredPosition3D; p.y = y; t.anchoredPosition3D = p; }, endY, duration, L);
        }

        public static Tween DOColor(this Image image, Color end, float duration)
        {
            return DOTween.To(image, () => image.color, c => image.color = c, end, duration,
                (a, b, k) => new Color(L(a.r, b.r, k), L(a.g, b.g, k), L(a.b, b.b, k), L(a.a, b.a, k)));
        }

        public static Tween DOFillAmount(this Image image, float end, float duration)
        {
            return DOTween.To(image, () => image.fillAmount, f => image.fillAmount = f, end, duration, L);
        }

        // Euler angles turn the shortest way on each axis.
        public static Tween DORotate(this Transform t, Vector3 end, float duration)
        {
            return DOTween.To(t, () => t.eulerAngles, e => t.eulerAngles = e, end, duration,
                (a, b, k) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * k, a.y + Mathf.DeltaAngle(a.y, b.y) * k, a.z + Mathf.DeltaAngle(a.z, b.z) * k));
        }

        public static Tween DOScale(this Transform t, Vector3 end, float duration)
        {
            return DOTween.To(t, () => t.localScale, v => t.localScale = v, end, duration, (a, b, k) => a + (b - a) * k);
        }
    }
}
