// Stand-in for UnityEngine's MonoBehaviour (engine not available outside Unity): messages, coroutines, invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Running;
        internal bool m_Started;

        internal override void EnabledChanged()
        {
            if (m_Destroyed || !m_Awoken || !m_GameObject.activeInHierarchy) return;
            if (m_Enabled && !m_Running)
            {
                m_Running = true;
                Lifecycle.Send(this, "OnEnable");
            }
            else if (!m_Enabled && m_Running)
            {
                m_Running = false;
                Lifecycle.Send(this, "OnDisable");
            }
        }

        internal void AwakeAndEnable()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Lifecycle.Send(this, "Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
            }
            if (m_Enabled && !m_Running)
            {
                m_Running = true;
                Lifecycle.Send(this, "OnEnable");
            }
        }

        internal void Disable()
        {
            if (m_Running)
            {
                m_Running = false;
                Lifecycle.Send(this, "OnDisable");
            }
            Host.StopCoroutines(this, null, null);
        }

        internal void CallOnDestroy()
        {
            if (m_Running)
            {
                m_Running = false;
                Lifecycle.Send(this, "OnDisable");
            }
            Host.StopCoroutines(this, null, null);
            Host.CancelInvokes(this, null);
            if (m_Awoken) Lifecycle.Send(this, "OnDestroy");
        }

        internal override void DestroyComponent()
        {
            if (m_Destroyed) return;
            CallOnDestroy();
            base.DestroyComponent();
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMessage(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Host.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Host.StopCoroutines(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null) Host.StopCoroutines(this, routine, null);
        }

        public void StopCoroutine(string methodName) => Host.StopCoroutines(this, null, methodName ?? "");

        public void StopAllCoroutines() => Host.StopCoroutines(this, null, null);

        // ---- invokes ----

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            Host.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() => Host.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvokes(this, methodName ?? "");
        public bool IsInvoking() => Host.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName ?? "");

        public static void print(object message) => Debug.Log(message);
    }

    // Finds and calls the message methods (Awake, Update, ...) that a behaviour declares, at any access level.
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            s_Cache[(type, name)] = found;
            return found;
        }

        // A message with no parameter, or with one parameter that takes the value.
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            MethodInfo none = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                    if (ps.Length == 0 && none == null) none = m;
                }
            }
            return none;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void Send(object target, string message)
        {
            MethodInfo m = Find(target.GetType(), message);
            if (m == null) return;
            object result = Call(target, m, null);
            // Any message whose method returns an IEnumerator is run as a coroutine here,
            // including Awake and Update, while Unity lets only Start and certain event messages
            // be coroutines.
            if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                Host.StartCoroutine(mb, routine, null);
        }

        internal static void Send(object target, string message, object arg)
        {
            MethodInfo m = FindMessage(target.GetType(), message, arg);
            if (m != null) Call(target, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        internal static void Added(GameObject go, MonoBehaviour mb)
        {
            if (Host.s_DeferDepth > 0) Host.s_Deferred.Add(go);
            else if (go.activeInHierarchy) mb.AwakeAndEnable();
        }

        internal static void ActivateTree(GameObject go)
        {
            if (Host.s_DeferDepth > 0)
            {
                Host.s_Deferred.Add(go);
                return;
            }
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.AwakeAndEnable();
                if (!go.activeInHierarchy) return;
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (ReferenceEquals(child.m_Parent, go.m_Transform)) ActivateTree(child.m_GameObject);
        }

        // OnDisable for each running behaviour in the part of the tree that was active, parents first.
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) mb.Disable();
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }
}
