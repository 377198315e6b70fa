/*
 * Play-time clock kept as an accumulated total plus the moment the current running stretch began.
 * Start zeroes the total, pause adds the open stretch and stops counting, continue opens a new
 * stretch, and stop adds any open stretch and returns the total. Example: start at 10 s, pause at
 * 15 (total 5), continue at 20 and stop at 23 gives 8.
 */
using UnityEngine;

namespace BrataRen.PaintTower.Analytics
{
    /// <summary>
    /// Game duration in seconds of unscaled time, without the time spent paused.
    /// </summary>
    public class DurationManager
    {
        private DurationState state;
        private float duration;
        private float runningSince;

        public void StartDuration()
        {
            this.duration = 0f;
            this.runningSince = Time.unscaledTime;
            this.state = DurationState.RUNNING;
        }

        public float StopDuration()
        {
            if (this.state == DurationState.RUNNING)
            {
                this.duration += Time.unscaledTime - this.runningSince;
            }
            this.state = DurationState.STOPPED;
            return this.duration;
        }

        /// <summary>
        /// A pause caused by an ad keeps the game running.
        /// </summary>
        public void PauseDuration()
        {
            if (this.state == DurationState.RUNNING && !GameServices.AdManager.DidAdPaused())
            {
                this.duration += Time.unscaledTime - this.runningSince;
                this.state = DurationState.PAUSED;
            }
        }

        public void ContinueDuration()
        {
            // The ad-paused flag is cleared on every call, even when the clock was not paused.
            GameServices.AdManager.SetAdPaused(false);
            if (this.state == DurationState.PAUSED)
            {
                this.runningSince = Time.unscaledTime;
                this.state = DurationState.RUNNING;
            }
        }
    }
}
