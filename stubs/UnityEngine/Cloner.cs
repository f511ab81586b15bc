// Stand-in for Unity's Instantiate (deep copy of an object tree) and for the scene file's values of unset serialized fields (a child, or prefab root child, of the field's name; else a blank).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly object Skip = new object();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Instantiate<T>(T original, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src is null)
            {
                // An Object that is neither a GameObject nor a Component gets a shallow memberwise
                // copy here, so reference-type fields such as arrays or lists stay shared with the
                // original; Unity instead copies the object's serialized data into the new object.
                var copy = (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            EngineHost.Batch(() =>
            {
                var g = Tree(src, null, map, pairs);
                g.name = src.name + "(Clone)";
                g.transform.localPosition = pos ?? src.transform.position;
                g.transform.localRotation = rot ?? src.transform.rotation;
                foreach (var (s, d) in pairs) Copy(s, d, map);
                foreach (var (s, d) in pairs) EngineHost.Added(d);
            }, false);
            return (T)map[original];
        }

        static GameObject Tree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, activeSelfField = src.activeSelfField };
            Transform st = src.transform, t = g.transform;
            map[src] = g; map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent is not null) { t.parentT = parent; parent.kids.Add(t); }
            foreach (var c in src.comps.Where(c => c is not Transform))
            {
                var d = EngineHost.Create(c.GetType()); d.go = g; d.filled = true; g.comps.Add(d); map[c] = d; pairs.Add((c, d));
                if (c is Behaviour b) ((Behaviour)d).enabledField = b.enabledField;
            }
            foreach (var k in st.kids) Tree(k.go, t, map, pairs);
            return g;
        }

        static bool Core(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && !Core(t); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (t.Assembly == typeof(Cloner).Assembly || (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly) yield return f;
        }

        static void Copy(object s, object d, Dictionary<object, object> map)
        {
            foreach (var f in Fields(s.GetType()))
            {
                var v = Value(f.GetValue(s), map, 0);
                if (v != Skip) f.SetValue(d, v);
            }
        }

        static object Value(object v, Dictionary<object, object> map, int depth)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // Plain nested objects more than six levels deep are dropped. They are left at the
            // copy's defaults, or become null entries in arrays and lists. This cuts off sooner
            // than Unity's serialization depth limit of ten.
            if (v is Delegate || depth > 6) return Skip;
            if (v is Array a && a.Rank == 1)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Value(a.GetValue(i), map, depth + 1); r.SetValue(e == Skip ? null : e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) { var e = Value(x, map, depth + 1); l.Add(e == Skip ? null : e); }
                return l;
            }
            if (!t.IsSerializable || v is IEnumerable || t.GetConstructor(Type.EmptyTypes) == null) return Skip;
            var c = Activator.CreateInstance(t);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsNotSerialized && !f.IsInitOnly))
            {
                var e = Value(f.GetValue(v), map, depth + 1);
                if (e != Skip) f.SetValue(c, e);
            }
            return c;
        }
    }

    static class Placeholders
    {
        internal static void Fill(Component c, int depth, HashSet<Type> chain)
        {
            c.filled = true;
            if (depth >= 2) return;
            bool prefab = c.transform.root.go.prefab;
            foreach (var f in Cloner.Fields(c.GetType()))
            {
                var ft = f.FieldType;
                // A field marked HideInInspector is left null here, while Unity's serializer still
                // loads such a serialized string as empty and such an array or list as empty.
                if (f.GetValue(c) is not null || f.IsDefined(typeof(HideInInspector))) continue;
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if ((ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) && !chain.Contains(ft))
                {
                    if (f.Name.EndsWith("refab") && (ft == typeof(GameObject) || ft == typeof(Transform)))
                    {   // an asset reference (a cell template): the prefab file Resources/<root>/<path>/<field>, else none
                        var path = f.Name; for (var t = c.transform; t is not null; t = t.parentT) path = t.name + "/" + path;
                        if (!System.IO.File.Exists(System.IO.Path.Combine(EngineHost.ResourcesRoot, path + ".prefab"))) continue;
                        var a = (GameObject)Resources.Load(path, typeof(GameObject));
                        f.SetValue(c, ft == typeof(GameObject) ? a : a.transform); continue;
                    }
                    var found = c.transform.Find(f.Name) ?? c.transform.root.Find(f.Name);
                    var g = found?.go ?? new GameObject(f.Name, !prefab);
                    if (found is null) g.transform.SetParent(c.transform, false);
                    var had = ft == typeof(GameObject) || ft == typeof(Transform) ? null : g.GetComponent(ft);
                    object v = ft == typeof(GameObject) ? g : ft == typeof(Transform) ? g.transform : had ?? g.AddComponent(ft);
                    f.SetValue(c, v);
                    if (v is Component p && p is not Transform && had == null) Fill(p, depth + 1, new HashSet<Type>(chain) { ft });
                }
                else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Object) && !typeof(Component).IsAssignableFrom(ft))
                    f.SetValue(c, Activator.CreateInstance(ft, true));
            }
        }
    }
}
