// Stand-in for Unity's VideoPlayer (headless): stores the url, shows nothing.
namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public sealed class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        /// <summary>
        /// Play and Stop do nothing here; in Unity, Play starts playback and Stop halts it.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
    }
}
