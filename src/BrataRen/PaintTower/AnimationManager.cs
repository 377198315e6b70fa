/*
 * Holds whether an animation is running and the duration to use, so other services can query both
 * and subscribe to running-state changes.
 */
using System;

namespace BrataRen.PaintTower
{
    using BrataRen.Framework.Services;

    public class AnimationManager : IService
    {
        #region MEMBERS

        private bool isAnimationRunning;
        private float animationDuration;

        public event Action<bool> OnAnimationStateChanged;

        #endregion

        #region FRAMEWORK METHODS

        public void Awake()
        {
            this.animationDuration = 0.5f;
        }

        #endregion

        #region ANIMATION OPERATIONS

        /// <summary>
        /// The event fires on every call, even when the value does not change, so listeners must
        /// tolerate repeats.
        /// </summary>
        public void SetAnimationRunningState(bool value)
        {
            this.isAnimationRunning = value;
            if (this.OnAnimationStateChanged != null)
            {
                this.OnAnimationStateChanged(this.isAnimationRunning);
            }
        }

        public bool IsAnimationRunning()
        {
            return this.isAnimationRunning;
        }

        public void SetAnimationDuration(float duration)
        {
            this.animationDuration = duration;
        }

        /// <summary>
        /// Returns 0.5 seconds after Awake until SetAnimationDuration stores another value.
        /// </summary>
        public float GetLastAnimationDuration()
        {
            return this.animationDuration;
        }

        #endregion

        #region UNUSED METHODS

        public void Destroy()
        {
        }

        public void Start()
        {
        }

        #endregion
    }
}
