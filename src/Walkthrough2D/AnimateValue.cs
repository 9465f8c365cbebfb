using System;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// A value eased from its current value to a target over a time, a step each frame.
    /// </summary>
    public abstract class Animate<T>
    {
        protected T current;
        T start;
        T target;
        float duration;
        float elapsed;
        bool running;
        readonly Func<T, T, float, T> lerp;

        protected Animate(Func<T, T, float, T> lerp)
        {
            this.lerp = lerp;
        }

        public void Cancel()
        {
            running = false;
        }

        public void SetTarget(T value, float seconds)
        {
            start = current;
            target = value;
            duration = seconds;
            elapsed = 0f;
            running = true;
        }

        /// <summary>
        /// Advances by the frame's time; false once the target is reached or the easing is
        /// cancelled.
        /// </summary>
        public bool Update()
        {
            if (!running)
                return false;
            elapsed += Time.deltaTime;
            float t = duration > 0f ? elapsed / duration : 1f;
            current = lerp(start, target, t);
            running = t < 1f;
            return true;
        }
    }

    public class AnimateValue : Animate<float>
    {
        public AnimateValue() : base(Mathf.Lerp)
        {
        }

        public float mCurrentValue
        {
            get { return current; }
        }

        public void UpdateCurrentValue(float value)
        {
            current = value;
        }
    }

    public class AnimateVector : Animate<Vector3>
    {
        public AnimateVector() : base(Vector3.Lerp)
        {
        }

        public Vector3 GetCurrentValue()
        {
            return current;
        }

        public void UpdateCurrentVec(Vector3 value)
        {
            current = value;
        }
    }
}
