// Stand-in for UnityEngine's ScriptableObject (engine not available outside Unity).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Instance of " + type + " couldn't be created.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.m_Name = "";
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            Lifecycle.Send(this, "Awake");
            if (!m_Destroyed) Lifecycle.Send(this, "OnEnable");
        }

        internal void DestroyAsset()
        {
            if (m_Destroyed) return;
            Lifecycle.Send(this, "OnDisable");
            Lifecycle.Send(this, "OnDestroy");
            m_Destroyed = true;
        }
    }
}
