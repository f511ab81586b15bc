// Stand-in for Unity's Resources and TextAsset: files under EngineHost.ResourcesRoot, .prefab files as prefabs, blanks for the missing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public override string ToString() => text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var hit)) return hit;
            var dir = Path.Combine(EngineHost.ResourcesRoot, Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f).ToList() : new List<string>();
            var prefab = files.FirstOrDefault(f => f.EndsWith(".prefab"));
            var text = files.FirstOrDefault(f => !f.EndsWith(".prefab"));
            Object r;
            if (type == typeof(TextAsset) || text != null && prefab == null && type == typeof(Object))
                r = new TextAsset { name = name, bytes = text != null ? File.ReadAllBytes(text) : new byte[0] };
            else if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var g = Prefab(name, prefab);
                // When a component type is asked for and the prefab root lacks it, this stub adds
                // one, whereas Unity returns null.
                r = type == typeof(GameObject) || type == typeof(Object) ? g : g.GetComponent(type) ?? g.AddComponent(type);
            }
            else r = (Object)Activator.CreateInstance(type, true);
            // A missing resource gives a blank object of the asked type, which is cached under
            // that path and type, whereas Unity's Resources.Load returns null.
            if (text == null && prefab == null) Console.WriteLine($"Resources.Load: no '{path}', using a blank {r.GetType().Name}");
            return cache[(path, type)] = r;
        }

        static GameObject Prefab(string name, string file)
        {
            var root = new GameObject(name, false);
            var values = new List<string>();
            foreach (var line in file == null ? new string[0] : File.ReadAllLines(file))
            {
                var l = line.Trim();
                if (l == "" || l.StartsWith("#")) continue;
                if (l.Contains('=')) { values.Add(l); continue; }
                var at = root;
                int colon = l.IndexOf(':');
                if (colon >= 0)
                {
                    foreach (var part in l.Substring(0, colon).Trim().Split('/'))
                    {
                        var t = at.transform.Find(part);
                        if (t is null) { var g = new GameObject(part, false); g.transform.SetParent(at.transform, false); t = g.transform; }
                        at = t.go;
                    }
                    l = l.Substring(colon + 1);
                }
                foreach (var tn in l.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var type = EngineHost.FindType(tn);
                    if (type != null && typeof(Component).IsAssignableFrom(type)) at.AddComponent(type);
                    else Console.WriteLine($"Resources: prefab {name} names unknown component {tn}");
                }
            }
            foreach (var v in values)   // "child/path.field = value": a serialized value (numbers, enum names, vectors as "x y z", "@other/path" or "@" the root: that object, its Transform or component)
            {
                string k = v.Substring(0, v.IndexOf('=')).Trim(), text = v.Substring(v.IndexOf('=') + 1).Trim();
                int dot = k.LastIndexOf('.');
                var at = dot < 0 ? root.transform : root.transform.Find(k.Substring(0, dot));
                var f = at?.go.comps.Select(c => (c, f: c.GetType().GetField(k.Substring(dot + 1)))).FirstOrDefault(x => x.f != null);
                if (f?.f == null) { Console.WriteLine($"Resources: prefab {name} has no field {k}"); continue; }
                var ft = f.Value.f.FieldType;
                if (text.StartsWith("@") && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)))
                {
                    var o = text == "@" ? root.transform : root.transform.Find(text.Substring(1));
                    object r = o is null ? null : ft == typeof(GameObject) ? o.go : ft == typeof(Transform) ? o : o.go.GetComponent(ft);
                    if (r is null) Console.WriteLine($"Resources: prefab {name} has no {ft.Name} at {text}"); else f.Value.f.SetValue(f.Value.c, r);
                    continue;
                }
                var n = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray;
                f.Value.f.SetValue(f.Value.c, ft == typeof(Vector2) ? new Vector2(n()[0], n()[1]) : ft == typeof(Vector3) ? new Vector3(n()[0], n()[1], n()[2]) : ft.IsEnum ? Enum.Parse(ft, text) : Convert.ChangeType(text, ft, System.Globalization.CultureInfo.InvariantCulture));
            }
            foreach (var m in root.GetComponentsInChildren<MonoBehaviour>(true)) if (!m.filled) Placeholders.Fill(m, 0, new HashSet<Type> { m.GetType() });
            return root;
        }
    }
}
