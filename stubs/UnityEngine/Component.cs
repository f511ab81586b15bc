// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the script side of a GameObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool filled;
        internal override bool Alive => !destroyed && go is not null;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public Renderer renderer => GetComponent<Renderer>();
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool active { get => go.active; set => go.active = value; }
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true, awoken, started;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour m && go is not null && go.activeInHierarchy)
                    if (value) EngineHost.Enable(m); else EngineHost.Call(m, "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public Coroutine StartCoroutine(string methodName, object value = null) =>
            EngineHost.Invoke(this, methodName, value, true, out var r) && r is IEnumerator e ? EngineHost.StartCoroutine(this, e, methodName) : null;
        public static void print(object message) => Debug.Log(message);
    }
}
