// Stand-in for UnityEngine.Object: names, destroyed-is-null checks, Destroy, DontDestroyOnLoad, Instantiate.
namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";
        internal virtual bool Alive => !destroyed;
        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public static implicit operator bool(Object o) => o is not null && o.Alive;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public static void Destroy(Object obj, float t = 0) => EngineHost.Destroy(obj, t);
        public static void DestroyObject(Object obj, float t = 0) => EngineHost.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            // For a child object this stub marks its root's hierarchy as persistent, whereas Unity
            // logs a warning and keeps only root GameObjects, or components on them, across loads.
            if (go) go.transform.root.gameObject.persistent = true;
        }
        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Instantiate(original, position, rotation);
    }
}
