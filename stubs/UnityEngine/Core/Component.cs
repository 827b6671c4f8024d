// Stand-in for UnityEngine's Component and Behaviour (engine not available outside Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject s_NextOwner;
        internal GameObject m_GameObject;

        /// <summary>
        /// In Unity a component made with new is not attached to any game object. Here it takes
        /// whatever owner s_NextOwner holds, then clears it. That owner is null unless AddComponent
        /// or the cloner set it just before.
        /// </summary>
        public Component()
        {
            m_GameObject = s_NextOwner;
            s_NextOwner = null;
        }

        public GameObject gameObject => m_GameObject;
        /// <summary>
        /// After DestroyComponent this still returns the old transform, where Unity throws
        /// MissingReferenceException for a destroyed component.
        /// </summary>
        public Transform transform => m_GameObject is null ? null : m_GameObject.transform;

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => m_GameObject.TryGetComponent(type, out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => m_GameObject.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);

        internal virtual void DestroyComponent()
        {
            if (m_Destroyed) return;
            if (!(m_GameObject is null)) m_GameObject.m_Components.Remove(this);
            m_Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EnabledChanged();
            }
        }

        public bool isActiveAndEnabled => this is MonoBehaviour mb ? mb.m_Running && !mb.m_Destroyed : m_Enabled && !(m_GameObject is null) && m_GameObject.activeInHierarchy;

        internal virtual void EnabledChanged() { }
    }
}
