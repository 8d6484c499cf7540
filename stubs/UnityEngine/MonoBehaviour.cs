// Stand-in for UnityEngine.Behaviour/MonoBehaviour, the yield instructions, and the engine's message and coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                GameObject go = m_GameObject;
                if (go is null || m_Destroyed || !m_Awoken || !go.activeInHierarchy) return;
                if (value && !m_EnabledCalled)
                {
                    m_EnabledCalled = true;
                    Messages.Send(this, "OnEnable");
                }
                else if (!value && m_EnabledCalled)
                {
                    m_EnabledCalled = false;
                    Messages.Send(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject is not null && m_GameObject.activeInHierarchy; }
        }

        internal override bool IsEnabledFlag { get { return m_Enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartByName(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartByName(methodName, new[] { value });
        }

        Coroutine StartByName(string methodName, object[] args)
        {
            if (Messages.Find(GetType(), methodName, args == null ? 0 : 1) == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            Messages.Send(this, methodName, args, out object result);
            IEnumerator routine = result as IEnumerator;
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null && ReferenceEquals(routine.m_Owner, this)) routine.Finish(false);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Coroutines.s_Active.ToArray())
                if (ReferenceEquals(co.m_Owner, this) && co.m_MethodName == methodName) co.Finish(false);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Invokes.s_Pending.Add(new Invokes.Entry { owner = this, name = methodName, due = Time.s_Time + time, frame = Time.s_FrameCount });
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.s_Pending.RemoveAll(e => ReferenceEquals(e.owner, this) && e.name == methodName);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Nested, Poll }

        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        bool m_Running;
        internal Wait m_Wait;
        internal int m_WaitFrame;
        internal int m_WaitSeq;
        internal float m_ResumeAt;
        internal Coroutine m_WaitCo;
        internal object m_WaitPoll;
        internal List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_MethodName = methodName;
            m_Stack.Add(routine);
        }

        // Runs until the next yield that waits; a yielded IEnumerator runs nested, in place.
        internal void Advance()
        {
            if (m_Running) return;
            m_Running = true;
            m_Wait = Wait.None;
            try
            {
                while (!m_Done)
                {
                    if (m_Owner.m_Destroyed)
                    {
                        Finish(false);
                        return;
                    }
                    IEnumerator top = m_Stack[m_Stack.Count - 1];
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Host.ReportException(e);
                        Finish(true);
                        return;
                    }
                    if (m_Done) return;
                    if (!moved)
                    {
                        m_Stack.RemoveAt(m_Stack.Count - 1);
                        if (m_Stack.Count == 0)
                        {
                            Finish(true);
                            return;
                        }
                        continue;
                    }
                    if (SetWait(top.Current)) return;
                }
            }
            finally
            {
                m_Running = false;
            }
        }

        bool SetWait(object y)
        {
            m_WaitFrame = Time.s_FrameCount;
            m_WaitSeq = ++Coroutines.s_Seq;
            switch (y)
            {
                case null:
                // WaitForFixedUpdate is treated like yield null. The coroutine resumes in the next
                // frame's pass after Update, whereas Unity resumes it after the next FixedUpdate
                // step, which can run several times in a frame or not at all.
                case WaitForFixedUpdate _:
                    m_Wait = Wait.NextFrame;
                    return true;
                case WaitForSeconds ws:
                    m_Wait = Wait.Seconds;
                    m_ResumeAt = Time.s_Time + ws.m_Seconds;
                    return true;
                case WaitForEndOfFrame _:
                    m_Wait = Wait.EndOfFrame;
                    return true;
                case Coroutine co:
                    if (co.m_Done) return false;
                    m_Wait = Wait.Nested;
                    m_WaitCo = co;
                    (co.m_Waiters ??= new List<Coroutine>()).Add(this);
                    return true;
                case IEnumerator nested:
                    m_Stack.Add(nested);
                    return false;
            }
            // Any other yielded object that has a public bool isDone is polled until that property
            // is true. Here this includes a game type of its own with such a property, whereas
            // Unity waits just one frame for objects it does not know. Objects without the
            // property wait one frame, as in Unity.
            m_Wait = Coroutines.IsDoneProperty(y.GetType()) != null ? Wait.Poll : Wait.NextFrame;
            m_WaitPoll = y;
            return true;
        }

        // Ends the coroutine; when it ran to its end, coroutines waiting on it go on at once.
        internal void Finish(bool resumeWaiters)
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
            Coroutines.s_Active.Remove(this);
            List<Coroutine> waiters = m_Waiters;
            m_Waiters = null;
            if (!resumeWaiters || waiters == null) return;
            foreach (Coroutine w in waiters)
                if (!w.m_Done && w.m_Wait == Wait.Nested && ReferenceEquals(w.m_WaitCo, this)) w.Advance();
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_Active = new List<Coroutine>();
        internal static int s_Seq;
        static readonly Dictionary<Type, PropertyInfo> s_IsDone = new Dictionary<Type, PropertyInfo>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.m_GameObject is null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_Active.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Active.ToArray())
                if (ReferenceEquals(co.m_Owner, owner)) co.Finish(false);
        }

        // Any yielded object with a public bool isDone (WWW, AsyncOperation) is waited on until done.
        internal static PropertyInfo IsDoneProperty(Type type)
        {
            if (!s_IsDone.TryGetValue(type, out PropertyInfo p))
            {
                p = type.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.PropertyType != typeof(bool)) p = null;
                s_IsDone[type] = p;
            }
            return p;
        }

        // After Update: null, WaitForSeconds, finished nested coroutines, isDone objects.
        internal static void RunFrame()
        {
            int frame = Time.s_FrameCount;
            foreach (Coroutine co in s_Active.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed)
                {
                    co.Finish(false);
                    continue;
                }
                bool ready;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.NextFrame: ready = co.m_WaitFrame < frame; break;
                    case Coroutine.Wait.Seconds: ready = co.m_WaitFrame < frame && Time.s_Time >= co.m_ResumeAt; break;
                    case Coroutine.Wait.Nested: ready = co.m_WaitCo.m_Done; break;
                    case Coroutine.Wait.Poll: ready = co.m_WaitFrame < frame && PollDone(co.m_WaitPoll); break;
                    default: ready = false; break;
                }
                if (ready) co.Advance();
            }
        }

        static bool PollDone(object o)
        {
            try
            {
                return (bool)IsDoneProperty(o.GetType()).GetValue(o);
            }
            catch (Exception e)
            {
                Host.ReportException(e);
                return true;
            }
        }

        // After LateUpdate: WaitForEndOfFrame yielded before this point of the frame.
        internal static void RunEndOfFrame()
        {
            int seq = s_Seq;
            foreach (Coroutine co in s_Active.ToArray())
                if (!co.m_Done && co.m_Wait == Coroutine.Wait.EndOfFrame && co.m_WaitSeq <= seq) co.Advance();
        }
    }

    internal static class Invokes
    {
        internal sealed class Entry
        {
            public MonoBehaviour owner;
            public string name;
            public float due;
            public int frame;
        }

        internal static readonly List<Entry> s_Pending = new List<Entry>();

        internal static void Run()
        {
            foreach (Entry e in s_Pending.ToArray())
            {
                if (e.owner.m_Destroyed)
                {
                    s_Pending.Remove(e);
                    continue;
                }
                if (e.frame >= Time.s_FrameCount || Time.s_Time < e.due) continue;
                s_Pending.Remove(e);
                if (!Messages.Send(e.owner, e.name))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
            }
        }
    }

    // Message methods are found by name as the engine does: any access, declared on the runtime type or
    // a base class below MonoBehaviour; the most derived declaration wins (virtual calls dispatch normally).
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            if (!s_Cache.TryGetValue(key, out MethodInfo m))
            {
                m = Search(type, name, argCount);
                if (m == null && argCount == 1) m = Search(type, name, 0);
                s_Cache[key] = m;
            }
            return m;
        }

        static MethodInfo Search(Type type, string name, int argCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) return m;
            }
            return null;
        }

        internal static bool Send(Object target, string name, params object[] args)
        {
            return Send(target, name, args, out object _);
        }

        // Calls the message if the target has it; exceptions are logged and kept in Host.Exceptions.
        internal static bool Send(Object target, string name, object[] args, out object result)
        {
            result = null;
            int count = args == null ? 0 : args.Length;
            MethodInfo m = Find(target.GetType(), name, count);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] callArgs = null;
            if (ps.Length == 1)
            {
                object a = args[0];
                Type pt = ps[0].ParameterType;
                if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
                if (a != null && !pt.IsInstanceOfType(a))
                {
                    Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the argument is a " + a.GetType().Name + ", not a " + pt.Name);
                    return true;
                }
                callArgs = new[] { a };
            }
            try
            {
                result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
            }
            catch (Exception e)
            {
                Host.ReportException(e);
            }
            return true;
        }
    }
}
