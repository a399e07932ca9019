// Stand-in for Unity's engine (UnityEngine): Instantiate's copy of an object or hierarchy (serialized fields copied, inner references remapped,
// events' persistent calls too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serial
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] s_bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };
        static readonly Assembly s_engine = typeof(Object).Assembly;

        internal static bool IsEngine(FieldInfo f) => f.DeclaringType.Assembly == s_engine;
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        // the instance fields of a type below the engine's base classes
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && !s_bases.Contains(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return s_fields[type] = list.ToArray();
        }
        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
    }

    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(go, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map.ToArray()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.m_scene = Engine.ActiveSceneHandle;
            copy.m_asset = false;
            var t = copy.transform;
            if (parent != null) t.SetParent(parent, false); else Engine.AddRoot(copy);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent != null && worldStays) { t.position = go.transform.position; t.rotation = go.transform.rotation; }
            if (copy.IsLive) Engine.Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            Engine.RemoveRoot(dst);
            dst.m_asset = true;
            dst.tag = src.tag; dst.layer = src.layer; dst.m_activeSelf = src.m_activeSelf; dst.hideFlags = src.hideFlags;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var f in typeof(Transform).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.FieldType == typeof(Vector3) || f.FieldType == typeof(Quaternion)) f.SetValue(dst.transform, f.GetValue(src.transform));
            if (src.transform is RectTransform)
                foreach (var f in Serial.Fields(typeof(RectTransform))) f.SetValue(dst.transform, f.GetValue(src.transform));
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = dst;
                dst.m_components.Add(n);
                if (n is Behaviour b) b.m_enabled = ((Behaviour)c).m_enabled;
                if (n is MonoBehaviour mb) Engine.Track(mb);
                map[c] = n;
            }
            foreach (var ch in src.transform.m_children)
            {
                if (ch.m_go.m_destroyed) continue;
                var d = CopyTree(ch.m_go, map);
                d.m_asset = false;
                d.transform.m_parent = dst.transform;
                dst.transform.m_children.Add(d.transform);
            }
            return dst;
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            copy.NewId();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) { Engine.Send(copy, "Awake"); Engine.Send(copy, "OnEnable"); }
            return copy;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in Serial.Fields(src.GetType()))
            {
                bool engine = Serial.IsEngine(f);
                if (!engine && !Serial.IsSerialized(f)) continue;
                var v = Copy(f.GetValue(src), map, engine, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object Copy(object v, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            // Structs, classes, arrays and lists nested deeper than this are left unassigned in
            // the copy, and no warning is logged. Unity's serializer logs a warning when it
            // reaches its depth limit. Objects, primitives, enums, strings and decimals are
            // returned before this check, so they are copied at any depth.
            if (depth > 8) return Skip;
            if (v is UnityEventBase ev)
            {
                var r = (UnityEventBase)Activator.CreateInstance(t, true);
                foreach (var call in ev.m_persistentCalls)
                    r.AddPersistentCall(call.target != null && map.TryGetValue(call.target, out var target) ? target : call.target, call.methodName, call.hasArgument, call.argument);
                return r;
            }
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, engine, depth + 1); if (e != Skip) r.SetValue(e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var x = Copy(e, map, engine, depth + 1); r.Add(x == Skip ? null : x); }
                return r;
            }
            if (t.IsValueType || Serial.IsSerializableClass(t))
            {
                object r = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
                foreach (var f in Serial.Fields(t))
                {
                    if (!engine && !Serial.IsSerialized(f)) continue;
                    var x = Copy(f.GetValue(v), map, engine, depth + 1);
                    if (x != Skip) f.SetValue(r, x);
                }
                return r;
            }
            if (!engine || v is Delegate) return Skip;
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) r[e.Key] = e.Value is Object eo && map.TryGetValue(eo, out var em) ? em : e.Value;
                return r;
            }
            return v;
        }
    }
}
