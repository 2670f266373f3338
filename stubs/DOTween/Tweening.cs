// Stand-in for DOTween (DG.Tweening): tweens move or turn a Transform linearly over their duration,
// one step a frame, and call onComplete once when done.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal Transform target;
        internal float duration, elapsed;

        internal abstract void Apply(float t);
    }

    public abstract class Tweener : Tween
    {
    }

    sealed class PositionTweener : Tweener
    {
        internal Vector3 from, to;

        internal override void Apply(float t)
        {
            target.position = from + (to - from) * t;
        }
    }

    sealed class RotationTweener : Tweener
    {
        internal Vector3 from, to;

        internal override void Apply(float t)
        {
            target.rotation = Quaternion.Euler(new Vector3(Turn(from.x, to.x, t), Turn(from.y, to.y, t), Turn(from.z, to.z, t)));
        }

        // The shortest way round, as RotateMode.Fast turns.
        static float Turn(float a, float b, float t)
        {
            float d = ((b - a) % 360f + 540f) % 360f - 180f;
            return a + d * t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here; in DOTween, true rounds the moved values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(new PositionTweener { target = target, from = target.position, to = endValue, duration = duration });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenRunner.Add(new RotationTweener { target = target, from = target.rotation.eulerAngles, to = endValue, duration = duration });
        }
    }

    // Steps every running tween from a hidden scene object, once a frame.
    sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Tweener tween)
        {
            if (runner == null)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                bool done = tween.elapsed >= tween.duration;
                // Progress maps straight onto the value, unlike DOTween, whose default ease is
                // OutQuad.
                tween.Apply(done ? 1f : tween.elapsed / tween.duration);
                if (done)
                {
                    tweens.Remove(tween);
                    if (tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
        }
    }
}
