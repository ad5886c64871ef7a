// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: lookups, enabling, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [EngineState]
        internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }

        public override string name
        {
            get { return gameObjectValue != null ? gameObjectValue.name : base.name; }
            set
            {
                if (gameObjectValue != null)
                {
                    gameObjectValue.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        protected internal virtual void OnAdded()
        {
        }

        internal virtual void ResetEngineState()
        {
        }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            foreach (GameObject go in transform.Subtree())
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    result.AddRange(go.GetComponents<T>());
                }
            }
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    result.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return result.ToArray();
        }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }

        internal override void DestroyNow()
        {
            // A Transform is kept here without any message, whereas Unity logs an error when asked
            // to destroy one.
            if (destroyed || this is Transform)
            {
                return;
            }
            Behaviour b = this as Behaviour;
            if (b != null && b.isActiveAndEnabled)
            {
                Engine.CallDisable(b);
            }
            Engine.CallDestroy(this);
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        [EngineState]
        bool enabledValue = true;
        [EngineState]
        internal bool awoken;
        [EngineState]
        internal bool started;
        [EngineState]
        internal bool enableCalled;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !awoken)
                {
                    return;
                }
                if (value)
                {
                    Engine.CallEnable(this);
                }
                else
                {
                    Engine.CallDisable(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !destroyed && enabledValue && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal override void ResetEngineState()
        {
            awoken = false;
            started = false;
            enableCalled = false;
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        [EngineState]
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            coroutines = new List<Coroutine>();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutineNamed(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Engine.Invoke(this, methodName, value);
            IEnumerator routine = result as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutineNamed(routine, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.methodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.routine == routine)
                {
                    c.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, -1);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // Invoke and InvokeRepeating run as entries in the same coroutine list, so
            // StopAllCoroutines cancels them here too; in Unity it leaves pending Invoke calls
            // alone.
            Coroutine c = new Coroutine(this, InvokeRoutine(methodName, time, repeatRate), null);
            c.invokeName = methodName;
            coroutines.Add(c);
            c.Step();
        }

        IEnumerator InvokeRoutine(string methodName, float time, float repeatRate)
        {
            if (time > 0)
            {
                yield return new WaitForSeconds(time);
            }
            else
            {
                yield return null;
            }
            while (true)
            {
                Engine.Invoke(this, methodName, null);
                if (repeatRate < 0)
                {
                    yield break;
                }
                yield return new WaitForSeconds(repeatRate);
            }
        }

        public void CancelInvoke()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.invokeName != null)
                {
                    c.Stop();
                }
            }
        }

        public void CancelInvoke(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.invokeName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public bool IsInvoking(string methodName)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.invokeName == methodName && !c.done)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsInvoking()
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.invokeName != null && !c.done)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public partial class YieldInstruction
    {
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    // A running coroutine; nested routines wait on the coroutine they start.
    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal string invokeName;
        internal bool done;
        object waitingOn;
        double resumeTime;
        int yieldFrame;
        bool yieldedAtEnd;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal bool WaitsForEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (done)
            {
                return false;
            }
            object w = waitingOn;
            if (w is WaitForEndOfFrame)
            {
                return !yieldedAtEnd || Time.frameCount > yieldFrame;
            }
            if (Time.frameCount <= yieldFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.timeAsDouble + 1e-6 >= resumeTime;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            if (w is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)w).keepWaiting;
            }
            return true;
        }

        internal void Step()
        {
            if (done)
            {
                return;
            }
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            object w = routine.Current;
            yieldFrame = Time.frameCount;
            yieldedAtEnd = Engine.InEndOfFrame;
            if (w is WaitForSeconds)
            {
                resumeTime = Time.timeAsDouble + ((WaitForSeconds)w).seconds;
            }
            else if (w is IEnumerator && !(w is CustomYieldInstruction))
            {
                Coroutine nested = new Coroutine(owner, (IEnumerator)w, null);
                owner.coroutines.Add(nested);
                nested.Step();
                w = nested;
            }
            waitingOn = w;
        }
    }
}
