// Stand-in for the Unity engine: MonoBehaviour, coroutines, Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            Coroutine c = new Coroutine(this, routine);
            Engine.StartRoutine(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            Coroutine c = new Coroutine(this, e);
            Engine.StartRoutine(c);
            return c;
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    /// <summary>
    /// Unlike Unity's Coroutine, this one does not derive from YieldInstruction and carries its own
    /// run state: the stack of nested routines, what it waits on and the frame of its last step.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal object m_wait;          // what the routine waits on
        internal int m_frame;            // frame of the last step (null resumes on a later frame)
        internal Coroutine(MonoBehaviour owner, IEnumerator e) { m_owner = owner; m_stack.Push(e); }
    }
}
