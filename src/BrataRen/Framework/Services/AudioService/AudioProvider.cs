/*
 * Loads the AudioData asset and creates one AudioSource object in Awake, reading the saved mute
 * flag; PlayEffect looks up clips by name and plays them as one-shots on that source.
 */
using UnityEngine;

namespace BrataRen.Framework.Services.AudioService
{
    /// <summary>
    /// Plays the named effects of the AudioData asset on one AudioSource; the mute state is saved.
    /// </summary>
    public class AudioProvider : IAudio
    {
        private const string AUDIO_DATA_PATH = "AudioData";
        private const string MUTED_KEY = "muted";

        private AudioData audioData;
        private AudioSource audioSource;
        private bool isMuted;

        public void Awake()
        {
            audioData = Resources.Load<AudioData>(AUDIO_DATA_PATH);
            audioSource = new GameObject("Audio").AddComponent<AudioSource>();
            isMuted = GameServices.DB.GetBool(MUTED_KEY, false);
        }

        public void Start()
        {
        }

        public void Destroy()
        {
        }

        public void PlayEffect(string effect, float volume = 1f, float pitch = 1f, bool isLoop = false)
        {
            AudioClip clip = audioData.GetEffectClip(effect);
            // Returns without sound when muted or when the name has no clip; this check is what
            // silences effects after a saved mute is loaded.
            if (isMuted || clip == null)
            {
                return;
            }
            // Pitch is set on the single shared source, so it also applies to clips still playing
            // from it.
            audioSource.pitch = pitch;
            audioSource.PlayOneShot(clip, volume);
        }

        public bool IsMuted()
        {
            return isMuted;
        }

        public void ToggleAudio()
        {
            isMuted = !isMuted;
            audioSource.mute = isMuted;
            GameServices.DB.SetBool(MUTED_KEY, isMuted, true);
        }
    }
}
