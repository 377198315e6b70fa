// Stand-in for Unity's audio (headless): AudioSource and AudioClip store what is set; a one-shot prints the clip's name.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public void Play() { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (!mute) System.Console.WriteLine("[sound] " + clip.name); }
    }
}
