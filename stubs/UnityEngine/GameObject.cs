// Stand-in for Unity's GameObject: components, active state, scene membership, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// layer accepts any int with no range check here, whereas Unity rejects values outside 0 to 31
    /// and reports an error.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal SceneData sceneData;
        internal bool destroying;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Engine.NewObjectScene(), typeof(Transform)) { Engine.Activate(this); }

        public GameObject(string name, params Type[] components)
            : this(name, Engine.NewObjectScene(), components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform))
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponentRaw(t, true);
            Engine.Activate(this);
        }

        internal GameObject(string name, SceneData scene, Type transformType)
        {
            this.name = name;
            sceneData = scene;
            AddComponentRaw(transformType, false);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public int layer { get; set; }
        public Scene scene => new Scene(sceneData);

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || sceneData == null || sceneData.isAsset) return false;
                for (var t = transform; t != null; t = t.parentT) if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.Activate(this);
        }

        internal Component AddComponentRaw(Type type, bool required)
        {
            if (required)
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponentRaw(rt, true);
            var prev = Engine.constructingFor;
            Engine.constructingFor = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { Engine.constructingFor = prev; }
            c.go = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(transform is RectTransform)) return ReplaceTransform();
            if (typeof(Transform).IsAssignableFrom(componentType)) return null;
            var c = AddComponentRaw(componentType, true);
            Engine.Activate(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Adding a RectTransform replaces the Transform, as in Unity.
        RectTransform ReplaceTransform()
        {
            var old = transform;
            var prev = Engine.constructingFor;
            Engine.constructingFor = this;
            var rt = new RectTransform();
            Engine.constructingFor = prev;
            rt.go = this;
            rt.parentT = old.parentT;
            rt.children.AddRange(old.children);
            rt.localPos = old.localPos; rt.localRot = old.localRot; rt.localScl = old.localScl;
            foreach (var ch in rt.children) ch.parentT = rt;
            if (rt.parentT != null) rt.parentT.children[rt.parentT.children.IndexOf(old)] = rt;
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var ch in transform.children.ToList())
                foreach (var g in ch.go.Subtree()) yield return g;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        // By name, or by "a/b/c" path (from a root; failing that, any active object whose parents match); "/a" = root only.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            var parts = name.TrimStart('/').Split('/');
            var active = Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
            if (parts.Length == 1)
                return active.FirstOrDefault(g => g.name == parts[0] && (!rootOnly || g.transform.parentT == null));
            foreach (var root in active.Where(g => g.transform.parentT == null && g.name == parts[0]))
            {
                var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            if (rootOnly) return null;
            return active.FirstOrDefault(g =>
            {
                var t = g.transform;
                for (int i = parts.Length - 1; i >= 0; i--, t = t.parentT)
                    if (t == null || t.go.name != parts[i]) return false;
                return true;
            });
        }
    }
}
