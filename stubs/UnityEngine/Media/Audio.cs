// Stand-in for Unity's AudioSource and AudioClip: plain objects that log what they play and stay playing for the clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; set; }
    }

    public partial class AudioSource : Behaviour
    {
        static readonly List<AudioSource> sounding = new List<AudioSource>();

        bool playing;
        double endTime;
        double oneShotEnd;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;

        static AudioSource()
        {
            Engine.EndOfFrame += CheckDisabled;
            Engine.Resetting += () => sounding.Clear();
        }

        // As in Unity, a source that is disabled or deactivated stops.
        static void CheckDisabled()
        {
            foreach (AudioSource s in sounding.ToArray())
            {
                if (!s.isActiveAndEnabled)
                {
                    s.Halt();
                }
                else if (!s.isPlaying)
                {
                    sounding.Remove(s);
                }
            }
        }

        protected internal override void OnCloned(Object original)
        {
            playing = false;
            oneShotEnd = 0;
        }

        void Halt()
        {
            playing = false;
            oneShotEnd = 0;
            sounding.Remove(this);
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    Halt();
                    return false;
                }
                double now = Time.timeAsDouble;
                return (playing && (loop || now < endTime)) || now < oneShotEnd;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip == null)
            {
                return;
            }
            playing = true;
            endTime = Time.timeAsDouble + Duration(clip);
            Listen();
            Debug.Log("play " + clip.name);
        }

        public void Stop()
        {
            if (isPlaying && clip != null)
            {
                Debug.Log("stop " + clip.name);
            }
            Halt();
        }

        void Listen()
        {
            if (!sounding.Contains(this))
            {
                sounding.Add(this);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1);
        }

        /// <summary>
        /// The volume scale is not used, since nothing is mixed; Unity applies it to the loudness
        /// of the one-shot.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            double end = Time.timeAsDouble + Duration(clip);
            if (end > oneShotEnd)
            {
                oneShotEnd = end;
            }
            Listen();
            Debug.Log("play " + clip.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1);
        }

        /// <summary>
        /// This only logs the clip name. Unity creates a temporary game object with its own source
        /// at the position; this stub does not.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip != null)
            {
                Debug.Log("play " + clip.name);
            }
        }

        static double Duration(AudioClip c)
        {
            return c.length;
        }
    }
}
