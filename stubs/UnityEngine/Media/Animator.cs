// Stand-in for Unity's Animator (Mecanim): controllers with clips, trigger parameters and states, StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    public partial struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == "Base Layer." + stateName);
        }
    }

    public abstract partial class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public partial class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> clips = new List<AnimationClip>();

        public AnimationClip[] animationClips { get { return clips.ToArray(); } }
    }

    // The controller as the host describes it: clips (a state each), named states, trigger
    // parameters with their transitions from any state, the entry state (the first added) and the behaviours.
    public partial class AnimatorController : RuntimeAnimatorController
    {
        internal sealed class State
        {
            public string name;
            public float length;
            public bool loop;
            public string next;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
        internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public AnimatorController()
        {
        }

        public AnimatorController(string name)
        {
            this.name = name;
        }

        // A clip and its state. A state that does not loop goes to `next` (if any) when it ends.
        public AnimatorController AddClip(string clipName, float length, bool loop = false, string next = null)
        {
            clips.Add(new AnimationClip(clipName, length));
            return AddState(clipName, length, loop, next);
        }

        // A named state with no clip of its own (e.g. "start").
        public AnimatorController AddState(string stateName, float length = 1f, bool loop = false, string next = null)
        {
            State s = FindState(stateName);
            if (s == null)
            {
                s = new State();
                s.name = stateName;
                states.Add(s);
            }
            s.length = length;
            s.loop = loop;
            s.next = next;
            return this;
        }

        // A trigger parameter (in the order added) and its transition to a state.
        public AnimatorController AddTrigger(string trigger, string toState)
        {
            if (!transitions.ContainsKey(trigger))
            {
                AnimatorControllerParameter p = new AnimatorControllerParameter();
                p.name = trigger;
                parameters.Add(p);
            }
            transitions[trigger] = toState;
            return this;
        }

        public T AddBehaviour<T>() where T : StateMachineBehaviour, new()
        {
            T b = new T();
            behaviours.Add(b);
            return b;
        }

        internal State FindState(string stateName)
        {
            return states.Find(s => s.name == stateName);
        }
    }

    public partial class Animator : Behaviour
    {
        static readonly List<Animator> all = new List<Animator>();

        RuntimeAnimatorController controller;
        AnimatorController.State state;
        float stateTime;
        bool wasActive;
        List<string> triggers = new List<string>();

        static Animator()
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
            triggers = new List<string>(triggers);
            wasActive = false;
            state = null;
            if (!all.Contains(this))
            {
                all.Add(this);
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                state = null;
                stateTime = 0;
                wasActive = false;
                triggers.Clear();
            }
        }

        AnimatorController Ctl { get { return controller as AnimatorController; } }

        /// <summary>
        /// Only trigger parameters exist in this stub; Unity also has float, int and bool
        /// parameters.
        /// </summary>
        public AnimatorControllerParameter[] parameters
        {
            get { return Ctl != null ? Ctl.parameters.ToArray() : new AnimatorControllerParameter[0]; }
        }

        // Host view: the state the animator is in (null before its first animation step).
        public string currentStateName { get { return state != null ? state.name : null; } }

        public void SetTrigger(string name)
        {
            if (Ctl == null || !Ctl.transitions.ContainsKey(name))
            {
                Debug.LogWarning("Parameter '" + name + "' does not exist.");
            }
            else if (!triggers.Contains(name))
            {
                triggers.Add(name);
            }
        }

        static void StepAll()
        {
            foreach (Animator a in all.ToArray())
            {
                if (a.destroyed)
                {
                    all.Remove(a);
                    continue;
                }
                a.Step();
            }
        }

        // Entry state when it becomes active, then the first set trigger's state, else a finished state's next.
        void Step()
        {
            AnimatorController ctl = Ctl;
            if (ctl == null || !isActiveAndEnabled)
            {
                wasActive = false;
                return;
            }
            // The entry state is entered on the first animation step after becoming active, not at
            // once when enabled as in Unity.
            if (!wasActive)
            {
                wasActive = true;
                state = null;
                if (ctl.states.Count > 0)
                {
                    Enter(ctl, ctl.states[0].name);
                }
            }
            else if (state != null)
            {
                stateTime += Time.deltaTime;
            }

            // Transitions are instant, from any state, with no conditions, exit time or blending;
            // behaviours always see layer 0.
            foreach (string trigger in triggers)
            {
                string target = ctl.transitions[trigger];
                if (ctl.FindState(target) != null)
                {
                    triggers.Remove(trigger);
                    Enter(ctl, target);
                    return;
                }
            }
            if (state != null && !state.loop && state.next != null && stateTime >= state.length)
            {
                Enter(ctl, state.next);
            }
        }

        void Enter(AnimatorController ctl, string stateName)
        {
            AnimatorController.State target = ctl.FindState(stateName);
            if (target == null)
            {
                return;
            }
            if (state != null)
            {
                AnimatorStateInfo old = new AnimatorStateInfo(state.name);
                foreach (StateMachineBehaviour b in ctl.behaviours.ToArray())
                {
                    Call(() => b.OnStateExit(this, old, 0));
                }
            }
            state = target;
            stateTime = 0;
            Debug.Log("animator " + name + " enters " + target.name);
            AnimatorStateInfo info = new AnimatorStateInfo(target.name);
            foreach (StateMachineBehaviour b in ctl.behaviours.ToArray())
            {
                Call(() => b.OnStateEnter(this, info, 0));
            }
        }

        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
