// Stand-in for Unity's engine (UnityEngine): blank values for serialized fields that scene data would have filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 2;

        internal static void Fill(Object owner, int depth, List<Type> chain)
        {
            chain = chain == null ? new List<Type>() : new List<Type>(chain);
            chain.Add(owner.GetType());
            GameObject go = (owner as Component)?.gameObject;
            foreach (var f in Serial.Fields(owner.GetType()))
            {
                if (!Serial.IsSerialized(f) || f.GetValue(owner) != null) continue;
                object v = Blank(f.FieldType, f.Name, go, depth, chain);
                if (v != null) f.SetValue(owner, v);
            }
        }

        static object Blank(Type t, string name, GameObject owner, int depth, List<Type> chain)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (Serial.IsSerializableClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                if (depth >= MaxDepth || chain.Contains(t)) return null;
                var o = Activator.CreateInstance(t, true);
                var inner = new List<Type>(chain) { t };
                foreach (var f in Serial.Fields(t))
                    if (Serial.IsSerialized(f) && f.GetValue(o) == null) f.SetValue(o, Blank(f.FieldType, f.Name, owner, depth + 1, inner));
                return o;
            }
            if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || depth >= MaxDepth || chain.Contains(t)
                || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            // Unity's serializer leaves a null ScriptableObject, GameObject or Component reference
            // null. Here a new object is made instead: a ScriptableObject, or a new GameObject
            // carrying the component, parented under the owner, or kept out of the scene as an
            // asset when there is no owner.
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return NewScriptableObject(t, depth + 1, chain);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var child = owner != null && owner.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
                if (owner != null) child.transform.SetParent(owner.transform, false);
                else { Engine.RemoveRoot(child); child.m_asset = true; }
                if (t == typeof(GameObject)) return child;
                return Engine.AddComponent(child, t, depth + 1, chain);
            }
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : null;
        }

        // a blank asset of the type (an asset file's asset that is no ScriptableObject: a Material, a Sprite)
        internal static Object Asset(Type t, string name)
        {
            var o = Blank(t, name, null, 0, new List<Type>()) as Object;
            if (o != null) o.name = name;
            return o;
        }

        internal static ScriptableObject NewScriptableObject(Type type, int depth, List<Type> chain)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            if (chain != null) Fill(so, depth, chain);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }
    }
}
