// Stand-in for Unity's UnityEvent and UnityAction: listeners added in code, run in order by Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public partial class UnityEvent
    {
        private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        // Listeners added or removed while invoking take effect from the next Invoke, as in Unity.
        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }

        // A copy for a cloned component, so the clone's listeners are its own.
        internal void CopyListenersTo(UnityEvent other)
        {
            other.m_Calls = new List<UnityAction>(m_Calls);
        }
    }

    public partial class UnityEvent<T0>
    {
        private List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }

        internal void CopyListenersTo(UnityEvent<T0> other)
        {
            other.m_Calls = new List<UnityAction<T0>>(m_Calls);
        }
    }
}
