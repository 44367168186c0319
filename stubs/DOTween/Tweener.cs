// Replacement for DOTween (not its code): one tween; it reads its start value on its first frame and then sets the value at elapsed/duration.
using System;

namespace DG.Tweening
{
    public class Tweener
    {
        internal object id;
        internal readonly object target;
        readonly float duration;
        readonly Func<Action<float>> startup;
        Action<float> apply;
        float elapsed;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        public Tweener SetId(object id)
        {
            this.id = id;
            return this;
        }

        /// <summary>Moves the tween on by dt seconds; true when it has ended (completed, or its target or getter/setter is gone).</summary>
        internal bool Advance(float dt)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                return true;
            }
            try
            {
                if (apply == null)
                {
                    apply = startup();
                }
                elapsed += dt;
                float t = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f;
                apply(t);
                return t >= 1f;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
