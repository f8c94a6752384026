// Stand-in of the DOTween tweening library (DG.Tweening): the shortcut extensions that part 002
// calls. As in the library, a hidden DontDestroyOnLoad object ("[DOTween]") updates the tweens each
// frame: linear over the duration with Time.deltaTime, OnComplete at the end. A tween's target is
// the component it was started on; DOKill and DOPause act on a target's tweens.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal bool paused;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweens.To(target, target.localPosition.x, endValue, duration, snapping, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z));

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweens.To(target, target.localPosition.z, endValue, duration, snapping, v => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, v));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return Tweens.Add(new Tweener { target = target, duration = duration, apply = p => target.localScale = Vector3.LerpUnclamped(from, endValue, p) });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tweens.To(target, target.alpha, endValue, duration, false, v => target.alpha = v);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = target.sizeDelta;
            return Tweens.Add(new Tweener
            {
                target = target, duration = duration,
                apply = p => target.sizeDelta = new Vector2(Tweens.Lerp(from.x, endValue.x, p, snapping), Tweens.Lerp(from.y, endValue.y, p, snapping)),
            });
        }

        /// <summary>Stops the target's tweens (completing them first when asked); the count stopped.</summary>
        public static int DOKill(this Component target, bool complete = false) => Tweens.Kill(target, complete);

        public static int DOPause(this Component target) => Tweens.Pause(target);
    }

    static class Tweens
    {
        static readonly List<Tween> active = new List<Tween>();
        static Runner runner;

        static Tweens() { Host.ResetHooks += () => active.Clear(); }

        internal static float Lerp(float from, float to, float p, bool snapping)
        {
            float v = from + (to - from) * p;
            return snapping ? (float)Math.Round(v) : v;
        }

        internal static Tweener To(Object target, float from, float to, float duration, bool snapping, Action<float> set) =>
            Add(new Tweener { target = target, duration = duration, apply = p => set(Lerp(from, to, p, snapping)) });

        internal static Tweener Add(Tweener t)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            active.Add(t);
            return t;
        }

        internal static int Kill(Object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                if ((object)t.target != target) continue;
                active.Remove(t);
                n++;
                if (complete) { t.apply(1f); t.onComplete?.Invoke(); }
            }
            return n;
        }

        internal static int Pause(Object target)
        {
            int n = 0;
            foreach (Tween t in active)
                if ((object)t.target == target && !t.paused) { t.paused = true; n++; }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (!active.Contains(t) || t.paused) continue;
                if (t.target == null) { active.Remove(t); continue; }
                t.elapsed += dt;
                // Progress is applied linearly in elapsed time with no easing, while DOTween's own
                // tweens default to the OutQuad ease, so values differ from the library's
                // mid-tween though both end at the end value.
                float p = t.duration > 0 ? Math.Min(1f, t.elapsed / t.duration) : 1f;
                t.apply(p);
                if (p < 1f) continue;
                active.Remove(t);
                try { t.onComplete?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        class Runner : MonoBehaviour
        {
            void Update() { Tweens.Update(Time.deltaTime); }
        }
    }
}
