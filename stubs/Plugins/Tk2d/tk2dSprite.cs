// Stands in for 2D Toolkit's sprites and sprite collections (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dSpriteCollectionData, tk2dSpriteDefinition).
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
}

[Serializable]
public class tk2dSpriteDefinition
{
    public string name;
    public Material material;
    public Vector2[] uvs;
    public Vector3[] untrimmedBoundsData;
    public bool flipped;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData collection;
    [SerializeField] int _spriteId;
    [SerializeField] Color _color = Color.white;

    public int spriteId { get => _spriteId; set { _spriteId = value; Build(); } }
    public Color color { get => _color; set { _color = value; Build(); } }

    public int GetSpriteIdByName(string name)
    {
        var defs = collection != null ? collection.spriteDefinitions : null;
        for (int i = 0; defs != null && i < defs.Length; i++)
            if (defs[i] != null && defs[i].name == name) return i;
        return -1;
    }

    protected tk2dSpriteDefinition CurrentDefinition =>
        collection != null && collection.spriteDefinitions != null && _spriteId >= 0 && _spriteId < collection.spriteDefinitions.Length ? collection.spriteDefinitions[_spriteId] : null;

    protected virtual void Awake()
    {
        if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
        Build();
    }

    protected virtual void Build() { }
}

public class tk2dSprite : tk2dBaseSprite
{
    public Mesh mesh;

    protected override void Awake() { mesh = null; base.Awake(); }

    protected override void Build()
    {
        if (mesh == null)
        {
            mesh = new Mesh();
            var mf = GetComponent<MeshFilter>() ?? gameObject.AddComponent<MeshFilter>();
            mf.mesh = mesh;
        }
        var d = CurrentDefinition;
        // Every sprite here is a unit quad that takes only the definition's four UVs, not its
        // bounds or material as 2D Toolkit does.
        mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
        mesh.uv = d != null && d.uvs != null && d.uvs.Length == 4 ? d.uvs : new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
        mesh.colors = new[] { color, color, color, color };
    }

    public void FlipX()
    {
        var s = transform.localScale;
        s.x = -s.x;
        transform.localScale = s;
    }
}

/// <summary>
/// Builds no mesh here, so dimensions does nothing, unlike 2D Toolkit's sliced sprite.
/// </summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}
