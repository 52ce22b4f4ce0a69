// Stand-in for the DOTween tween library (DG.Tweening): tweens run over the frames, in scaled time or
// in real time after SetUpdate(true), and set the value they animate; sequences play their tweens
// in turn. DOTweenAnimation only keeps the settings the scripts give it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
        InOutElastic,
        Flash
    }

    public enum RotateMode
    {
        Fast
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal bool unscaled, killed, complete;
        internal TweenCallback onComplete;

        /// <summary>Moves the tween on by dt seconds; returns what is left of dt once it completes.</summary>
        internal abstract float Advance(float dt);

        internal float Complete(float leftover)
        {
            complete = true;
            onComplete?.Invoke();
            return leftover;
        }
    }

    public class Tweener : Tween
    {
        readonly Action start;
        readonly Action<float> apply;
        readonly float duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        bool started;
        int loopsDone;
        float position;

        internal Tweener(object target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
        }

        internal override float Advance(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return 0f;
                dt = -delay;
                delay = 0f;
            }
            if (!started)
            {
                started = true;
                start();
            }
            position += dt;
            while (position >= duration)
            {
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops || duration <= 0f)
                {
                    apply(1f);
                    return Complete(position - duration);
                }
                position -= duration;
            }
            apply(Evaluate(ease, position / duration));
            return 0f;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    const float period = 0.45f, shift = period / 4f;
                    float t2 = t * 2f - 1f;
                    float wave = Mathf.Sin((t2 - shift) * 2f * Mathf.PI / period);
                    return t2 < 0f ? -0.5f * Mathf.Pow(2f, 10f * t2) * wave : 0.5f * Mathf.Pow(2f, -10f * t2) * wave + 1f;
                // Flash falls through to the linear curve here, unlike DOTween, where Flash is its
                // own flashing ease.
                default:
                    return t;
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();
        int current;

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            tweens.Add(tween);
            return this;
        }

        internal override float Advance(float dt)
        {
            while (current < tweens.Count)
            {
                dt = tweens[current].Advance(dt);
                if (!tweens[current].complete) return 0f;
                current++;
            }
            return Complete(dt);
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick();
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;

        static DOTween()
        {
            Host.resetting += tweens.Clear;
        }

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            if (updater == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) => tweens.Remove(tween);

        internal static Tweener To(object target, float duration, Action start, Action<float> apply) =>
            Add(new Tweener(target, duration, start, apply));

        internal static int Kill(object target)
        {
            int killed = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!ReferenceEquals(tween.target, target)) continue;
                tween.killed = true;
                tweens.Remove(tween);
                killed++;
            }
            return killed;
        }

        internal static void Tick()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || tween.complete || tween.target is UnityEngine.Object o && o == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return DOTween.To(target, duration, () => from = target.localScale,
                t => target.localScale = Vector3.LerpUnclamped(from, endValue, t));
        }

        /// <summary>Turns the world rotation the shortest way to the given Euler angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default;
            return DOTween.To(target, duration, () => from = target.eulerAngles,
                t => target.eulerAngles = new Vector3(from.x + Mathf.DeltaAngle(from.x, endValue.x) * t,
                    from.y + Mathf.DeltaAngle(from.y, endValue.y) * t, from.z + Mathf.DeltaAngle(from.z, endValue.z) * t));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration, () => from = target.localPosition.x, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(from + (endValue - from) * t, p.y, p.z);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration, () => from = target.localPosition.y, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, from + (endValue - from) * t, p.z);
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration, () => from = target.color.a, t =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, from + (endValue - from) * t);
            });
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color from = default;
            return DOTween.To(target, duration, () => from = target.color, t => target.color = Color.LerpUnclamped(from, endValue, t));
        }

        /// <summary>
        /// The complete argument is ignored in this stub: tweens are only dropped, with no jump to
        /// their end values and no OnComplete. In DOTween, DOKill(true) completes them first.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tweener
        {
            tween.loops = loops;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tweener
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        /// <summary>True: the tween runs in real time, also while the game is paused.</summary>
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.unscaled = isIndependentUpdate;
            return tween;
        }

        public static bool IsPlaying(this Tween tween) => !tween.killed && !tween.complete;
    }

    /// <summary>Keeps the settings given to it; its own tween is set up in the inspector, which is not
    /// rebuilt here.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// No tween is built or played from these fields in this stub, whereas DOTween's
        /// DOTweenAnimation builds its tween from its settings and, by default, plays it when it
        /// starts.
        /// </summary>
        public Ease easeType = Ease.OutQuad;
        public Core.DOTweenAnimationType animationType;
    }
}

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType
    {
        None,
        Move
    }
}
