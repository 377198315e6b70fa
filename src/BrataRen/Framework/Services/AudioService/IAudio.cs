using BrataRen.Framework.Core.Service;
using BrataRen.Framework.Services.Audio;

namespace BrataRen.Framework.Services.AudioService
{
    /// <summary>
    /// Volume is linear, so 0.5 is half amplitude, about -6 dB.
    /// </summary>
    public interface IAudio : IProvider, IService
    {
        /// <summary>
        /// Plays a sound effect.
        /// </summary>
        /// <param name="effect">The audio clip name</param>
        /// <param name="volume">Volume level (linear)</param>
        /// <param name="pitch">Pitch level</param>
        /// <param name="isLoop">Looping set to true means the sound effect will loop until stopped.</param>
        void PlayEffect(string effect, float volume = 1f, float pitch = 1f, bool isLoop = false);
        
        /// <summary>
        /// Returns whether or not all audio is muted.
        /// </summary>
        bool IsMuted();

        /// <summary>
        /// Toggles audio on or off.
        /// </summary>
        void ToggleAudio();
    }
}
