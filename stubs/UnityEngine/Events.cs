// Stand-in for Unity's UnityEngine.Events (engine not rebuilt): events that keep a list of listeners and call them in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Keeps only listeners added from code; Unity's events also call persistent listeners set up
    /// in the Inspector, which neither event class here has.
    /// </summary>
    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }

        public void Invoke()
        {
            List<UnityAction> calls = new List<UnityAction>(m_listeners);
            for (int i = 0; i < calls.Count; i++)
            {
                calls[i]();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            List<UnityAction<T0>> calls = new List<UnityAction<T0>>(m_listeners);
            for (int i = 0; i < calls.Count; i++)
            {
                calls[i](arg0);
            }
        }
    }
}
