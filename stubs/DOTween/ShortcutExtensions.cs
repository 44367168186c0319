// Replacement for DOTween (not its code): the shortcut tweens on components that the game uses.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Kills the tweens running on this component.</summary>
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = from + (endValue - from) * t;
            }));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Along(target, () => target.localScale, v => target.localScale = v, true, endValue, duration, false);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Along(target, () => target.position, v => target.position = v, false, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Along(target, () => target.position, v => target.position = v, true, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Along(target, () => target.localPosition, v => target.localPosition = v, true, endValue, duration, snapping);
        }

        /// <summary>Moves to endValue in a straight line plus numJumps arcs of height jumpPower on y.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // DOTween returns a Sequence for this call; the stub uses one Tweener where each hop's
            // rise is 4·f·(1−f) times jumpPower on that hop's own fraction f, e.g. numJumps 2 at t
            // 0.25 gives f 0.5 and the full jumpPower.
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return t =>
                {
                    float f = t * numJumps % 1f;
                    Vector3 p = from + (endValue - from) * t;
                    p.y += jumpPower * 4f * f * (1f - f);
                    target.position = p;
                };
            }));
        }

        /// <summary>Offsets the local position randomly by up to strength (fading out) and puts it back at the end.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f)
        {
            // DOTween's version also takes vibrato, randomness, snapping and fadeOut arguments;
            // this stub draws a new offset every frame from DOTween.random, which ResetState
            // reseeds with 0, so the draws repeat after each reset.
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return t =>
                {
                    float k = strength * (1f - t);
                    target.localPosition = from + new Vector3(Shake() * k, Shake() * k, 0);
                };
            }));
        }

        static float Shake()
        {
            return (float)(DOTween.random.NextDouble() * 2 - 1);
        }

        static Tweener Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float from = get().a;
                return t =>
                {
                    Color c = get();
                    c.a = from + (endValue - from) * t;
                    set(c);
                };
            }));
        }

        static Tweener ColorTo(object target, Func<Color> get, Action<Color> set, Color endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Color from = get();
                return t => set(new Color(from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t,
                    from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t));
            }));
        }

        /// <summary>Tweens only x (or y) of a vector property, keeping its other parts as they are each frame.</summary>
        static Tweener Along(Transform target, Func<Vector3> get, Action<Vector3> set, bool y, float endValue, float duration, bool snapping)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float from = y ? get().y : get().x;
                return t =>
                {
                    float v = from + (endValue - from) * t;
                    if (snapping)
                    {
                        v = (float)Math.Round(v);
                    }
                    Vector3 p = get();
                    if (y) p.y = v; else p.x = v;
                    set(p);
                };
            }));
        }
    }
}
