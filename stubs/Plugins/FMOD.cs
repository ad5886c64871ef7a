// Stand-in for FMOD Studio's Unity emitter: Play and Stop log the event and keep whether it plays.
using UnityEngine;

namespace FMODUnity
{
    public partial class StudioEventEmitter : MonoBehaviour
    {
        public string Event = string.Empty;

        bool playing;

        public void Play()
        {
            playing = true;
            Debug.Log("FMOD play " + Event);
        }

        public void Stop()
        {
            if (!playing)
            {
                return;
            }
            playing = false;
            Debug.Log("FMOD stop " + Event);
        }

        public bool IsPlaying()
        {
            return playing;
        }

        void OnDestroy()
        {
            playing = false;
        }
    }
}
