// Stand-in for DOTween, which can't be had here: tweens start when made and run on a hidden behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, OutSine, OutBack, InBack, InOutSine }

    public enum LoopType { Restart }

    public class Tween
    {
        internal static readonly List<Tween> s_Running = new();
        static TweenRunner s_Runner;
        internal readonly object target;
        internal float duration;
        internal bool active = true;
        float m_Delay, m_Time;
        int m_Loops = 1;
        Action m_OnComplete;
        Ease m_Ease;
        readonly Func<Action<float>> m_Begin;
        Action<float> m_Apply;

        internal Tween(object target, float duration, Func<Action<float>> begin)
        {
            (this.target, this.duration, m_Begin) = (target, duration, begin);
            if (!s_Runner) s_Runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            s_Running.Add(this);
        }

        public Tween SetEase(Ease ease) { m_Ease = ease; return this; }
        public Tween SetDelay(float delay) { m_Delay = delay; return this; }
        public Tween OnComplete(Action action) { m_OnComplete = action; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { m_Loops = loops; return this; }
        public Tween Play() => this;

        public IEnumerator WaitForCompletion()
        {
            while (active) yield return null;
        }

        // The start values are taken on the first step after the delay.
        internal virtual void Goto(float time)
        {
            m_Apply ??= m_Begin();
            m_Apply(time >= duration ? 1 : Evaluate(time / duration));
        }

        internal virtual void Rewind() => m_Apply?.Invoke(0);

        internal void Update(float deltaTime)
        {
            m_Time += deltaTime;
            if (m_Time < m_Delay) return;
            Goto(m_Time - m_Delay);
            if (m_Time - m_Delay < duration) return;
            if (m_Loops < 0 || --m_Loops > 0)
            {
                Rewind();
                m_Time -= duration;
            }
            else
            {
                active = false;
                m_OnComplete?.Invoke();
            }
        }

        float Evaluate(float p)
        {
            switch (m_Ease)
            {
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.OutBack: return 1 - InBack(1 - p);
                case Ease.InBack: return InBack(p);
                case Ease.InOutSine: return (float)(1 - Math.Cos(p * Math.PI)) / 2;
                default: return p;
            }
        }

        static float InBack(float p) => 2.70158f * p * p * p - 1.70158f * p * p;
    }

    public class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> m_Tweens = new();

        internal Sequence() : base(null, 0, null) { }

        /// <summary>
        /// An appended tween is driven only through Goto, so its own OnComplete never fires here,
        /// unlike DOTween, which still calls a nested tween's callbacks.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            s_Running.Remove(tween);
            m_Tweens.Add((duration, tween));
            duration += tween.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        /// <summary>
        /// The sequence's own ease is never applied, because this Goto skips Evaluate, unlike
        /// DOTween, which eases the whole sequence timeline.
        /// </summary>
        internal override void Goto(float time)
        {
            foreach (var (start, tween) in m_Tweens)
            {
                if (time >= start) tween.Goto(time - start);
            }
        }

        internal override void Rewind()
        {
            for (int i = m_Tweens.Count - 1; i >= 0; i--) m_Tweens[i].tween.Rewind();
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            foreach (var tween in Tween.s_Running.ToArray())
            {
                if (tween.active) tween.Update(Time.deltaTime);
            }
            Tween.s_Running.RemoveAll(t => !t.active);
        }
    }

    public static class TweenExtensions
    {
        static Tween To(object target, float duration, Func<float> get, Action<float> set, float to) =>
            new Tween(target, duration, () =>
            {
                float from = get();
                return p => set(from + (to - from) * p);
            });

        public static Tween DOAnchorPosX(this RectTransform t, float x, float duration) =>
            To(t, duration, () => t.anchoredPosition.x, v => t.anchoredPosition.x = v, x);

        public static Tween DOAnchorPosY(this RectTransform t, float y, float duration) =>
            To(t, duration, () => t.anchoredPosition.y, v => t.anchoredPosition.y = v, y);

        public static Tween DOFade(this Image image, float alpha, float duration) =>
            To(image, duration, () => image.color.a, v => image.color.a = v, alpha);

        public static Tween DOMove(this Transform t, Vector3 to, float duration) =>
            new Tween(t, duration, () =>
            {
                Vector3 from = t.position;
                return p => t.position = new Vector3(from.x + (to.x - from.x) * p, from.y + (to.y - from.y) * p, from.z + (to.z - from.z) * p);
            });

        public static void DOKill(this Component target) => Tween.s_Running.ForEach(t => t.active &= t.target != target);

        public static void Kill(this Tween tween, bool complete = false)
        {
            if (tween == null) return;
            // Completing here jumps to the end values but skips OnComplete, unlike DOTween, whose
            // Kill(true) completes the tween and fires that callback.
            if (complete && tween.active) tween.Goto(tween.duration);
            tween.active = false;
        }
    }
}
