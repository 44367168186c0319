// Replacement for DOTween (not its code): the running tweens, advanced linearly each engine frame on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        internal static System.Random random = new System.Random(0);

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                float from = getter();
                return t => setter(from + (endValue - from) * t);
            }));
        }

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                Vector2 from = getter();
                return t => setter(from + (endValue - from) * t);
            }));
        }

        /// <summary>Kills the tweens whose id or target is the given object.</summary>
        public static int Kill(object targetOrId)
        {
            return tweens.RemoveAll(t => Equals(t.id, targetOrId) || Equals(t.target, targetOrId));
        }

        public static int KillAll()
        {
            int n = tweens.Count;
            tweens.Clear();
            return n;
        }

        internal static Tweener Add(Tweener tween)
        {
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// unscaledDeltaTime is ignored, so every tween here runs on scaled time, while DOTween
        /// lets a tween opt into unscaled time with SetUpdate.
        /// </summary>
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tweens.Contains(tween) && tween.Advance(deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }

        internal static void ResetState()
        {
            tweens.Clear();
            random = new System.Random(0);
        }
    }
}
