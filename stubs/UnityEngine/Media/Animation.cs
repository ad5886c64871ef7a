// Stand-in for Unity's AnimationClip and the legacy Animation component: plays clips in the animation step, fires their events, logs what it plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 5
    }

    public partial class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public AnimationState animationState { get; internal set; }
    }

    public partial class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get { return eventList.ToArray(); } }

        public void AddEvent(AnimationEvent evt)
        {
            eventList.Add(evt);
        }
    }

    public partial class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0; } }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public partial class Animation : Behaviour
    {
        static readonly List<Animation> all = new List<Animation>();

        List<AnimationState> states = new List<AnimationState>();
        List<AnimationState> queue = new List<AnimationState>();
        AnimationState playing;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        static Animation()
        {
            Engine.AnimationStep += StepAll;
            Engine.Resetting += () => all.Clear();
        }

        protected internal override void OnAdded()
        {
            all.Add(this);
        }

        protected internal override void OnCloned(Object original)
        {
            List<AnimationState> copies = new List<AnimationState>();
            foreach (AnimationState s in states)
            {
                AnimationState c = new AnimationState();
                c.name = s.name;
                c.clip = s.clip;
                c.speed = s.speed;
                c.wrapMode = s.wrapMode;
                copies.Add(c);
            }
            states = copies;
            queue = new List<AnimationState>();
            playing = null;
            if (!all.Contains(this))
            {
                all.Add(this);
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states)
                {
                    if (s.name == name)
                    {
                        return s;
                    }
                }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null)
            {
                s = new AnimationState();
                s.name = newName;
                states.Add(s);
            }
            s.clip = clip;
            s.wrapMode = clip.wrapMode;
            if (this.clip == null)
            {
                this.clip = clip;
            }
        }

        public bool isPlaying { get { return playing != null; } }

        public bool IsPlaying(string name)
        {
            return playing != null && playing.name == name;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            queue.Clear();
            Start(s);
            return true;
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f);
        }

        /// <summary>
        /// fadeLength is ignored; the clip starts at once with no blending.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public AnimationState CrossFadeQueued(string animation)
        {
            return CrossFadeQueued(animation, 0.3f);
        }

        /// <summary>
        /// fadeLength is ignored and nothing blends; PlayNow starts the clip at once, any other
        /// mode queues it behind the playing one.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue = QueueMode.CompleteOthers)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return null;
            }
            if (queue == QueueMode.PlayNow || playing == null)
            {
                Start(s);
            }
            else
            {
                this.queue.Add(s);
            }
            return s;
        }

        public void Stop()
        {
            if (playing != null)
            {
                playing.enabled = false;
            }
            playing = null;
            queue.Clear();
        }

        void Start(AnimationState s)
        {
            if (playing != null)
            {
                playing.enabled = false;
            }
            playing = s;
            s.time = 0;
            s.enabled = true;
            Debug.Log("animation " + name + " plays " + s.name);
        }

        static void StepAll()
        {
            foreach (Animation a in all.ToArray())
            {
                if (a.destroyed)
                {
                    all.Remove(a);
                    continue;
                }
                if (a.isActiveAndEnabled)
                {
                    a.Step();
                }
            }
        }

        /// <summary>
        /// Only the state's time advances and events fire; no curves are sampled, so nothing on the
        /// object moves.
        /// </summary>
        void Step()
        {
            AnimationState s = playing;
            if (s == null || s.clip == null)
            {
                return;
            }
            float from = s.time;
            float to = from + Time.deltaTime * s.speed;
            s.time = to;
            foreach (AnimationEvent e in s.clip.eventList.ToArray())
            {
                if (e.time >= from && e.time < to)
                {
                    e.animationState = s;
                    // A missing receiver is silently skipped here, where Unity reports an error
                    // for an event with no receiver.
                    gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
                }
            }
            WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            if (to < s.length || mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
            {
                if (mode == WrapMode.Loop && s.length > 0 && to >= s.length)
                {
                    s.time = to % s.length;
                }
                if (queue.Count == 0 || to < s.length)
                {
                    return;
                }
            }
            s.enabled = false;
            playing = null;
            if (queue.Count > 0)
            {
                AnimationState next = queue[0];
                queue.RemoveAt(0);
                Start(next);
            }
        }
    }
}
