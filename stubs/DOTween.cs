// Stand-in for DOTween (DG.Tweening): not DOTween itself. Tweens interpolate for real, with their
// eases, loops, From and OnComplete, and are updated once a frame by the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using V4 = System.Numerics.Vector4;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, InBack, OutBack, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public delegate void TweenCallback();

    public class Tweener
    {
        internal UnityEngine.Object Target;
        internal Action<V4> Set;
        internal V4 StartValue, EndValue;
        internal float Duration, Elapsed, Shake;
        internal int Loops = 1;
        LoopType Loop;
        Ease EaseType = Ease.OutQuad;
        TweenCallback Complete;

        public Tweener From()
        {
            (StartValue, EndValue) = (EndValue, StartValue);
            Set(StartValue);
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            EaseType = ease;
            return this;
        }

        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            Loops = loops;
            Loop = loopType;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            Complete = action;
            return this;
        }

        /// <summary>Moves the tween on; true once all its loops are done.</summary>
        internal bool Advance(float dt)
        {
            Elapsed += dt;
            int cycle = Duration > 0 ? (int)(Elapsed / Duration) : Loops;
            bool done = Loops >= 0 && cycle >= Loops;
            float t = done ? 1f : (Elapsed - cycle * Duration) / Duration;
            if (done) cycle = Loops - 1;
            if (Loop == LoopType.Yoyo && cycle % 2 == 1) t = 1f - t;
            V4 value = V4.Lerp(StartValue, EndValue, Eased(t));
            if (Shake > 0 && !done)
            {
                var r = new V4(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0);
                value += r * Shake * (1f - t);
            }
            Set(value);
            if (done) Complete?.Invoke();
            return done;
        }

        float Eased(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            switch (EaseType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * MathF.Pow(t - 1f, 3) + c1 * MathF.Pow(t - 1f, 2);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> Tweens = new List<Tweener>();

        public static int Kill(object targetOrId) => Tweens.RemoveAll(t => ReferenceEquals(t.Target, targetOrId));

        /// <summary>Called by the engine once a frame; a tween whose target is destroyed stops.</summary>
        internal static void Update(float dt)
        {
            foreach (Tweener t in Tweens.ToList())
                if (Tweens.Contains(t) && (!t.Target || t.Advance(dt))) Tweens.Remove(t);
        }

        internal static Tweener To(UnityEngine.Object target, Func<V4> get, Action<V4> set, V4 endValue, float duration)
        {
            var t = new Tweener { Target = target, Set = set, StartValue = get(), EndValue = endValue, Duration = duration };
            Tweens.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static V4 V(Vector3 v) => new V4(v.x, v.y, v.z, 0);
        static Vector3 V(V4 v) => new Vector3(v.X, v.Y, v.Z);
        static V4 C(Color c) => new V4(c.r, c.g, c.b, c.a);
        static Color C(V4 v) => new Color(v.X, v.Y, v.Z, v.W);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            DOTween.To(t, () => V(t.position), v => t.position = V(v), V(endValue), duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            DOTween.To(t, () => V(t.localPosition), v => t.localPosition = V(v), V(endValue), duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            DOTween.To(t, () => new V4(t.localPosition.y), v => t.localPosition = new Vector3(t.localPosition.x, v.X, t.localPosition.z), new V4(endValue), duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            DOTween.To(t, () => V(t.localScale), v => t.localScale = V(v), V(endValue), duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener tween = DOTween.To(t, () => V(t.localEulerAngles), v => t.localEulerAngles = V(v), V(endValue), duration);
            if (mode == RotateMode.Fast)
            {
                // The shortest way round on each axis
                V4 delta = tween.EndValue - tween.StartValue;
                delta = new V4(Wrap(delta.X), Wrap(delta.Y), Wrap(delta.Z), 0);
                tween.EndValue = tween.StartValue + delta;
            }
            return tween;
        }

        static float Wrap(float a) => a - 360f * MathF.Round(a / 360f);

        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Tweener tween = DOTween.To(t, () => V(t.localScale), v => t.localScale = V(v), V(t.localScale), duration);
            tween.Shake = strength;
            return tween;
        }

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Tweener tween = DOTween.To(t, () => V(t.localEulerAngles), v => t.localEulerAngles = V(v), V(t.localEulerAngles), duration);
            tween.Shake = strength;
            return tween;
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration) =>
            DOTween.To(m, () => C(m.color), v => m.color = C(v), C(endValue), duration);

        public static Tweener DOColor(this SpriteRenderer s, Color endValue, float duration) =>
            DOTween.To(s, () => C(s.color), v => s.color = C(v), C(endValue), duration);

        public static Tweener DOColor(this TMPro.TMP_Text text, Color endValue, float duration) =>
            DOTween.To(text, () => C(text.color), v => text.color = C(v), C(endValue), duration);

        public static Tweener DOFade(this AudioSource a, float endValue, float duration) =>
            DOTween.To(a, () => new V4(a.volume), v => a.volume = v.X, new V4(endValue), duration);
    }
}
