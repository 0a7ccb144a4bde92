// Stand-in for Unity's API: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>), runtime listeners only.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized data: Instantiate does not copy them, as in Unity. The array is
        // replaced, never changed in place, so an Invoke runs the listeners it started with.
        [System.NonSerialized]
        private System.Delegate[] m_Calls;

        protected void AddCall(System.Delegate call)
        {
            List<System.Delegate> calls = new List<System.Delegate>(Calls());
            calls.Add(call);
            m_Calls = calls.ToArray();
        }

        protected void RemoveCall(System.Delegate call)
        {
            List<System.Delegate> calls = new List<System.Delegate>(Calls());
            calls.Remove(call);
            m_Calls = calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Calls = null;
        }

        protected System.Delegate[] Calls()
        {
            return m_Calls ?? new System.Delegate[0];
        }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate d in Calls())
            {
                ((UnityAction)d)();
            }
        }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate d in Calls())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
