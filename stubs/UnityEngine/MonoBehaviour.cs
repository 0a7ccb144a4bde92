// Stand-in for Unity's engine API (MonoBehaviour, Coroutine, yield instructions): script messages are
// found by reflection (see Engine.Send); Invoke and coroutines run on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;   // Awake has run
        internal bool m_Live;     // OnEnable has run and OnDisable has not since
        internal bool m_Started;  // Start has run

        internal override void Attached() { Engine.Behaviours.Add(this); }
        internal override void Detached() { Engine.Behaviours.Remove(this); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Engine.Coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.Coroutines)
            {
                if (co.m_Owner == this && co.m_Routine == routine)
                {
                    co.m_Done = true;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.m_Done = true;
            }
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        // Calls the method (any visibility, no parameters) time seconds from now; it is dropped if this is destroyed.
        public void Invoke(string methodName, float time)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.Invokes.Add(new Engine.InvokeEntry { Owner = this, Method = m, Due = Engine.Now + time, Order = Engine.NextOrder++ });
        }

        public void CancelInvoke() { Engine.Invokes.RemoveAll(e => ReferenceEquals(e.Owner, this)); }
        public void CancelInvoke(string methodName) { Engine.Invokes.RemoveAll(e => ReferenceEquals(e.Owner, this) && e.Method.Name == methodName); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;         // what the innermost routine yielded last
        internal long m_WaitFrame;      // frame in which it yielded
        internal double m_WaitStart;    // game time at which it yielded
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

}
