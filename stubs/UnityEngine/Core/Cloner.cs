// Stand-in for the engine's object cloning behind UnityEngine.Object.Instantiate (engine not available outside Unity).
// It copies what Unity serializes: public and [SerializeField] fields of serializable types, deep, with
// references to objects inside the cloned tree pointed at their clones. Fields that the engine's own
// stand-in types declare are copied whole, as the engine keeps their state in native code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcRoot is null) return CloneAsset(original, map);

            Host.BeginDefer();
            try
            {
                var pairs = new List<(Component, Component)>();
                GameObject root = CloneTree(srcRoot, map, pairs);
                root.m_Name = srcRoot.m_Name + "(Clone)";
                if (parent is object && !parent.m_Destroyed)
                {
                    root.m_Transform.m_Parent = parent;
                    parent.m_Children.Add(root.m_Transform);
                }
                else SceneManager.PlaceNew(root);
                foreach (var (src, dst) in pairs) CopyFields(src, dst, map, 0);

                Transform st = srcRoot.m_Transform, rt = root.m_Transform;
                if (position.HasValue)
                {
                    rt.position = position.Value;
                    rt.rotation = rotation.Value;
                }
                else if (worldStays && parent is object)
                {
                    rt.position = st.position;
                    rt.rotation = st.rotation;
                }
                Host.s_Deferred.Add(root);
                return (Object)map[original];
            }
            finally
            {
                Host.EndDefer();
            }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            Transform st = src.m_Transform;
            var t = (Transform)Activator.CreateInstance(st.GetType(), true);
            var go = new GameObject(src.m_Name, t);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[st] = t;
            pairs.Add((st, t));
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            t.m_LocalPosition = st.m_LocalPosition;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component.s_NextOwner = go;
                Component copy;
                try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
                finally { Component.s_NextOwner = null; }
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map, pairs);
                cc.m_Transform.m_Parent = t;
                t.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static Object CloneAsset(Object original, Dictionary<object, object> map)
        {
            Type type = original.GetType();
            Object copy;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                copy = (Object)Activator.CreateInstance(type, true);
            else
            {
                copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
                copy.Register();
            }
            map[original] = copy;
            CopyFields(original, copy, map, 0);
            copy.m_Name = original.m_Name + "(Clone)";
            if (copy is ScriptableObject so) so.Wake();
            return copy;
        }

        static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro";
        }

        static bool IsBookkeeping(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(GameObject);

        static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsBookkeeping(t)) continue;
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
                if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out object value)) f.SetValue(dst, value);
        }

        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (!t.IsValueType) return false;
            if (s_Plain.TryGetValue(t, out bool plain)) return plain;
            s_Plain[t] = false;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!IsPlain(f.FieldType)) { plain = false; break; }
            s_Plain[t] = plain;
            return plain;
        }

        // A copy of a value the way the serializer would make it; false where the value is not serialized.
        static bool TryCopy(object value, Type declared, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            if (IsPlain(declared)) return true;
            if (typeof(Delegate).IsAssignableFrom(declared))
            {
                // only a UnityEvent's persistent calls (a List<Delegate>) are serialized; they follow their target's clone
                if (declared != typeof(Delegate) || !(value is Delegate d)) return false;
                copy = d.Target is Object o && map.TryGetValue(o, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
                return true;
            }
            // A null array, list or serializable-class field stays null in the clone here, while
            // Unity's serializer would give the clone an empty array or list or a new default
            // instance.
            if (value == null) return !declared.IsInterface;
            // Values typed as an interface also arrive here. Unity does not serialize interface
            // fields, so the clone would not share this reference there; here it keeps the
            // reference or its clone.
            if (value is Object uo)
            {
                copy = map.TryGetValue(uo, out object mapped) ? mapped : uo;
                return true;
            }
            if (depth > 10) return false;
            Type t = value.GetType();
            if (IsPlain(t)) return true;
            if (t.IsArray)
            {
                var a = (Array)value;
                Type et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    if (!TryCopy(a.GetValue(i), et, map, depth + 1, out object e)) return false;
                    na.SetValue(e, i);
                }
                copy = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    if (!TryCopy(item, et, map, depth + 1, out object e)) return false;
                    nl.Add(e);
                }
                copy = nl;
                return true;
            }
            if (!(t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))) return false;
            if (t.IsValueType)
            {
                // A struct that is neither an engine type nor [Serializable] is copied whole here,
                // whereas Unity does not serialize such a struct.
                if (!IsEngineType(t) && !t.IsDefined(typeof(SerializableAttribute), false)) return true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!IsPlain(f.FieldType) && TryCopy(f.GetValue(value), f.FieldType, map, depth + 1, out object fv)) f.SetValue(value, fv);
                return true;
            }
            object fresh = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t)
                : Activator.CreateInstance(t, true);
            CopyFields(value, fresh, map, depth + 1);
            copy = fresh;
            return true;
        }
    }
}
