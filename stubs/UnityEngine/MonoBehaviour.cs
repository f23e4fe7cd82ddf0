// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, script messages found by reflection, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new ArgumentNullException("routine");
            if (m_Destroyed || !m_GameObject.m_InWorld || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            EngineHost.s_Routines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineHost.s_Routines)
                if (ReferenceEquals(co.m_Owner, this))
                    co.m_Done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// Unity's WaitUntil is a CustomYieldInstruction, so it is an IEnumerator that can also be
    /// passed to StartCoroutine; this one is a plain class that only Coroutine.Ready treats as a
    /// wait.
    /// </summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly IEnumerator m_Routine;
        object m_Wait;
        int m_YieldFrame;
        double m_ResumeAt;
        bool m_Running;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        // Whether the wait from the last yield is over (never in the frame of the yield).
        internal bool Ready()
        {
            if (m_Done || Time.frameCount <= m_YieldFrame)
                return false;
            switch (m_Wait)
            {
                case WaitForSeconds _:
                    return Time.s_Time >= m_ResumeAt;
                case WaitUntil until:
                    try
                    {
                        return until.m_Predicate();
                    }
                    catch (Exception ex)
                    {
                        EngineHost.ReportException(ex);
                        m_Done = true;
                        return false;
                    }
                case Coroutine nested:
                    return nested.m_Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;    // null or any plain value: next frame
            }
        }

        internal void Step()
        {
            if (m_Done || m_Running)
                return;
            bool more;
            m_Running = true;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception ex)
            {
                EngineHost.ReportException(ex);
                more = false;
            }
            m_Running = false;
            if (m_Done)
                return;
            if (!more)
            {
                m_Done = true;
                // Whoever waits on this one goes on in the same frame.
                foreach (Coroutine co in EngineHost.s_Routines.ToArray())
                    if (!co.m_Done && ReferenceEquals(co.m_Wait, this))
                        co.Step();
                return;
            }
            object current = m_Routine.Current;
            if (current is IEnumerator nested)
                current = m_Owner.StartCoroutine(nested);
            m_Wait = current;
            m_YieldFrame = Time.frameCount;
            if (current is WaitForSeconds wait)
                m_ResumeAt = Time.s_Time + wait.m_Seconds;
        }
    }

    // Script messages and the active/enabled/destroy life cycle.
    internal static class Lifecycle
    {
        // By reference: a destroyed Object equals null (and every other destroyed one).
        internal static void RemoveRef<T>(this List<T> list, T item) where T : class
        {
            int index = list.FindIndex(x => ReferenceEquals(x, item));
            if (index >= 0)
                list.RemoveAt(index);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The most-derived declaration of an instance method (public or not) with the given parameter count.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_Methods.TryGetValue(key, out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        // Calls a message; an exception is logged and kept in EngineHost.Errors, and the game goes on.
        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                EngineHost.ReportException(ex);
                return null;
            }
        }

        internal static void Send(Behaviour target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message, 0);
            if (method == null)
                return;
            object result = Invoke(method, target, null);
            if (message == "Start" && result is IEnumerator routine && target is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                mb.StartCoroutine(routine);
        }

        internal static void AwakeAndEnable(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.m_Enabled && !b.m_EnableSent && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableSent = true;
                Send(b, "OnEnable");
            }
        }

        // OnDisable once for a behaviour that had OnEnable.
        internal static void Disable(Behaviour b)
        {
            if (b.m_EnableSent)
            {
                b.m_EnableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go.m_InWorld || go.m_Destroyed)
                return;
            bool now = go.activeInHierarchy;
            if (!was && now)
                Activate(go);
            else if (was && !now)
                Deactivate(go);
        }

        // Awake/OnEnable for an object that became active in hierarchy, parents before children.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                    return;
                if (c is Behaviour b && !b.m_Destroyed)
                    AwakeAndEnable(b);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
                    Activate(child.m_GameObject);
        }

        // OnDisable and coroutine stop for an object that became inactive in hierarchy.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour b)
                    Disable(b);
            StopRoutines(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf)
                    Deactivate(child.m_GameObject);
        }

        internal static void StopRoutines(GameObject go)
        {
            foreach (Coroutine co in EngineHost.s_Routines)
                if (ReferenceEquals(co.m_Owner.m_GameObject, go))
                    co.m_Done = true;
        }

        // OnDisable, OnDestroy, then the children; afterwards everything compares equal to null.
        internal static void DestroyObject(GameObject go, bool callbacks)
        {
            if (go.m_Destroyed)
                return;
            if (callbacks)
            {
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Behaviour b)
                        Disable(b);
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed)
                        Send(b, "OnDestroy");
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                DestroyObject(child.m_GameObject, callbacks);
            StopRoutines(go);
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is Behaviour b)
                    EngineHost.s_Behaviours.RemoveRef(b);
            }
            if (!(go.transform.m_Parent is null))
                go.transform.m_Parent.m_Children.RemoveRef(go.transform);
            EngineHost.s_Objects.RemoveRef(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
                return;
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                return;
            }
            if (c is Behaviour b)
            {
                Disable(b);
                if (b is MonoBehaviour mb)
                    mb.StopAllCoroutines();
                if (b.m_Awoken)
                    Send(b, "OnDestroy");
                EngineHost.s_Behaviours.RemoveRef(b);
            }
            c.m_Destroyed = true;
            c.m_GameObject.m_Components.RemoveRef(c);
        }

        // Every MonoBehaviour on the object having the method (one optional argument) gets it.
        internal static void SendMessage(GameObject go, string methodName, bool hasArgument, object value)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed)
                    continue;
                object[] args = null;
                MethodInfo method = hasArgument ? FindMethod(mb.GetType(), methodName, 1) : null;
                if (method != null)
                {
                    Type parameterType = method.GetParameters()[0].ParameterType;
                    object arg = value;
                    if (arg != null && !parameterType.IsInstanceOfType(arg))
                    {
                        try
                        {
                            arg = parameterType.IsEnum ? Enum.Parse(parameterType, arg.ToString()) : Convert.ChangeType(arg, parameterType, CultureInfo.InvariantCulture);
                        }
                        catch (Exception ex)
                        {
                            EngineHost.ReportException(ex);
                            continue;
                        }
                    }
                    args = new object[] { arg };
                }
                else
                {
                    method = FindMethod(mb.GetType(), methodName, 0);
                }
                if (method == null)
                    continue;
                received = true;
                Invoke(method, mb, args);
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
