// Stand-in for the Unity engine's audio types (UnityEngine): AudioSource, AudioListener, AudioClip; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
