// Stand-in for Unity's rendering, physics and audio components: plain data holders, nothing is drawn, hit or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// A new Shader carrying the given name comes back for any name, even an empty one, whereas
        /// Unity returns null when no shader by that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        Material() { mainTexture = new Texture(); }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; props = new Dictionary<string, object>(source.props); }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get => props.TryGetValue("_Color", out var c) ? (Color)c : Color.white; set => props["_Color"] = value; }
        public void SetColor(string propertyName, Color color) => props[propertyName] = color;
        public void SetFloat(string propertyName, float value) => props[propertyName] = value;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public void Clear() { vertices = normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        public void RecalculateBounds() { }
        public void Optimize() { }
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], u = vertices[triangles[i + 1]] - a, v = vertices[triangles[i + 2]] - a;
                var c = new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x);
                for (int k = 0; k < 3; k++) n[triangles[i + k]] += c;
            }
            normals = n.Select(x => x.magnitude > 0 ? x / x.magnitude : x).ToArray();
        }
    }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get => m ??= new Mesh(); set => m = value; }
        public Mesh sharedMesh { get => m; set => m = value; }
    }

    public class Renderer : Component
    {
        Material inst;
        public Material sharedMaterial { get; set; }
        public Material material
        {
            get
            {
                if (inst is null) sharedMaterial = inst = sharedMaterial is null ? new Material(Shader.Find("")) : new Material(sharedMaterial);
                return inst;
            }
            set => sharedMaterial = inst = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    public static class Physics
    {
        /// <summary>
        /// No hit is ever reported here, and RaycastAll always returns an empty array, unlike
        /// Unity, which tests the ray against colliders.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default; return false; }
        public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip is not null;
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public static Camera main => EngineHost.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is not null && c.enabled);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            // The mapping treats the camera as orthographic and ignores its rotation. The screen
            // centre (480, 320) maps to the camera's x and y, and the right edge to x plus
            // orthographicSize times 1.5. Unity uses the camera's real projection and rotation
            // instead.
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * Screen.width / Screen.height, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }
}
