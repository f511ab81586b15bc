/*
 * Builds meshes for one TMX tile layer, batching tiles that share a material name into one mesh
 * each, plus one "ND" batch for the map's image layer of nature-decor sprites. createMeshes makes
 * two passes. The first counts the non-empty tiles per material so addToMesh can allocate exact
 * arrays. The second computes each tile's four vertices, UVs and tint and appends them.
 * createChildren then instantiates pref_meshobject for each filled batch. manager must be set
 * first, since materials, UVs and the tile conversion come from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class TMXLayerRender : MonoBehaviour
{
	public TMXTileMap tmxmap;

	public TMXLayer tmxlayer;

	public Material[] material;

	public TMXMapRender manager;

	public GameObject pref_meshobject;

	/// <summary>
	/// Keyed by material name or "ND". Each entry holds the arrays v, color, uv and idx, the
	/// material mt, the expected quad count points, init to mark allocation, and curr as the next
	/// quad slot.
	/// </summary>
	private Hashtable _meshes;

	/// <summary>
	/// Created once and placed at x -1000. It serves as a template for looking up sprite UVs and
	/// vertices by name.
	/// </summary>
	private tk2dSprite NDSprite;

	/// <summary>
	/// Accumulates real time spent between addToMesh calls; it only records the time.
	/// </summary>
	public float cumulativeT;

	public float lastT;

	public TMXLayerRender()
	{
		_meshes = new Boo.Lang.Hash();
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void createMeshes(TMXTileMap map, TMXLayer layer)
	{
		tmxmap = map;
		tmxlayer = layer;
		int num = default(int);
		int num2 = default(int);
		TMXTile tMXTile = null;
		int num3 = default(int);
		int num4 = default(int);
		Material val = null;
		for (num2 = 0; num2 < layer.height; num2++)
		{
			for (num = 0; num < layer.width; num++)
			{
				// Tiles are row-major, so row num2 and column num read index num2*width+num.
				tMXTile = layer.tiles[num2 * layer.width + num];
				num3 = tMXTile.gid;
				if (num3 != 0)
				{
					num4 = tmxmap.findIndexOfTileSetByGid(num3);
					val = manager.materialAtIndex(num4);
					if (!_meshes.ContainsKey(val.name))
					{
						_meshes[val.name] = new Boo.Lang.Hash
						{
							{ "v", null },
							{ "color", null },
							{ "uv", null },
							{ "idx", null },
							{ "mt", val },
							{ "points", 0 },
							{ "init", false },
							{ "curr", 0 }
						};
					}
					Hashtable obj = _meshes[val.name] as Hashtable;
					// For example, three tiles with one material give points 3, which later
					// allocates 12 vertices and 18 indices.
					int num5 = RuntimeServices.UnboxInt32(obj["points"]);
					obj["points"] = num5 + 1;
				}
			}
		}
		for (num2 = 0; num2 < layer.height; num2++)
		{
			for (num = 0; num < layer.width; num++)
			{
				tMXTile = layer.tiles[num2 * layer.width + num];
				num3 = tMXTile.gid;
				if (num3 == 0)
				{
					continue;
				}
				num4 = tmxmap.findIndexOfTileSetByGid(num3);
				TMXTileSet tMXTileSet = tmxmap.tilesets[num4];
				val = manager.materialAtIndex(num4);
				Vector2[] array = tmxmap.pos2MeshVertices(num, num2, num3, tmxmap.tileWidth, tmxmap.tileHeight);
				Vector3[] array2 = new Vector3[4];
				for (int i = 0; i < 4; i++)
				{
					array2[i] = new Vector3(array[i].x, array[i].y, 0f);
				}
				Vector2[] array3 = manager.uvOfGid(num3, tMXTileSet, val);
				Color[] array4 = new Color[4];
				Vector2 p = new Vector2(num, num2);
				for (int j = 0; j < 4; j++)
				{
					// The tint follows an order: occupied cells are reddish, cells outside
					// OUTER_BORDER dark grey, unexpanded cells light grey and expanded cells
					// white. All four corners get the same colour.
					if (Game.instance.currentNation.isInOccupied(p, new Vector2(1f, 1f)))
					{
						array4[j] = new Color(1f, 0.6f, 0.6f);
						continue;
					}
					if (!Config.OUTER_BORDER.Contains(p))
					{
						array4[j] = new Color(0.5f, 0.5f, 0.5f);
						continue;
					}
					array4[j] = ((!Game.instance.currentNation.isInExpands(p)) ? new Color(0.7f, 0.7f, 0.7f) : new Color(1f, 1f, 1f));
				}
				addToMesh(array2, array3, array4, val.name);
			}
		}
		// Runs after the tile batches are filled and before createChildren, so the ND batch also
		// becomes a child.
		createNatualBuildings(map);
		createChildren();
	}

	public virtual void createNatualBuildings(TMXTileMap map)
	{
		if (NDSprite == null)
		{
			GameObject original = (GameObject)(UnityEngine.Object)Resources.Load("homeDecors/NatureDecor_prefab");
			NDSprite = (tk2dSprite)UnityEngine.Object.Instantiate(original).GetComponent("tk2dSprite");
			NDSprite.transform.position = new Vector3(-1000f, 0f, 0f);
			Log.Debug("ND     NDSprite=" + NDSprite);
		}
		TMXImgLayer imgLayer = map.imgLayer;
		// Without an image layer no ND batch is made, though the template sprite already exists.
		if (RuntimeServices.EqualityOperator(imgLayer, null) || imgLayer.imgs == null)
		{
			return;
		}
		Material sharedMaterial = NDSprite.GetComponent<Renderer>().sharedMaterial;
		// Each call replaces any earlier ND entry.
		_meshes["ND"] = new Boo.Lang.Hash
		{
			{ "v", null },
			{ "color", null },
			{ "uv", null },
			{ "idx", null },
			{ "mt", null },
			{ "points", 0 },
			{ "init", false },
			{ "curr", 0 }
		};
		Hashtable obj = _meshes["ND"] as Hashtable;
		int num = RuntimeServices.UnboxInt32(obj["points"]);
		obj["points"] = imgLayer.imgs.Length;
		obj["mt"] = sharedMaterial;
		int num2 = 0;
		TMXImg[] array = imgLayer.imgs;
		for (int i = 0; i < array.Length; i++)
		{
			TMXImg tMXImg = array[i];
			NDSprite.spriteId = NDSprite.GetSpriteIdByName(tMXImg.sp);
			Vector2[] uv = NDSprite.mesh.uv;
			Color[] array2 = new Color[4];
			// The tint uses the tile rule without the occupied case and checks myNation rather
			// than currentNation.
			Vector2 vector = (Vector2)manager.localToTile(new Vector2(tMXImg.x, tMXImg.y)) + new Vector2(110f, 110f);
			for (int j = 0; j < 4; j++)
			{
				array2[j] = ((!Config.OUTER_BORDER.Contains(vector)) ? new Color(0.5f, 0.5f, 0.5f) : ((!Game.instance.myNation.isInExpands(vector)) ? new Color(0.7f, 0.7f, 0.7f) : new Color(1f, 1f, 1f)));
			}
			// Each corner is scaled by s and then moved to the image's position. Every later image
			// is 0.0001 lower in z, so the third sits at z - 0.0002 and overlapping sprites keep
			// distinct depths.
			Vector3[] array3 = NDSprite.mesh.vertices;
			for (int k = 0; k < 4; k++)
			{
				array3[k] = array3[k] * tMXImg.s;
				array3[k] = array3[k] + new Vector3(tMXImg.x, tMXImg.y, imgLayer.z - 0.0001f * (float)num2);
			}
			addToMesh(array3, uv, array2, "ND");
			num2++;
		}
	}

	public virtual void addToMesh(Vector3[] vv, Vector2[] uv, Color[] color, string mtName)
	{
		if (lastT == 0f)
		{
			lastT = Time.realtimeSinceStartup;
		}
		Hashtable hashtable = _meshes[mtName] as Hashtable;
		if (RuntimeServices.EqualityOperator(hashtable, null))
		{
			Log.DebugError("!!!! error, no mat");
		}
		// Arrays are allocated on the first quad, sized from points at four vertices and six
		// indices per quad.
		if (RuntimeServices.EqualityOperator(hashtable["init"], false))
		{
			int num = RuntimeServices.UnboxInt32(hashtable["points"]);
			hashtable["v"] = new Vector3[num * 4];
			hashtable["color"] = new Color[num * 4];
			hashtable["uv"] = new Vector2[num * 4];
			hashtable["idx"] = new int[num * 6];
			hashtable["init"] = true;
		}
		Vector3[] array = (Vector3[])(hashtable["v"] as Vector3[]);
		Vector2[] array2 = (Vector2[])(hashtable["uv"] as Vector2[]);
		int[] array3 = (int[])(hashtable["idx"] as int[]);
		Color[] array4 = (Color[])(hashtable["color"] as Color[]);
		int num2 = RuntimeServices.UnboxInt32(hashtable["curr"]);
		for (int i = 0; i < 4; i++)
		{
			// A write past the allocated size is logged and that vertex skipped instead of
			// throwing.
			try
			{
				array[num2 * 4 + i] = vv[i];
				array2[num2 * 4 + i] = uv[i];
				array4[num2 * 4 + i] = color[i];
			}
			catch (Exception)
			{
				Log.Debug("i=" + i + " curr=" + num2 + "  pvv.length=" + array.Length + " vv.length=" + vv.Length);
			}
		}
		// Two triangles per quad, (0,2,3) and (0,3,1) relative to its base. Quad 2 with base 8
		// gives 8,10,11 and 8,11,9.
		array3[num2 * 6] = num2 * 4;
		array3[num2 * 6 + 1] = num2 * 4 + 2;
		array3[num2 * 6 + 2] = num2 * 4 + 3;
		array3[num2 * 6 + 3] = num2 * 4;
		array3[num2 * 6 + 4] = num2 * 4 + 3;
		array3[num2 * 6 + 5] = num2 * 4 + 1;
		hashtable["curr"] = num2 + 1;
		cumulativeT += Time.realtimeSinceStartup - lastT;
		lastT = Time.realtimeSinceStartup;
	}

	public virtual void createChildren()
	{
		Hashtable hashtable = default(Hashtable);
		Vector3[] vv = default(Vector3[]);
		Vector2[] uv = default(Vector2[]);
		Color[] color = default(Color[]);
		int[] tr = default(int[]);
		Material mt = default(Material);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_meshes.Keys);
		while (enumerator.MoveNext())
		{
			string name = (string)enumerator.Current;
			hashtable = (_meshes[name] as Hashtable);
			UnityRuntimeServices.Update(enumerator, name);
			vv = (Vector3[])(hashtable["v"] as Vector3[]);
			uv = (Vector2[])(hashtable["uv"] as Vector2[]);
			color = (Color[])(hashtable["color"] as Color[]);
			tr = (int[])(hashtable["idx"] as int[]);
			mt = (Material)(hashtable["mt"] as Material);
			// An entry that never received a quad keeps a null v and produces no child.
			if (!RuntimeServices.EqualityOperator(vv, null))
			{
				createChildWithMesh(vv, uv, color, tr, mt);
			}
		}
	}

	public virtual void createChildWithMesh(Vector3[] vv, Vector2[] uv, Color[] color, int[] tr, Material mt)
	{
		// The child is parented at local zero, so batch vertices are interpreted in this layer's
		// local space.
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(pref_meshobject, new Vector3(0f, 0f, 0f), Quaternion.identity);
		gameObject.transform.parent = transform;
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		TMXLayerMeshObject tMXLayerMeshObject = (TMXLayerMeshObject)gameObject.GetComponent("TMXLayerMeshObject");
		tMXLayerMeshObject.createWithMesh(vv, uv, color, tr, mt);
	}

	public virtual void Main()
	{
	}
}
