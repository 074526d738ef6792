// Stand-in for DOTween (DG.Tweening), which no package registry serves: tweens that change their
// values over time on the engine's clock, driven by a hidden MonoBehaviour as the library does,
// with the sequences, ids, kills and shortcuts that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object id;
        internal bool killed;

        /// <summary>
        /// Moves the tween on by the frame's time; true once it has ended.
        /// </summary>
        internal abstract bool Step(float deltaTime);

        /// <summary>
        /// Jumps to the end, running what is left.
        /// </summary>
        internal abstract void Complete();
    }

    /// <summary>
    /// Reads its start value when it first plays, then sets the value for each fraction of its
    /// duration.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;

        internal Tweener(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
        }

        internal override bool Step(float deltaTime)
        {
            apply = apply ?? begin();
            elapsed += deltaTime;
            float fraction = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            apply(fraction);
            return fraction >= 1;
        }

        internal override void Complete()
        {
            apply = apply ?? begin();
            apply(1);
        }
    }

    /// <summary>
    /// Plays its tweens and callbacks one after another.
    /// </summary>
    public class Sequence : Tween
    {
        private readonly List<object> items = new List<object>();
        private int index;

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            items.Add(tween);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(callback);
            return this;
        }

        internal override bool Step(float deltaTime)
        {
            while (index < items.Count && !killed)
            {
                TweenCallback callback = items[index] as TweenCallback;
                if (callback == null && !((Tween)items[index]).Step(deltaTime))
                {
                    return false;
                }
                index++;
                deltaTime = 0;
                if (callback != null)
                {
                    callback();
                }
            }
            return true;
        }

        internal override void Complete()
        {
            while (index < items.Count)
            {
                object item = items[index++];
                if (item is TweenCallback)
                {
                    ((TweenCallback)item)();
                }
                else
                {
                    ((Tween)item).Complete();
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent driver;

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Play(new Tweener(duration, () =>
            {
                int start = getter();
                return fraction => setter((int)Math.Round(start + (endValue - start) * fraction));
            }));
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Play(new Tweener(duration, () =>
            {
                float start = getter();
                return fraction => setter(start + (endValue - start) * fraction);
            }));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Play(new Tweener(duration, () =>
            {
                Vector2 start = getter();
                return fraction => setter(new Vector2(start.x + (endValue.x - start.x) * fraction, start.y + (endValue.y - start.y) * fraction));
            }));
        }

        /// <summary>
        /// Kills every playing tween with this id, first running it to its end when complete is
        /// true.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = tweens.Where(tween => Equals(tween.id, targetOrId)).ToList();
            found.ForEach(tween => tween.Kill(complete));
            return found.Count;
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            if (driver == null || driver.destroyed)
            {
                tweens.Clear();
                driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (!tween.killed && tween.Step(deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    /// <summary>
    /// The hidden behaviour whose Update plays the tweens.
    /// </summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenExtensions
    {
        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            tween.id = id;
            return tween;
        }

        /// <summary>
        /// Does nothing on a tween that is null, as the library does.
        /// </summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            if (tween == null || tween.killed)
            {
                return;
            }
            if (complete)
            {
                tween.Complete();
            }
            tween.killed = true;
            DOTween.tweens.Remove(tween);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(duration, () =>
            {
                Vector3 start = target.localScale;
                return fraction => target.localScale = start + (endValue - start) * fraction;
            }));
        }

        /// <summary>
        /// Shakes the scale with a strength that fades out, and ends at the scale it started from.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return DOTween.Play(new Tweener(duration, () =>
            {
                Vector3 start = target.localScale;
                return fraction => target.localScale = start + strength * (float)(Math.Sin(fraction * vibrato * Math.PI) * (1 - fraction));
            }));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(new Tweener(duration, () =>
            {
                float start = target.localPosition.x;
                return fraction => target.localPosition = new Vector3(start + (endValue - start) * fraction, target.localPosition.y, target.localPosition.z);
            }));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(duration, () =>
            {
                float start = target.fillAmount;
                return fraction => target.fillAmount = start + (endValue - start) * fraction;
            }));
        }
    }
}
