/*
 * Builds textured quad decorations for a scrolling background and clips them against two edges.
 * BGDecorManager instantiates the pref_decor prefab, finds the named sprite in the parent's tk2d
 * collection, and passes its material, size and reordered UVs to BackgroundDecor.createDecor,
 * which fills the mesh arrays and pushes them out through syncMeshes. updateMesh later rebuilds
 * the quad in the parent's space, keeps the part selected by side tests against the edges as a fan
 * polygon, recomputes its UVs with getUVWithOffset and syncs again.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class BGDecorManager
{
	[NonSerialized]
	private static  BGDecorManager _instance;
	/// <summary>
	/// Sample config with the keys createDecor reads: size, material (a sprite name) and gid, plus
	/// optional color and z.
	/// </summary>
	[NonSerialized]
	public static  Hashtable decor_conf = new Hashtable() { 
										{ "size", new Vector2(256, 256) },
										{ "material", "land_tree1"},
										{ "gid", 1 },
										};
	public static  BGDecorManager getInstance()
	{
           
		if (_instance == null)
			_instance = new BGDecorManager();
		return _instance;
	}
	public static  tk2dSpriteDefinition findSpriteDefinitionByName(tk2dSpriteCollectionData collection, string sn)
	{
		foreach (tk2dSpriteDefinition sd in collection.spriteDefinitions)
		{
			if (sd.name == sn)
			{
				return sd;
			}
		}
		return null;
	}
	public virtual GameObject createDecor(Hashtable conf, Scrollbackground parent)
	{
		GameObject decorObj = (GameObject) Resources.Load("prefabs/pref_decor");
		tk2dSpriteCollectionData cd = parent.bgdecorSprite.collection;
		tk2dSpriteDefinition sd = findSpriteDefinitionByName(cd, (string)conf["material"]);
		Material mat = sd.material;
		// The unboxing casts need exact types: gid must be stored as an int and z, read below, as
		// a float, or InvalidCastException is thrown.
		int gid = (int)conf["gid"];
		Vector2 size = (Vector2)conf["size"];
		Color color = default(Color);
		if (conf.ContainsKey("color"))color = (Color)(conf["color"]);
		else color = new Color(1, 1, 1, 1);
		// The conf size is replaced by element 1 of the sprite's untrimmedBoundsData and scaled by
		// 320; e.g. 0.5 × 0.25 gives a 160 × 80 quad.
		size = (Vector2)(sd.untrimmedBoundsData[1]);
		float tileWidth = size.x * 320;
		float tileHeight = size.y * 320;
		float tileZ = 0;
		if((bool)conf.ContainsKey("z"))
		{
			tileZ = (float) conf["z"];
		}
		tk2dPixelPerfectHelper helper = tk2dPixelPerfectHelper.inst;
		var scales = (Vector2.one);
		var uvs = adjustUVsFromTk2d(sd.uvs);
		GameObject decor = (GameObject)UnityEngine.Object.Instantiate(decorObj, Vector3.zero, Quaternion.identity);
		if((bool) decor)
		{
			var script = (BackgroundDecor)decor.GetComponent("BackgroundDecor");
			// fz is set before createDecor because every vertex takes its depth from it; a conf z
			// of 2 gives depth 12.
			script.fz = 10 + tileZ;
			script.parent = parent;
			script.matName = (string) conf["material"];
			script.createDecor(mat, tileWidth, tileHeight, uvs, gid, scales, color);
		}
		return decor;
	}
	/// <summary>
	/// Returns a new array with entries 2 and 3 swapped; createDecor pairs the result in order with
	/// corners (0,0), (w,0), (w,h), (0,h).
	/// </summary>
	public static  Vector2[] adjustUVsFromTk2d(Vector2[] uvs)
	{
		var ret = new Vector2[]{ uvs[0], uvs[1], uvs[3], uvs[2] };
		return ret;
	}
	/// <summary>
	/// Picks tile gid, counted from 1 row by row, in an atlas of equal tiles: the column is (gid-1)
	/// mod tiles per row and the row is (gid-1) div tiles per row. E.g. width 1024 and tileWidth
	/// 256 give 4 per row, so gid 6 is column 1, row 1, and u runs from 0.25 to 0.5 before scaling
	/// by st.
	/// </summary>
	public static  Vector2[] getUVAtPos(Material mat, int gid, float tileWidth, float tileHeight, Vector2 st)
	{
		var uvs = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
		int tilesInTextureX = (gid - 1)% UnityBuiltins.parseInt(mat.mainTexture.width / tileWidth);
        int tilesInTextureY = (int) Mathf.Floor((int)((gid - 1) / UnityBuiltins.parseInt(mat.mainTexture.width / tileWidth)));
		float tilePosX = tilesInTextureX * tileWidth;
		float tilePosY = tilesInTextureY * tileHeight;
		uvs[0].x = uvs[3].x = tilePosX / mat.mainTexture.width * st.x;
		uvs[1].x = uvs[2].x = (tilePosX + tileWidth) / mat.mainTexture.width * st.x;
		uvs[0].y = uvs[1].y = tilePosY / mat.mainTexture.height * st.y;
		uvs[2].y = uvs[3].y = (tilePosY + tileHeight) / mat.mainTexture.height * st.y;
		return uvs;
	}
	/// <summary>
	/// Maps an offset inside a w×h quad linearly onto the sprite's UVs, starting at uvs[0]. When
	/// the sprite is not flipped, off.x drives u along uvs[0]→uvs[1] and off.y drives v; when
	/// flipped, the axes swap. E.g. uvs[0].x 0.2, uvs[1].x 0.4, off.x 80, width 160 gives u = 0.2 +
	/// 0.2·0.5 = 0.3.
	/// </summary>
	public static  Vector2 getUVWithOffset(tk2dSpriteCollectionData cd, string matName, float tileWidth, float tileHeight, Vector2 off, Vector2 st)
	{
		var sd = findSpriteDefinitionByName(cd, matName);
		var uvs = adjustUVsFromTk2d(sd.uvs);
		var minx = uvs[0].x; var miny = uvs[0].y;
		for (int i = 0; i < 4; ++i)
		{
			if (!(minx >= uvs[i].x)) minx = uvs[i].x;
			if (!(miny >= uvs[i].y)) miny = uvs[i].y;
		}
        var tilePosX = sd.flipped ? (uvs[2].x - uvs[1].x) * off.y / tileHeight + uvs[0].x : (uvs[1].x - uvs[0].x) * off.x / tileWidth + uvs[0].x;
		var tilePosY = sd.flipped ? (uvs[1].y - uvs[0].y) * off.x / tileWidth + uvs[0].y : (uvs[2].y - uvs[1].y) * off.y / tileHeight + uvs[0].y;
		return new Vector2(tilePosX, tilePosY);
	}
}
/// <summary>
/// this object should be created and send to createDecor function as the renderer component
/// </summary>
[Serializable]
public class BackgroundDecor : MonoBehaviour
{
		/// <summary>
		/// Quad corners, local (0,0), (w,0), (w,h), (0,h) after createDecor and shifted by
		/// localPosition in updateMesh; lines[k] runs from points[k] to the next corner.
		/// </summary>
		public Vector2[] points;
		public LineDesc[] lines;
		public Material material;
		public Vector3[] vertices;
		public Vector2[] uvs;
		public int[] triangles;
		public Vector3[] normals;
		public Vector2 st;
	/// <summary>
	/// When set, updateMesh draws the quad, the current mesh outline and the edge crossings with
	/// Debug.DrawLine.
	/// </summary>
	[NonSerialized]
		public static bool enableDebug = true;
	public float fz = 10f;
	public float width;
	public float height;
	public int gid;
	public float speed;
	public Vector3 decorPos;
	public  Scrollbackground parent;
	public string matName;
	private Color meshColor;
	public virtual void Start()
	{
	}
	public virtual void syncMeshes()
	{
		var mesh = ((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh;
		// Clear comes first because updateMesh can change the vertex count, and Unity rejects
		// triangles that index past the current vertices.
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.normals = normals;
		var cs = new Color[vertices.Length];
		// Rec8 4F: Color.white 改成变量
		for (int i = 0; i < vertices.Length; i++) cs[i] = meshColor;
		mesh.colors = cs;
	}
	/// <summary>
	/// Needs a MeshFilter and Renderer on this object and at least four entries in uv, copied onto
	/// corners 0–3; triangles 0,1,2 and 0,2,3 split the quad along its 0–2 diagonal.
	/// </summary>
	public virtual void createDecor(Material m, float w, float h, Vector2[] uv, int g, Vector2 s, Color color)
	{
		int i = 0;
		this.width = w; this.height = h;
		this.gid = g;
		this.st = s;
		points = new Vector2[]{new Vector2(0, 0), new Vector2(w, 0), new Vector2(w, h), new Vector2(0, h)};
		lines = new LineDesc[4];
		vertices = new Vector3[] {
				new Vector3 (points[i].x, points[i].y, fz),
				new Vector3 (points[i + 1].x, points[i + 1].y, fz),
				new Vector3 (points[i + 2].x, points[i + 2].y, fz),
				new Vector3 (points[i + 3].x, points[i + 3].y, fz)
			};
		uvs = new Vector2[4];
		for (i = 0; i < 4; ++i)
			uvs[i] = uv[i];
		triangles = new int[]{ 0, 1, 2, 0, 2, 3 };
		material = m;
		this.gameObject.GetComponent<Renderer>().material = material;
		meshColor = color;
		syncMeshes();
	}

	/// <summary>
	/// Updates the mesh and creates a new DecorMesh , removing POINTS inside the edge of the map
	/// </summary>
	/// <param name="edges">Edges.</param>
	/// <param name="edgePoints">Edge points.</param>
	public virtual void updateMesh(LineDesc[] edges, Vector2[] edgePoints)
	{
		// Adding localPosition puts the corners in the same space as the edges, the parent's; kept
		// points subtract it again to become local vertices.
		Vector2 position = this.transform.localPosition;
		points[0] = new Vector2(0, 0) + position;
		points[1] = new Vector2(width, 0) + position;
		points[2] = new Vector2(width, height) + position;
		points[3] = new Vector2(0, height) + position;
		if (enableDebug)
		{
				// finally, debug canvas around
			Debug.DrawLine(this.transform.parent.TransformPoint((Vector3)points[0]), this.transform.parent.TransformPoint((Vector3)points[1]), Color.red);
			Debug.DrawLine(this.transform.parent.TransformPoint((Vector3)points[1]), this.transform.parent.TransformPoint((Vector3)points[2]), Color.red);
			Debug.DrawLine(this.transform.parent.TransformPoint((Vector3)points[2]), this.transform.parent.TransformPoint((Vector3)points[3]), Color.red);
			Debug.DrawLine(this.transform.parent.TransformPoint((Vector3)points[3]), this.transform.parent.TransformPoint((Vector3)points[0]), Color.red);
		}
            
		for (int i = 0; i < vertices.Length; ++i)
		{
			int index1 = i;
			int index2 = i + 1;
			if (index2 == vertices.Length) index2 = 0;
			if (enableDebug) Debug.DrawLine(this.transform.parent.TransformPoint(vertices[index1]), this.transform.parent.TransformPoint(vertices[index2]), Color.green);
		}
		lines[0] = LineDesc.GetLineDescFromPoints(points[0], points[1]);
		lines[1] = LineDesc.GetLineDescFromPoints(points[1], points[2]);
		lines[2] = LineDesc.GetLineDescFromPoints(points[2], points[3]);
		lines[3] = LineDesc.GetLineDescFromPoints(points[3], points[0]);
		// Crossings of each side with both edges, with Vector2.zero meaning none; here they feed
		// only the debug drawing, and the branches below recompute the ones they use.
		Vector2 s0a = LineDesc.GetSegmentsInsectionPoint(lines[0], edges[0]);
		Vector2 s1a = LineDesc.GetSegmentsInsectionPoint(lines[1], edges[0]);
		Vector2 s2a = LineDesc.GetSegmentsInsectionPoint(lines[2], edges[0]);
		Vector2 s3a = LineDesc.GetSegmentsInsectionPoint(lines[3], edges[0]);
		Vector2 s0b = LineDesc.GetSegmentsInsectionPoint(lines[0], edges[1]);
		Vector2 s1b = LineDesc.GetSegmentsInsectionPoint(lines[1], edges[1]);
		Vector2 s2b = LineDesc.GetSegmentsInsectionPoint(lines[2], edges[1]);
		Vector2 s3b = LineDesc.GetSegmentsInsectionPoint(lines[3], edges[1]);
		if (enableDebug)
		{
			if (s0a != Vector2.zero && s3a != Vector2.zero)
				Debug.DrawLine(this.transform.parent.TransformPoint((Vector3)s0a), this.transform.parent.TransformPoint((Vector3)s3a), Color.red, 0);
			if (s1a != Vector2.zero && s2a != Vector2.zero)
				Debug.DrawLine(this.transform.parent.TransformPoint((Vector3)s1a), this.transform.parent.TransformPoint((Vector3)s2a), Color.red, 0);
			if (s1a != Vector2.zero && s3a != Vector2.zero)
				Debug.DrawLine(this.transform.parent.TransformPoint((Vector3)s1a), this.transform.parent.TransformPoint((Vector3)s3a), Color.red, 0);
		}
		// Corner 0 against edges[0] and corner 2 against edges[1] choose the case: both positive
		// builds from corner 0, both negative builds from corner 2, and any other mix, zero
		// included, leaves the mesh unchanged.
		var str0 = LineDesc.PointOnSideOfLine(points[0], edges[0]);
		var str2 = LineDesc.PointOnSideOfLine(points[2], edges[1]);
		var tmpv = new UnityScript.Lang.Array();
		var l = tmpv.length;
		var ret_vertices = new UnityScript.Lang.Array();
		var ret_uvs = new UnityScript.Lang.Array();
		var ret_t = new UnityScript.Lang.Array();
		float sts1 = default(float);
		int i1 = 0;
		var v2_tmp = new UnityScript.Lang.Array();
		Vector2 v2;
		Vector3 v3;
		Vector2 uv_v2;
		bool correct_quad_status = true;
		// Corner 1 is kept if it lies negative of edges[1], followed by side 1's crossing;
		// otherwise side 0's crossing takes its place. Corner 3 positive of edges[1] closes with
		// side 3's crossing; otherwise side 2's crossing and corner 3 follow. E.g. an edge cutting
		// sides 0 and 3 yields the triangle corner 0, crossing 0, crossing 3.
		if (!(str0 <= 0) && !(str2 <= 0))
		{
			tmpv.Push(points[0]);
			sts1 = LineDesc.PointOnSideOfLine(points[1], edges[1]);
			if (!(sts1 >= 0))
			{
				tmpv.Push(points[1]);
				s1b = LineDesc.GetSegmentsInsectionPoint(lines[1], edges[1]);
				tmpv.Push(s1b);

			} else  {
				s1b = LineDesc.GetSegmentsInsectionPoint(lines[0], edges[1]);
				tmpv.Push(s1b);

			}
			sts1 = LineDesc.PointOnSideOfLine(points[3], edges[1]);
			if (!(sts1 <= 0))
			{
				s3b = LineDesc.GetSegmentsInsectionPoint(lines[3], edges[1]);
				tmpv.Push(s3b);
			} else {
				s2b = LineDesc.GetSegmentsInsectionPoint(lines[2], edges[1]);
				tmpv.Push(s2b);
				tmpv.Push(points[3]);
			}
			l = tmpv.length;
			// Each kept point returns to local space and gets its UV from its offset within the
			// quad.
			for (i1 = 0; i1 < l; i1++)
			{
				v2 = (Vector2)tmpv[i1];
				v2 = v2 - position;
				v3 = new Vector3(v2.x, v2.y, fz);
				ret_vertices.Push(v3);

				uv_v2 = BGDecorManager.getUVWithOffset(this.parent.bgdecorSprite.collection, this.matName, this.width, this.height, v2, st);
				ret_uvs.Push(uv_v2);
			}
			// Fan triangulation from vertex 0: (0,1,2), then (0,k+2,k+3) for each extra vertex;
			// e.g. 5 vertices give (0,1,2), (0,2,3), (0,3,4).
			v2_tmp.Push(0);
			v2_tmp.Push(1);
			v2_tmp.Push(2);
			for (i1 = 0; i1 < l - 3; ++i1)
			{
				v2_tmp.Push(0);
				v2_tmp.Push(i1 + 2);
				v2_tmp.Push(i1 + 3);
			}
		}
		else if (!(str0 >= 0) && !(str2 >= 0))
		{
			// The same construction from corner 2 against edges[0], with the sign tests reversed.
			tmpv.Push(points[2]);
			sts1 = LineDesc.PointOnSideOfLine(points[1], edges[0]);
			if (!(sts1 <= 0))
			{
				tmpv.Push(points[1]);
				s1b = LineDesc.GetSegmentsInsectionPoint(lines[0], edges[0]);
				tmpv.Push(s1b);

			} else  {
				s1b = LineDesc.GetSegmentsInsectionPoint(lines[1], edges[0]);
				tmpv.Push(s1b);

			}
			sts1 = LineDesc.PointOnSideOfLine(points[3], edges[0]);
			if (!(sts1 >= 0))
			{
				s3b = LineDesc.GetSegmentsInsectionPoint(lines[2], edges[0]);
				tmpv.Push(s3b);
			} else {
				s2b = LineDesc.GetSegmentsInsectionPoint(lines[3], edges[0]);
				tmpv.Push(s2b);
				tmpv.Push(points[3]);
			}
			l = tmpv.length;
			for (i1 = 0; i1 < l; i1++)
			{
				v2 = (Vector2)tmpv[i1];
				v2 = v2 - position;
				v3 = new Vector3(v2.x, v2.y, fz);
				ret_vertices.Push(v3);

				uv_v2 = BGDecorManager.getUVWithOffset(this.parent.bgdecorSprite.collection, this.matName, this.width, this.height, v2, st);
				ret_uvs.Push(uv_v2);
			}
			// The same fan with each triangle's vertex order reversed.
			v2_tmp.Push(0);
			v2_tmp.Push(2);
			v2_tmp.Push(1);
			for (i1 = 0; i1 < l - 3; ++i1)
			{
				v2_tmp.Push(0);
				v2_tmp.Push(i1+3);
				v2_tmp.Push(i1+2);
			}
		} else {
			// no points inside the edge, discard.
			correct_quad_status = false;
		}
		if (correct_quad_status)
		{
			vertices = ret_vertices.ToBuiltin(typeof(Vector3)) as Vector3[];
			uvs = ret_uvs.ToBuiltin(typeof(Vector2)) as Vector2[];
			triangles = v2_tmp.ToBuiltin(typeof(int)) as int[];
			syncMeshes();
		}
	}
}
