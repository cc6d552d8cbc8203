// Stand-in for the DOTween package (namespace DG.Tweening): the shortcuts that the game calls, as linear
// tweens advanced by the engine's frame loop, with the callback at their end. A tween whose target is
// destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal Func<Action<float>> begin;
        Action<float> apply;
        TweenCallback onComplete;

        internal bool dead { get { return target is Object && !target; } }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Advances by dt and tells whether the tween is over; the start value is taken on its first step.
        internal virtual bool Step(float dt)
        {
            if (apply == null) apply = begin();
            elapsed += dt;
            apply(Mathf.Clamp01(duration > 0 ? elapsed / duration : 1));
            if (elapsed < duration) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public class Sequence : Tween
    {
        List<Tween> tweens = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.running.Remove(t);
            tweens.Add(t);
            return this;
        }

        internal override bool Step(float dt)
        {
            while (tweens.Count > 0 && (tweens[0].dead || tweens[0].Step(dt))) tweens.RemoveAt(0);
            return tweens.Count == 0 && base.Step(0);
        }
    }

    public static class DOTween
    {
        internal static List<Tween> running = new List<Tween>();

        public static Sequence Sequence() { return Play(new Sequence { begin = () => k => { } }); }

        internal static T Play<T>(T t) where T : Tween
        {
            running.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.dead || t.Step(dt)) running.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(Object target, float duration, Func<Action<float>> begin)
        {
            return DOTween.Play(new Tween { target = target, duration = duration, begin = begin });
        }

        static Tween Move(Transform t, float duration, Func<Vector3, float, Vector3> at)
        {
            return To(t, duration, () =>
            {
                Vector3 from = t.position;
                return k => t.position = at(from, k);
            });
        }

        public static Tween DOMoveX(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, (p, k) => new Vector3(Mathf.Lerp(p.x, endValue, k), t.position.y, t.position.z));
        }

        public static Tween DOMoveY(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, (p, k) => new Vector3(t.position.x, Mathf.Lerp(p.y, endValue, k), t.position.z));
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () =>
            {
                Vector3 from = t.localScale;
                return k => t.localScale = from + (endValue - from) * k;
            });
        }

        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () =>
            {
                Vector3 from = t.localEulerAngles;
                return k => t.localEulerAngles = new Vector3(Mathf.LerpAngle(from.x, endValue.x, k), Mathf.LerpAngle(from.y, endValue.y, k), Mathf.LerpAngle(from.z, endValue.z, k));
            });
        }

        // Random offsets that shrink to nothing, ending where the shake began.
        public static Tween DOShakePosition(this Camera camera, float duration, float strength, int vibrato, float randomness)
        {
            Transform t = camera.transform;
            return Move(t, duration, (p, k) => k >= 1 ? p : p + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * strength * (1 - k));
        }
    }
}
