// Stand-in for Unity's engine (UnityEngine): Resources, TextAsset, ResourceRequest. Looks in every folder named Resources
// below Application.dataPath: x.json/.txt/.bytes is a TextAsset (or fills a ScriptableObject), x.asset.json a ScriptableObject
// ({"type": "Full.Type.Name", "fields": {...}}), x.prefab.json a prefab ({"name", "active", "rect", "components": ["Full.Type.Name"
// or {"type", "fields"}], "children": [...]}), x.wav/.ogg/.mp3 an AudioClip (silent: nothing is decoded).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_bytes);
        public byte[] bytes => m_bytes;
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        static string[] s_roots;
        static IEnumerable<string> Roots()
        {
            string data = Application.dataPath;
            return s_roots ??= !Directory.Exists(data) ? new string[0]
                : Directory.EnumerateDirectories(data, "Resources", SearchOption.AllDirectories).OrderBy(d => d, StringComparer.Ordinal).ToArray();
        }
        // (resource path without extension, kind, file) of every file below the Resources folders
        static IEnumerable<(string path, string kind, string file)> Files()
        {
            foreach (var root in Roots())
                foreach (var f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    string lower = rel.ToLowerInvariant();
                    if (lower.EndsWith(".prefab.json")) yield return (rel.Substring(0, rel.Length - 12), "prefab", f);
                    else if (lower.EndsWith(".asset.json")) yield return (rel.Substring(0, rel.Length - 11), "asset", f);
                    else if (lower.EndsWith(".json") || lower.EndsWith(".txt") || lower.EndsWith(".bytes")) yield return (rel.Substring(0, rel.LastIndexOf('.')), "text", f);
                    else if (lower.EndsWith(".wav") || lower.EndsWith(".ogg") || lower.EndsWith(".mp3")) yield return (rel.Substring(0, rel.LastIndexOf('.')), "audio", f);
                }
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (var f in Files().Where(f => string.Equals(f.path, path, StringComparison.OrdinalIgnoreCase)).OrderBy(f => Rank(f.kind, systemTypeInstance)))
            {
                var o = Open(f, systemTypeInstance);
                if (o != null) return o;
            }
            return null;
        }
        static int Rank(string kind, Type t) =>
            kind == "prefab" ? (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) ? 0 : 1) : kind == "asset" ? 2 : 3;

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = path.Trim('/');
            return Files().Where(f => prefix.Length == 0 || string.Equals(f.path, prefix, StringComparison.OrdinalIgnoreCase)
                    || f.path.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase))
                .Select(f => Open(f, systemTypeInstance)).Where(o => o != null).ToArray();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_asset = Load(path, type) };
            r.Complete();
            return r;
        }
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in s_cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray()) s_cache.Remove(k);
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        static Object Open((string path, string kind, string file) f, Type type)
        {
            bool wantsPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            Object o;
            if (f.kind == "prefab")
            {
                if (!wantsPrefab && type != typeof(Object)) return null;
                o = Cached(f.file, () => Prefab((JObject)JToken.Parse(File.ReadAllText(f.file)), null));
                if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
                return o;
            }
            if (wantsPrefab) return null;
            if (f.kind == "audio")
            {
                if (!type.IsAssignableFrom(typeof(AudioClip))) return null;
                return Cached(f.file, () =>
                {
                    var clip = (AudioClip)Activator.CreateInstance(typeof(AudioClip), true);
                    clip.name = Path.GetFileName(f.path);
                    return clip;
                });
            }
            if (f.kind == "asset")
            {
                o = Cached(f.file, () =>
                {
                    var j = (JObject)JToken.Parse(File.ReadAllText(f.file));
                    var so = ScriptableObject.CreateInstance(Engine.FindType((string)j["type"]));
                    if (j["fields"] != null) JsonUtility.FromJsonOverwrite(j["fields"].ToString(), so);
                    so.name = Path.GetFileName(f.path);
                    return so;
                });
                return type.IsInstanceOfType(o) ? o : null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && f.file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                return Cached(f.file + "|" + type.FullName, () =>
                {
                    var so = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(f.file), so);
                    so.name = Path.GetFileName(f.path);
                    return so;
                });
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            return Cached(f.file, () => new TextAsset(File.ReadAllBytes(f.file)) { name = Path.GetFileName(f.path) });
        }
        static Object Cached(string key, Func<Object> make)
        {
            if (s_cache.TryGetValue(key, out var o) && o != null) return o;
            return s_cache[key] = make();
        }

        static GameObject Prefab(JObject j, Transform parent)
        {
            var go = (bool?)j["rect"] == true ? new GameObject((string)j["name"] ?? "", typeof(RectTransform)) : new GameObject((string)j["name"] ?? "");
            if (parent == null) { Engine.RemoveRoot(go); go.m_asset = true; }
            else go.transform.SetParent(parent, false);
            go.m_activeSelf = (bool?)j["active"] ?? true;
            foreach (var c in (j["components"] as JArray) ?? new JArray())
            {
                string typeName = c.Type == JTokenType.String ? (string)c : (string)c["type"];
                var t = Engine.FindType(typeName);
                if (t == null) { Debug.LogError("Prefab " + go.name + ": unknown component type " + typeName); continue; }
                var comp = go.AddComponent(t);
                if (comp != null && c.Type == JTokenType.Object && c["fields"] != null) JsonUtility.FromJsonOverwrite(c["fields"].ToString(), comp);
            }
            foreach (JObject child in (j["children"] as JArray) ?? new JArray()) Prefab(child, go.transform);
            return go;
        }
    }
}
