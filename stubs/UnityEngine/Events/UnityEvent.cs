// Stand-in for UnityEngine.Events' UnityEvent and UnityAction (engine not available outside Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> _persistent; // copied by Instantiate, as Unity keeps persistent calls serialized
        [NonSerialized] private List<Delegate> _calls;

        protected List<Delegate> Persistent => _persistent ??= new List<Delegate>();
        protected List<Delegate> Calls => _calls ??= new List<Delegate>();

        public int GetPersistentEventCount() => Persistent.Count;
        public void RemoveAllListeners() => Calls.Clear();

        protected Delegate[] AllCalls()
        {
            var all = new List<Delegate>(Persistent);
            all.AddRange(Calls);
            return all.ToArray();
        }
    }

    // AddPersistentListener is stand-in only: it wires a call as a scene or prefab would (the editor's UnityEventTools does it in Unity).
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Calls.Add(call);
        public void AddPersistentListener(UnityAction call) => Persistent.Add(call);
        public void Invoke()
        {
            foreach (var d in AllCalls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Calls.Add(call);
        public void AddPersistentListener(UnityAction<T0> call) => Persistent.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var d in AllCalls()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddPersistentListener(UnityAction<T0, T1> call) => Persistent.Add(call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var d in AllCalls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
