// Plain stand-in for the Unity engine written for this project: sound as silent holders.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1.0f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Playing lasts until Stop when looping; a one-off sound ends at once (clips have no length here).
        public bool isPlaying
        {
            get { return m_playing && loop; }
        }

        public void Play()
        {
            m_playing = true;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1.0f;
    }
}
