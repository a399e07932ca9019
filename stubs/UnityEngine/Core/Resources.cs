// Stand-in for Unity's engine (UnityEngine): Resources, TextAsset, ResourceRequest. Looks in every folder named Resources
// below Application.dataPath: x.json/.txt/.bytes is a TextAsset (or fills a ScriptableObject), x.asset.json a ScriptableObject
// or another asset, a Material ({"type": "Full.Type.Name", "fields": {...}}), x.prefab.json a prefab ({"name", "active", "rect", "layer", "position": [x, y, z], "rotation": [Euler angles], "components": ["Full.Type.Name"
// or {"type", "fields", "calls"}], "children": [...]}); a field's value {"ref": "path below the prefab's root"} (or an array of them)
// links an object of the prefab, as the prefab file's references do, {"resource": "path"} an asset (in an asset's fields too, their serialized classes' members and arrays of them), a serialized class's
// member {"Member": {"Inner": {"ref": ...}}} (or of each in an array of them: {"Member": [{"Inner": {"ref": ...}}, ...]}); "calls" links a component's events to methods, as the prefab file's
// persistent calls: {"onClick": [{"target": "path below the prefab's root ('' the root)", "component": "Full.Type.Name" (or the first
// that has the method), "method": "Name", "argument": value (or the event's own)}]}; x.wav/.ogg/.mp3 an AudioClip (silent: nothing is decoded).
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
            // The stub loads right away and completes the request before returning it, so asset is
            // already set on return; Unity loads in the background, and asset is only ready once
            // the request reports isDone.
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
            // Nothing is unloaded here, not even s_cache, and the operation comes back already
            // complete; Unity frees assets that nothing references and finishes the operation
            // later.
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
                o = Cached(f.file, () => Prefab((JObject)JToken.Parse(File.ReadAllText(f.file))));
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
                o = Cached(f.file, () => Asset((JObject)JToken.Parse(File.ReadAllText(f.file)), Path.GetFileName(f.path)));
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

        // an .asset.json body: the ScriptableObject (or other asset: a Material) of its type with its fields
        internal static Object Asset(JObject j, string name)
        {
            var type = Engine.FindType((string)j["type"]);
            var so = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Placeholders.Asset(type, name);
            var fields = j["fields"] as JObject ?? new JObject();
            // a field (or a member of a serialized class) that links other resources: {"resource": "<path>"}, or an array of them
            var values = (JObject)fields.DeepClone();
            foreach (var link in values.Descendants().OfType<JProperty>().Where(p => IsLink(p.Value)).ToList()) link.Remove();
            JsonUtility.FromJsonOverwrite(values.ToString(), so);
            AssetLinks(so, fields);
            so.name = name;
            return so;
        }
        static bool IsLink(JToken v) => v is JObject o && o["resource"] != null || v is JArray a && a.Count > 0 && a.All(x => x is JObject e && e["resource"] != null);
        static void AssetLinks(object owner, JObject fields)
        {
            foreach (var p in fields.Properties())
            {
                var f = Serial.Fields(owner.GetType()).FirstOrDefault(x => x.Name == p.Name);
                if (f == null) continue;
                if (p.Value is JArray refs && IsLink(refs))
                {
                    var values = Array.CreateInstance(f.FieldType.GetElementType(), refs.Count);
                    for (int i = 0; i < refs.Count; i++) values.SetValue(Load((string)refs[i]["resource"], f.FieldType.GetElementType()), i);
                    f.SetValue(owner, values);
                }
                else if (p.Value is JObject o && o["resource"] != null) f.SetValue(owner, Load((string)o["resource"], f.FieldType));
                else if (p.Value is JObject inner && f.GetValue(owner) is object value && !(value is Object)) AssetLinks(value, inner);
            }
        }
        // a .prefab.json body: the prefab's root with its links made
        internal static GameObject Prefab(JObject j)
        {
            var links = new List<Action<GameObject>>();
            var root = Prefab(j, null, links);
            foreach (var link in links) link(root);
            return root;
        }

        static GameObject Prefab(JObject j, Transform parent, List<Action<GameObject>> links)
        {
            var go = (bool?)j["rect"] == true ? new GameObject((string)j["name"] ?? "", typeof(RectTransform)) : new GameObject((string)j["name"] ?? "");
            if (parent == null) { Engine.RemoveRoot(go); go.m_asset = true; }
            else go.transform.SetParent(parent, false);
            go.m_activeSelf = (bool?)j["active"] ?? true;
            if (j["layer"] != null) go.layer = LayerMask.NameToLayer((string)j["layer"]);
            if (j["position"] is JArray at) go.transform.localPosition = new Vector3((float)at[0], (float)at[1], (float)at[2]);
            if (j["rotation"] is JArray angles) go.transform.localEulerAngles = new Vector3((float)angles[0], (float)angles[1], (float)angles[2]);
            foreach (var c in (j["components"] as JArray) ?? new JArray())
            {
                string typeName = c.Type == JTokenType.String ? (string)c : (string)c["type"];
                var t = Engine.FindType(typeName);
                if (t == null) { Debug.LogError("Prefab " + go.name + ": unknown component type " + typeName); continue; }
                var comp = go.AddComponent(t);
                if (comp != null && c.Type == JTokenType.Object && c["fields"] is JObject fields)
                {
                    var values = new JObject();
                    foreach (var field in fields.Properties())
                        if (field.Value is JObject r && r["ref"] != null) links.Add(root => Reference(comp, field.Name, (string)r["ref"], root));
                        else if (field.Value is JObject a && a["resource"] != null) links.Add(root => Asset(comp, field.Name, (string)a["resource"], root));
                        else if (field.Value is JObject nested && nested.Properties().Any(p => p.Value is JObject n && n["ref"] != null))
                            foreach (var member in nested.Properties())
                                links.Add(root => Reference(comp, field.Name + "." + member.Name, (string)member.Value["ref"], root));
                        else if (field.Value is JArray refs && refs.Count > 0 && refs.All(x => x is JObject o && o["ref"] != null))
                            links.Add(root => References(comp, field.Name, refs.Select(x => (string)x["ref"]).ToArray(), root));
                        else if (field.Value is JArray items && items.Count > 0 && items.All(x => x is JObject o && o.Properties().Any(p => p.Value is JObject n && n["ref"] != null)))
                        {
                            values.Add(field.Name, new JArray(items.Select(x => new JObject())));
                            for (int i = 0; i < items.Count; i++)
                                foreach (var member in ((JObject)items[i]).Properties())
                                {
                                    string name = field.Name + "[" + i + "]." + member.Name;
                                    links.Add(root => Reference(comp, name, (string)member.Value["ref"], root));
                                }
                        }
                        else values.Add(field.Name, field.Value);
                    if (values.Count > 0) JsonUtility.FromJsonOverwrite(values.ToString(), comp);
                }
                if (comp != null && c.Type == JTokenType.Object && c["calls"] is JObject calls)
                    foreach (var e in calls.Properties())
                        foreach (JObject call in (JArray)e.Value) links.Add(root => PersistentCall(comp, e.Name, call, root));
            }
            foreach (JObject child in (j["children"] as JArray) ?? new JArray()) Prefab(child, go.transform, links);
            return go;
        }

        // a field or property of the component set to the object at a path below the prefab's root (its component of the member's type)
        static void Reference(Component component, string memberName, string path, GameObject root)
        {
            // "Member.Inner": the field Inner of the component's serialized class Member (its placeholder sits on the component's object too);
            // "Member[i].Inner": of the i-th of an array of them
            object owner = component;
            int dot = memberName.IndexOf('.');
            if (dot >= 0)
            {
                string[] outer = memberName.Substring(0, dot).Split('[', ']');
                owner = Serial.Fields(component.GetType()).First(f => f.Name == outer[0]).GetValue(component);
                if (outer.Length > 1) owner = ((System.Collections.IList)owner)[int.Parse(outer[1])];
                memberName = memberName.Substring(dot + 1);
            }
            var type = owner.GetType();
            var field = Serial.Fields(type).FirstOrDefault(f => f.Name == memberName);
            var property = field == null ? type.GetProperty(memberName) : null;
            var memberType = field?.FieldType ?? property?.PropertyType;
            var target = path == "" ? root.transform : root.transform.Find(path);
            Object value = target == null || memberType == null ? null : memberType == typeof(GameObject) ? target.gameObject : (Object)target.GetComponent(memberType);
            if (value == null) { Debug.LogError("Prefab " + root.name + ": no " + memberName + " on " + type.Name + " or nothing for it at '" + path + "'"); return; }
            // the blank placeholder that the field got when the component was added goes: the prefab links the field
            var placeholder = (field != null ? field.GetValue(owner) : property.GetValue(owner)) as Object;
            var placeholderObject = placeholder as GameObject ?? (placeholder as Component)?.gameObject;
            if (placeholderObject != null && placeholderObject.name == memberName && placeholderObject.transform.parent == component.transform) Object.DestroyImmediate(placeholderObject);
            if (field != null) field.SetValue(owner, value); else property.SetValue(owner, value);
        }

        // an array (or list) field of the component set to the objects at paths below the prefab's root (their components of its element type)
        static void References(Component component, string memberName, string[] paths, GameObject root)
        {
            var field = Serial.Fields(component.GetType()).First(f => f.Name == memberName);
            var elementType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
            var values = Array.CreateInstance(elementType, paths.Length);
            for (int i = 0; i < paths.Length; i++)
            {
                var target = paths[i] == "" ? root.transform : root.transform.Find(paths[i]);
                values.SetValue(target == null ? null : elementType == typeof(GameObject) ? target.gameObject : (Object)target.GetComponent(elementType), i);
            }
            field.SetValue(component, field.FieldType.IsArray ? values : Activator.CreateInstance(field.FieldType, values));
        }

        // a field of the component set to an asset (Resources.Load at its path); the blank placeholder it got goes
        static void Asset(Component component, string memberName, string path, GameObject root)
        {
            var field = Serial.Fields(component.GetType()).First(f => f.Name == memberName);
            var value = Load(path, field.FieldType);
            if (value == null) { Debug.LogError("Prefab " + root.name + ": no asset at " + path + " for " + memberName); return; }
            var placeholder = field.GetValue(component) as Object;
            var placeholderObject = placeholder as GameObject ?? (placeholder as Component)?.gameObject;
            if (placeholderObject != null && placeholderObject.name == memberName && placeholderObject.transform.parent == component.transform) Object.DestroyImmediate(placeholderObject);
            field.SetValue(component, value);
        }

        // the event (a field or property of the component) calls the target object's component
        static void PersistentCall(Component component, string eventName, JObject call, GameObject root)
        {
            var type = component.GetType();
            var member = (object)type.GetField(eventName) ?? type.GetProperty(eventName);
            var unityEvent = (member as System.Reflection.FieldInfo)?.GetValue(component) ?? (member as System.Reflection.PropertyInfo)?.GetValue(component);
            string path = (string)call["target"] ?? "", method = (string)call["method"];
            var target = path == "" ? root.transform : root.transform.Find(path);
            var componentType = call["component"] == null ? null : Engine.FindType((string)call["component"]);
            var targetComponent = target?.GetComponents<MonoBehaviour>().FirstOrDefault(b => componentType != null ? componentType.IsInstanceOfType(b) : b.GetType().GetMethods().Any(m => m.Name == method));
            if (!(unityEvent is Events.UnityEventBase e) || targetComponent == null)
            {
                Debug.LogError("Prefab " + root.name + ": no event " + eventName + " on " + type.Name + " or no " + method + " at '" + path + "'");
                return;
            }
            e.AddPersistentCall(targetComponent, method, call["argument"] != null, call["argument"]?.ToObject<object>());
        }
    }
}
