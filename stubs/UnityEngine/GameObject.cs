// Stand-in for UnityEngine.GameObject: components, hierarchy activation, tags, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfField = true, prefab, persistent;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            var t = new Transform(); t.go = this; comps.Add(t);
            if (register) EngineHost.objects.Add(this); else prefab = true;
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public Renderer renderer => GetComponent<Renderer>();
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && !destroyed && (transform.parentT is null ? !prefab : transform.parentT.go.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value) { if (activeSelfField != value) EngineHost.ChangeActivation(this, () => activeSelfField = value); }
        public void SetActiveRecursively(bool state) => EngineHost.ChangeActivation(this, () => { foreach (var g in Tree()) g.activeSelfField = state; });
        internal IEnumerable<GameObject> Tree() { yield return this; foreach (var c in transform.kids.ToList()) foreach (var g in c.go.Tree()) yield return g; }

        public Component AddComponent(Type type)
        {
            var c = EngineHost.Create(type); c.go = this; comps.Add(c);
            EngineHost.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c));
        public Component GetComponent(string type) => comps.FirstOrDefault(c => EngineHost.IsNamed(c.GetType(), type));
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps).Where(type.IsInstanceOfType).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            EngineHost.Send(new[] { this }, methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public static GameObject Find(string name) => EngineHost.FindAll(name).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined yields an empty array in this stub, while Unity throws; only
        /// the tag string is compared, with no list of defined tags.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
