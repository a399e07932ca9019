// Stand-in for Unity's engine (UnityEngine): GameObject (components, activation, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_asset;
        internal int m_scene;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_scene = Engine.ActiveSceneHandle;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            Engine.AddRoot(this);
            if (components != null)
                foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares strings; Unity throws
        /// when a tag that is not defined in the project's tag list is set.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value; }
        public bool CompareTag(string tag) => m_tag == tag;
        public Scene scene => new Scene(m_transform.root.gameObject.m_scene);
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get { for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false; return true; }
        }
        internal bool IsAsset { get { for (var t = m_transform; t != null; t = t.m_parent) if (t.m_go.m_asset) return true; return false; } }
        internal bool IsLive => !m_destroyed && activeInHierarchy && !IsAsset;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = IsLive;
            m_activeSelf = value;
            bool now = IsLive;
            if (was != now) { if (now) Engine.Activate(this); else Engine.Deactivate(this); }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, 0, null);

        public T GetComponent<T>() { foreach (var c in m_components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in m_components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(m_components.OfType<T>()); }
        public Component GetComponent(string type) { foreach (var c in m_components) if (c.GetType().Name == type) return c; return null; }
        public Component[] GetComponents(Type type) => m_components.Where(type.IsInstanceOfType).ToArray();

        IEnumerable<GameObject> Below(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in m_transform.m_children.ToArray())
                if (includeInactive || child.m_go.m_activeSelf)
                    foreach (var g in child.m_go.Below(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> Above() { for (var t = m_transform; t != null; t = t.m_parent) yield return t.m_go; }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Below(includeInactive).SelectMany(g => g.m_components).OfType<T>().FirstOrDefault();
        public Component GetComponentInChildren(Type type) => Below(false).SelectMany(g => g.m_components).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Below(includeInactive).SelectMany(g => g.m_components).OfType<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Below(includeInactive).SelectMany(g => g.m_components).Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInParent<T>() => Above().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<T>().FirstOrDefault();
        public Component GetComponentInParent(Type type) => Above().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).FirstOrDefault(type.IsInstanceOfType);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string first = i < 0 ? path : path.Substring(0, i);
                foreach (var r in Engine.SceneRoots())
                    if (r.name == first && r.activeInHierarchy)
                    {
                        var t = i < 0 ? r.transform : r.transform.Find(path.Substring(i + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                if (name.StartsWith("/")) return null;
            }
            return Engine.AllObjects(false).FirstOrDefault(g => g.name == name);
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here, while Unity throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllObjects(false).Where(g => g.m_tag == tag).ToArray();

        internal IEnumerable<GameObject> Subtree() => Below(true);
    }
}
