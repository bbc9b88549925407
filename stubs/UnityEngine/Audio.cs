// Stand-in for Unity's audio: AudioClip, AudioSource and AudioListener. No sound is produced: a source
// counts as playing for the length of the clips it was asked to play. Unity itself is not on these machines.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        /// <summary>Length in seconds.</summary>
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        // Audio plays in real time, so the clock is the unscaled one.
        private bool clipPlaying;
        private float clipStart;
        private float oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>True while the clip from Play has not ended (a looping one until Pause) or a one-shot lasts.</summary>
        public bool isPlaying =>
            clipPlaying && clip != null && (loop || Time.unscaledTime < clipStart + clip.length) || Time.unscaledTime < oneShotEnd;

        public void Play()
        {
            clipPlaying = true;
            clipStart = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length);
        }

        public void Pause()
        {
            clipPlaying = false;
            oneShotEnd = float.NegativeInfinity;
        }

        /// <summary>Plays the clip once at the position (nothing to hear on this host).</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}
