// Stands in for DOTween (DG.Tweening): a tween that moves one value from where it is when the tween
// starts to its end value over a duration of the engine's (scaled) time, along its ease, and calls
// its OnComplete callback when it gets there. The hidden manager (DOTweenComponent) steps it.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class Tweener
    {
        private readonly Func<Action<float>> start;
        private readonly Func<bool> targetAlive;
        private Action<float> apply;
        private readonly float duration;
        private float elapsed;
        private Ease ease = Ease.OutQuad;
        private TweenCallback onComplete;
        internal bool killed;

        /// <param name="start">Called when the tween starts: reads the start value and answers the
        /// action that sets the value at an eased fraction of the way (0 start, 1 end).</param>
        /// <param name="targetAlive">False once the object that the tween moves is destroyed.</param>
        internal Tweener(float duration, Func<Action<float>> start, Func<bool> targetAlive)
        {
            this.duration = duration;
            this.start = start;
            this.targetAlive = targetAlive;
            DOTweenComponent.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Stops the tween where it is; with complete, first moves it to its end and
        /// calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                elapsed = duration;
                Step(0f);
                return;
            }
            killed = true;
        }

        /// <summary>Advances the tween by deltaTime; at its end applies the end value, calls
        /// OnComplete and is done.</summary>
        internal void Step(float deltaTime)
        {
            if (killed)
            {
                return;
            }
            if (targetAlive != null && !targetAlive())
            {
                killed = true;
                return;
            }
            try
            {
                if (apply == null)
                {
                    apply = start();
                }
                elapsed += deltaTime;
                bool done = elapsed >= duration;
                apply(done ? 1f : EaseCurve.Evaluate(ease, elapsed / duration));
                if (!done)
                {
                    return;
                }
            }
            catch (Exception e)
            {
                // The value's owner went away under the tween: the tween ends quietly.
                Debug.LogWarning("DOTween: a tween's target failed, the tween is killed: " + e.Message);
                killed = true;
                return;
            }
            killed = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
