// Stand-in for Unity's engine (UnityEngine): ScriptableObject.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => Placeholders.NewScriptableObject(type, 0, null);
        public static ScriptableObject CreateInstance(string className) => CreateInstance(Engine.FindType(className));
    }
}
