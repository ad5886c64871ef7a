// Stand-in for Unity's Animator (Mecanim): controllers with clips, parameters and states, triggers, StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public partial class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public partial struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly float stateLength;
        readonly float time;
        readonly bool looping;
        readonly float stateSpeed;

        internal AnimatorStateInfo(string stateName, float stateLength, float time, bool looping, float stateSpeed)
        {
            this.stateName = stateName;
            this.stateLength = stateLength;
            this.time = time;
            this.looping = looping;
            this.stateSpeed = stateSpeed;
        }

        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == "Base Layer." + stateName);
        }

        public int fullPathHash { get { return stateName == null ? 0 : Animator.StringToHash("Base Layer." + stateName); } }
        public int shortNameHash { get { return stateName == null ? 0 : Animator.StringToHash(stateName); } }
        public int nameHash { get { return fullPathHash; } }
        public float normalizedTime { get { return stateLength > 0 ? time / stateLength : 0; } }
        public float length { get { return stateLength; } }
        public bool loop { get { return looping; } }
        public float speed { get { return stateSpeed; } }
    }

    public abstract partial class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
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

    // The controller as the host describes it: clips (a state each), named states, parameters,
    // trigger -> state transitions from any state, the entry state and the behaviours.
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
        internal string entryState;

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
            return AddClip(new AnimationClip(clipName, length), loop, next);
        }

        public AnimatorController AddClip(AnimationClip clip, bool loop = false, string next = null)
        {
            clips.Add(clip);
            return AddState(clip.name, clip.length, loop, next);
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
            if (entryState == null)
            {
                entryState = stateName;
            }
            return this;
        }

        public AnimatorController AddParameter(string parameterName, AnimatorControllerParameterType type)
        {
            if (FindParameter(parameterName) == null)
            {
                AnimatorControllerParameter p = new AnimatorControllerParameter();
                p.name = parameterName;
                p.type = type;
                parameters.Add(p);
            }
            return this;
        }

        // A trigger parameter (in the order added) and, when a state is given, its transition.
        public AnimatorController AddTrigger(string trigger, string toState = null)
        {
            AddParameter(trigger, AnimatorControllerParameterType.Trigger);
            if (toState != null)
            {
                transitions[trigger] = toState;
            }
            return this;
        }

        public AnimatorController SetEntryState(string stateName)
        {
            entryState = stateName;
            return this;
        }

        public AnimatorController AddBehaviour(StateMachineBehaviour behaviour)
        {
            behaviours.Add(behaviour);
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
            foreach (State s in states)
            {
                if (s.name == stateName || "Base Layer." + s.name == stateName)
                {
                    return s;
                }
            }
            return null;
        }

        internal AnimatorControllerParameter FindParameter(string parameterName)
        {
            foreach (AnimatorControllerParameter p in parameters)
            {
                if (p.name == parameterName)
                {
                    return p;
                }
            }
            return null;
        }
    }

    public partial class Animator : Behaviour
    {
        static readonly List<Animator> all = new List<Animator>();

        RuntimeAnimatorController controller;
        AnimatorController.State state;
        float stateTime;
        string pendingPlay;
        float pendingTime;
        bool wasActive;
        List<string> triggers = new List<string>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1;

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
            floats = new Dictionary<string, float>(floats);
            ints = new Dictionary<string, int>(ints);
            bools = new Dictionary<string, bool>(bools);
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
                floats.Clear();
                ints.Clear();
                bools.Clear();
            }
        }

        AnimatorController Ctl { get { return controller as AnimatorController; } }

        public AnimatorControllerParameter[] parameters
        {
            get { return Ctl != null ? Ctl.parameters.ToArray() : new AnimatorControllerParameter[0]; }
        }

        public int parameterCount { get { return parameters.Length; } }

        // Host view: the state the animator is in (null before its first animation step).
        public string currentStateName { get { return state != null ? state.name : null; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name)
                {
                    h = (h ^ c) * 16777619;
                }
                return (int)h;
            }
        }

        AnimatorControllerParameter Param(string name, AnimatorControllerParameterType type)
        {
            AnimatorControllerParameter p = Ctl != null ? Ctl.FindParameter(name) : null;
            if (p == null || p.type != type)
            {
                Debug.LogWarning("Parameter '" + name + "' does not exist.");
                return null;
            }
            return p;
        }

        public void SetTrigger(string name)
        {
            if (Param(name, AnimatorControllerParameterType.Trigger) != null && !triggers.Contains(name))
            {
                triggers.Add(name);
            }
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            if (Param(name, AnimatorControllerParameterType.Bool) != null)
            {
                bools[name] = value;
            }
        }

        public bool GetBool(string name)
        {
            bool v;
            AnimatorControllerParameter p = Param(name, AnimatorControllerParameterType.Bool);
            return bools.TryGetValue(name, out v) ? v : p != null && p.defaultBool;
        }

        public void SetFloat(string name, float value)
        {
            if (Param(name, AnimatorControllerParameterType.Float) != null)
            {
                floats[name] = value;
            }
        }

        public float GetFloat(string name)
        {
            float v;
            AnimatorControllerParameter p = Param(name, AnimatorControllerParameterType.Float);
            return floats.TryGetValue(name, out v) ? v : p != null ? p.defaultFloat : 0;
        }

        public void SetInteger(string name, int value)
        {
            if (Param(name, AnimatorControllerParameterType.Int) != null)
            {
                ints[name] = value;
            }
        }

        public int GetInteger(string name)
        {
            int v;
            AnimatorControllerParameter p = Param(name, AnimatorControllerParameterType.Int);
            return ints.TryGetValue(name, out v) ? v : p != null ? p.defaultInt : 0;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            pendingPlay = stateName;
            pendingTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info();
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> result = new List<T>();
            if (Ctl != null)
            {
                foreach (StateMachineBehaviour b in Ctl.behaviours)
                {
                    if (b is T)
                    {
                        result.Add((T)b);
                    }
                }
            }
            return result.ToArray();
        }

        AnimatorStateInfo Info()
        {
            if (state == null)
            {
                return new AnimatorStateInfo(null, 0, 0, false, speed);
            }
            return new AnimatorStateInfo(state.name, state.length, stateTime, state.loop, speed);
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

        void Step()
        {
            AnimatorController ctl = Ctl;
            if (ctl == null || !isActiveAndEnabled)
            {
                wasActive = false;
                return;
            }
            if (!wasActive)
            {
                wasActive = true;
                state = null;
                if (pendingPlay == null && ctl.entryState != null)
                {
                    Enter(ctl, ctl.entryState, 0);
                }
            }
            else if (state != null)
            {
                stateTime += Time.deltaTime * speed;
            }

            if (pendingPlay != null)
            {
                string target = pendingPlay;
                pendingPlay = null;
                if (ctl.FindState(target) == null)
                {
                    Debug.LogWarning("Animator.GotoState: State could not be found");
                }
                else
                {
                    Enter(ctl, target, pendingTime);
                }
                return;
            }
            foreach (string trigger in triggers)
            {
                string target;
                if (ctl.transitions.TryGetValue(trigger, out target) && ctl.FindState(target) != null)
                {
                    triggers.Remove(trigger);
                    Enter(ctl, target, 0);
                    return;
                }
            }
            if (state != null && !state.loop && state.next != null && stateTime >= state.length)
            {
                Enter(ctl, state.next, 0);
            }
        }

        void Enter(AnimatorController ctl, string stateName, float normalizedTime)
        {
            AnimatorController.State target = ctl.FindState(stateName);
            if (target == null)
            {
                return;
            }
            if (state != null)
            {
                AnimatorStateInfo old = Info();
                foreach (StateMachineBehaviour b in ctl.behaviours.ToArray())
                {
                    Call(() => b.OnStateExit(this, old, 0));
                }
            }
            state = target;
            stateTime = normalizedTime * target.length;
            Debug.Log("animator " + name + " enters " + target.name);
            AnimatorStateInfo info = Info();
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
