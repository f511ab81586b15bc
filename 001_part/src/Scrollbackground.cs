/*
 * Builds and animates a scrolling tile background as one mesh. createBackground reads a Hashtable
 * config (grid width and height, direction, speed, row-major tile ids, optional decors), lays each
 * grid cell out as two stacked quads in flat local space, and rotates every point through matrix
 * into the mesh vertices. On each Update, updateBlock moves the seam between every cell's two
 * quads and retextures them: the lower quad shows the top of the tile from the row behind, and the
 * upper quad shows the bottom of the cell's current tile. syncMeshes then pushes the arrays into
 * the mesh. bgVertices keeps the unrotated points that updateBlock edits, while vertices and uvs
 * hold what the mesh receives; Awake must build matrix before initWithConf runs, and Update does
 * nothing until isCreated is set.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class Scrollbackground : MonoBehaviour {
	public Vector3[] vertices;
	public Vector2[] uvs;
	public int[] triangles;
	public Material mat;
	public Vector3[] normals;
	public float w = 2048;
	public float h = 2048;
	
	public Array va;
	public Matrix4x4 matrix;
	public bool isCreated = false;
	public tk2dSprite bgdecorSprite;

	/// <summary>
	/// Counts the Update calls made after isCreated is set.
	/// </summary>
	public int k = 0;

	public Scrollbackground () {
		va = new Array(new object[] {new Vector3( 0, 0, 10), new Vector3(w, 0, 10), new Vector3(w, 0, 10), new Vector3(0, 0, 10), new Vector3(0, 0, 10), new Vector3(w, 0, 10), new Vector3(w, h, 10), new Vector3(0, h, 10)});
	}

	public void Awake () {
        // Rotation applied to every flat local point (grid vertices, edge points, decor positions,
        // anchor); with no translation and a scale of 1, MultiplyPoint3x4 only rotates.
        var quat = Quaternion.Euler (60, 0, -45);
		matrix = Matrix4x4.TRS (Vector3.zero, quat, new Vector3(1, 1, 1));
	}
	
	public virtual void initWithConf (Hashtable conf) {
		// adjustAnchor needs bgWidth, bgHeight and direction from createBackground, and isCreated
		// is set last so Update never runs on half-built arrays.
		createBackground (conf);
		adjustAnchor ();
		isCreated = true;
	}
	private float tileWidth = 256;
	private float tileHeight = 256;
	private Hashtable bgConf;
	private int bgWidth;
	private int bgHeight;
	private Array bgVertices = new Array();
	private Array bgUVs = new Array();
	private Array bgTriangles = new Array();
	[HideInInspector] public Vector3[] rectVertices;
	/// <summary>
	/// Every rotated mesh vertex has its z overwritten with this value, so the depth the rotation
	/// produces is discarded.
	/// </summary>
	private float fz = 100;
	private int[] bgGidMap;
	/// <summary>
	/// One entry per cell in row-major order, holding the grid row whose tile the cell currently
	/// shows as its current tile; it starts as the cell's own row and wraps as updateBlock scrolls.
	/// </summary>
	private Array bgRowMap = new Array();
	
	public int direction;	// 0 - none, -1 - down, + 1 - up
	/// <summary>
	/// Local units added to or subtracted from each cell's seam per Update call; no frame time is
	/// used, so the scroll rate follows the frame rate.
	/// </summary>
	public float speed = 10;
	
	/// <summary>
	/// Built in createBackground: edges[0] runs through edgePoints 0 and 1 on the grid's bottom,
	/// and edges[1] through points 2 and 3 on its top; both are handed to every decor.
	/// </summary>
	public LineDesc[] edges;
	public Vector2[] edgePoints;
	public void Update () {
		if (!isCreated) return;
		k++;
		
		// All cells are updated before syncMeshes, so the mesh receives one consistent frame.
		for (int row = 0; row < bgHeight; row++) {
			for (int col = 0; col < bgWidth; col++)
				updateBlock (row, col);
		}
		
		syncMeshes ();
		
		Debug.DrawLine(transform.TransformPoint(edgePoints[0]), transform.TransformPoint(edgePoints[1]), Color.yellow);
		Debug.DrawLine(transform.TransformPoint(edges[1].pA), transform.TransformPoint(edges[1].pB), Color.blue);	
		updateDecors ();
	}
	
	public virtual void syncMeshes () {
		// The normals array is the all-forward one from createWithMesh, and bounds are
		// recalculated because the seam vertices moved.
		var mesh = GetComponent<MeshFilter>().mesh;
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.normals = normals;
		mesh.triangles = triangles;
		mesh.RecalculateBounds ();
	}
	
	public virtual void createWithMesh (Vector3[] vv, Vector2[] uv, int[] tr, Material mt) {
		var mesh = new Mesh ();
		GetComponent<MeshFilter>().mesh = mesh;
		mesh.Clear ();
		
		mesh.vertices = vv;
		mesh.uv = uv;
		mesh.triangles = tr;
		
		gameObject.GetComponent<Renderer>().material = mt;
		
		// The forward normals are kept in the normals field, which syncMeshes reassigns on every
		// frame, so RecalculateNormals only affects the mesh until the first sync.
		normals = new Vector3[vv.Length];
		for (int i = 0 ; i < vv.Length; i++) {
			normals[i] = Vector3.forward;
		}
		mesh.normals = normals;
		mesh.RecalculateNormals ();
		mesh.Optimize ();
	}
	
	static int indentPixel = 2;
	public virtual void createBackground (Hashtable conf) {
		bgConf = conf;
		// tiles must hold width*height ids in row-major order, indexed as row*bgWidth+col.
		bgWidth = System.Convert.ToInt32(conf["width"]);
		bgHeight = System.Convert.ToInt32(conf["height"]);
		direction = System.Convert.ToInt32(conf["dir"]);
		if (conf.ContainsKey("speed"))
			speed = System.Convert.ToSingle(conf["speed"]);
		edges = new LineDesc[2];
		var tiles = conf["tiles"] as Array;
		bgGidMap = (int[])tiles.ToBuiltin (typeof(int));
		
		bgUVs.Clear ();
		for (int row = 0; row < bgHeight; row++) {
			for (int col = 0; col < bgWidth; col++) {
				// Pushed in the same row-major order as the cells, so the bgRowMap index matches
				// row*bgWidth+col.
				bgRowMap.Push (row);
				int gid = System.Convert.ToInt32(tiles[row * bgWidth + col]);
				createBlock(row, col, gid);
			}
		}

		// Example: a 3x2 grid gives 6 cells, 48 vertices and uvs, and 72 triangle indices; each
		// flat point is rotated and then given z = fz.
		Array vertexArray = new Array();
		for (int i = 0; i < bgVertices.length; i++) {
			Vector3 p = (Vector3)bgVertices[i];
			Vector3 transP = matrix.MultiplyPoint3x4 (p);
			transP.z = fz;
			vertexArray.Push (transP);
		}
		vertices = (Vector3[])vertexArray.ToBuiltin (typeof(Vector3));
		
		// Points 0 and 1 lie on the bottom grid edge and points 2 and 3 on the top edge, each
		// extended 1024 units past both sides before rotation; only x and y are kept.
		edgePoints = new Vector2[4];
		int padding = 1024;
		Vector3 tp = (Vector3)bgVertices[0];
		tp.x -= padding;
		tp = matrix.MultiplyPoint3x4(tp);
		edgePoints[0] = new Vector2(tp.x, tp.y);
		tp = (Vector3)bgVertices[0];
		tp.x += bgWidth * tileWidth + padding;
		tp = matrix.MultiplyPoint3x4(tp);
		edgePoints[1] = new Vector2(tp.x, tp.y);
		
		edges[0] = LineDesc.GetLineDescFromPoints(edgePoints[0], edgePoints[1]);
		
		tp = (Vector3)bgVertices[0];
		tp.x -= padding;
		tp.y += bgHeight * tileHeight;

		tp = matrix.MultiplyPoint3x4 (tp);
		edgePoints[2] = new Vector2(tp.x, tp.y);
		tp = (Vector3)bgVertices[0];
		tp.x += padding + bgWidth * tileWidth;
		tp.y += bgHeight * tileHeight;

		
		tp = matrix.MultiplyPoint3x4 (tp);
		edgePoints[3] = new Vector2(tp.x, tp.y);
		edges[1] = LineDesc.GetLineDescFromPoints(edgePoints[2], edgePoints[3]);
		
		Vector2[] resultUVS = new Vector2[bgUVs.length];
		for (int j = 0; j < bgUVs.length; j++) {
			resultUVS[j] = (Vector2)bgUVs[j];
		}
		uvs = resultUVS;
		triangles = (int[])bgTriangles.ToBuiltin (typeof(int));
		createWithMesh (vertices, uvs, triangles, mat);
		
		if (conf.ContainsKey("decors")) {
			Array decors = conf["decors"] as Array;
			createDecors  (decors);
		}
	}
		
	
	public Array allDecors = new Array();
	/// <summary>
	/// Each decor is made by BGDecorManager, parented here, and placed at its row and col in tile
	/// units rotated through matrix, with z taken from its own fz; its speed defaults to the
	/// background's unless its config gives one.
	/// </summary>
	public virtual void createDecors (Array decors) {
		for (int i = 0; i < decors.length; i++) {
			Hashtable decorConf = decors[i] as Hashtable;
			GameObject decorObj = BGDecorManager.getInstance ()
				.createDecor (decorConf, this);
			BackgroundDecor decor = (BackgroundDecor)decorObj.GetComponent("BackgroundDecor");
			decorObj.transform.parent = transform;
			
			float row = System.Convert.ToSingle(decorConf["row"]);
			float col = System.Convert.ToSingle(decorConf["col"]);
			float speed = this.speed;
			if (decorConf.ContainsKey("speed"))
				speed = System.Convert.ToSingle(decorConf["speed"]);
			decor.speed  = speed;
			Vector3 decorTileLocalPos = new Vector3(col * tileWidth, row * tileHeight, 100);
			decor.decorPos = decorTileLocalPos;
			
			Vector3 localPos = decorTileLocalPos;
			localPos = matrix.MultiplyPoint3x4(localPos);
			localPos.z = decor.fz;
			decorObj.transform.localPosition = localPos;
			allDecors.Push (decorObj);
		}
	}
	/// <summary>
	/// Vertices 0 to 3 form the lower quad, which starts with zero height because all four sit at
	/// y, and vertices 4 to 7 form the upper quad covering the whole tile; the lower quad takes the
	/// wrapped previous row's tile. For the first cell the indices are 0,3,1,0,2,3 and 4,7,5,4,6,7.
	/// </summary>
	public virtual void createBlock (int row, int col, int gid) {
		float y = row * tileWidth;
		float x = col * tileHeight;
		Vector3[] vv = new Vector3[] {
			new Vector3(x, y, fz), new Vector3(x + tileWidth, y, fz), 
			new Vector3(x, y, fz), new Vector3(x + tileWidth, y, fz),
			new Vector3(x, y, fz), new Vector3(x + tileWidth, y, fz),
			new Vector3(x, y + tileHeight, fz), new Vector3(x + tileWidth, y + tileHeight, fz)};
			
		var prevRow = getPrevRow(row);
		var prevGid = gidAtPos (prevRow, col);
		
		var uv1 = getUVAtPos(prevGid);
		var uv2 = getUVAtPos(gid);
		
		var lastIndex = appendToMesh (vv, uv1, uv2);
				
		int[] ind = new int[] {lastIndex, lastIndex + 3, lastIndex+1, lastIndex, lastIndex+2, lastIndex+3,
						lastIndex+4, lastIndex+4+3, lastIndex+4+1, lastIndex+4, lastIndex+4+2, lastIndex+4+3};
		bgTriangles = bgTriangles.Concat (ind);
	}
	
	/// <summary>
	/// Returns the index of the first of the eight appended vertices; uv1 goes to the lower quad
	/// and uv2 to the upper one, keeping bgUVs aligned with bgVertices.
	/// </summary>
	public virtual int appendToMesh (Vector3[] vv, Vector2[] uv1, Vector2[] uv2) {
		var lastIndex = bgVertices.length;
		for (int i = 0; i < 8; i++) 
			bgVertices.Push (vv[i]);

		for (int j = 0; j < 4; j++) {
			bgUVs.Push (uv1[j]);
		}
		
		for (int k = 0; k < 4; k++) {
			bgUVs.Push (uv2[k]);
		}
		return lastIndex;
	}
	
	public virtual int getPrevRow (int row) {
		// Rows wrap: with bgHeight 4, getPrevRow(0) is 3 and getNextRow(3) is 0; with bgHeight 1,
		// both return 0.
		if (row == 0) row = bgHeight - 1;
		else row--;
		return row;
	}
	public virtual int getNextRow (int row) {
		if (row == bgHeight - 1) row = 0;
		else row++;
		return row;
	}
	
	public virtual int gidAtPos (int row, int col) {
		return bgGidMap[row * bgWidth + col];
	}
	
	/// <summary>
	/// Shared buffer returned by getUVWithSize; each call overwrites the previous result.
	/// </summary>
	public Vector2[] tmpUVs = new Vector2[4];

	/// <summary>
	/// Maps a 1-based tile id to four UVs in the material's atlas of 256-pixel tiles, counted left
	/// to right from the top row and inset by indentPixel on every side. Example: a 1024x1024
	/// texture has 4 tiles per row, so gid 6 gives x=256 and y=512, u from 258/1024 to 510/1024,
	/// and v from 514/1024 to 766/1024. Entries 0 and 2 are the left side and 0 and 1 the bottom.
	/// </summary>
	public virtual Vector2[] getUVAtPos (int gid) {
		var uvArr = new Vector2[4];
		int w = (int)(mat.mainTexture.width / tileWidth);
		
		var rr = (gid - 1) % w;
		
		int cc = (int)Mathf.Floor((gid - 1) / w);
		
		float x = rr * tileWidth;
		float y = mat.mainTexture.height - (cc + 1) * tileHeight;
		
		uvArr[0].x = uvArr[2].x = (x + indentPixel) / mat.mainTexture.width;
		uvArr[1].x = uvArr[3].x = (x + tileWidth - indentPixel) / mat.mainTexture.width;

		
		uvArr[0].y = uvArr[1].y = (y + indentPixel) / mat.mainTexture.height;
		uvArr[2].y = uvArr[3].y = (y + tileHeight - indentPixel) / mat.mainTexture.height;
		return uvArr;
	}
	/// <summary>
	/// Like getUVAtPos, but covers only deltaY pixels of the tile's height: type 0 takes the strip
	/// ending at the tile's top, and any other type takes the strip starting at its bottom.
	/// </summary>
	public virtual Vector2[] getUVWithSize (int gid, float deltaY, int type) {
		var uvArr = tmpUVs;
		int w = (int)(mat.mainTexture.width / tileWidth);
		
		var rr = (gid - 1) % w;
		
		int cc = (int)Mathf.Floor((gid - 1) / w);
		
		float x = rr * tileWidth;
		float y = mat.mainTexture.height - (cc + 1) * tileHeight;
		
		uvArr[0].x = uvArr[2].x = (x + indentPixel) / mat.mainTexture.width;
		uvArr[1].x = uvArr[3].x = (x + tileWidth - indentPixel) / mat.mainTexture.width;

		
		if (type == 0) {
			uvArr[0].y = uvArr[1].y = (y + tileHeight - deltaY + indentPixel) / mat.mainTexture.height;
			uvArr[2].y = uvArr[3].y = (y + tileHeight - indentPixel) / mat.mainTexture.height;
		} else {
			uvArr[0].y = uvArr[1].y = (y + indentPixel) / mat.mainTexture.height;
			uvArr[2].y = uvArr[3].y = (y + deltaY - indentPixel) / mat.mainTexture.height;
		}						
		return uvArr;
	}
	public virtual void updateBlock (int row, int col) {
		if (direction == 0)
			return;
		var index = row * bgWidth + col;
		// Cells were appended row-major with eight vertices each, so offset addresses this cell in
		// bgVertices, vertices and uvs alike.
		var offset = index * 8;
		
		// p0 is the cell's bottom-left corner and p5 its top-left corner; p1 to p4 are the seam
		// vertices 2 to 5.
		var p0 = (Vector3)bgVertices[offset + 0];
		var p1 = (Vector3)bgVertices[offset + 2];
		var p2 = (Vector3)bgVertices[offset + 3];
		var p3 = (Vector3)bgVertices[offset + 4];
		var p4 = (Vector3)bgVertices[offset + 5];
		var p5 = (Vector3)bgVertices[offset + 6];
		var newY = p1.y;
		
		int previousRow = System.Convert.ToInt32(bgRowMap[index]);
		var prevRow = getPrevRow(previousRow);
		var nextRow = getNextRow(previousRow);

		var curGid = gidAtPos(previousRow, col);
		var prevGid =gidAtPos (prevRow, col);
		// Moving up, the seam climbs to the top, then drops to the bottom while the tiles shift
		// one row back. Example: with speed 10 and a 256-unit tile, the seam sits 10n above the
		// bottom after n calls and wraps on the 26th call, dropping the 4-unit overshoot.
		if (direction > 0) {
			newY += speed;
			if (newY >= p5.y) {
				newY = p0.y;
				
				curGid = prevGid;
				prevGid = gidAtPos (getPrevRow(prevRow), col);
				
				bgRowMap[index] = prevRow;
			}
		} else {
			// Moving down mirrors this: at the bottom the seam jumps to the top, the current tile
			// becomes the previous one, and the next row's tile becomes current.
			newY -= speed;
			if (newY <= p0.y) {
				newY = p5.y;
				
				prevGid = curGid;
				curGid = gidAtPos (getNextRow(previousRow), col);
				
				bgRowMap[index] = nextRow;
			}
		}
		
		var deltaY = newY - p0.y;
		// uvArr0 must be copied into uvs before the second getUVWithSize call, because both calls
		// return the same tmpUVs array.
		var uvArr0 = getUVWithSize (prevGid, deltaY, 0);
		int i = 0;
		for (i = offset; i < offset + 4; i++) {
			uvs[i] = uvArr0[i - offset];
		}
		
		
		deltaY = p5.y - newY;
		var uvArr1 = getUVWithSize (curGid, deltaY, 1);
		for (i = offset + 4; i < offset + 8; i++) {
			uvs[i] = uvArr1[i - offset - 4];
		}
		
		
		// bgVertices keeps the flat point for the next call's reads, while vertices gets the
		// rotated point with z = fz for the mesh.
		p1.y = p2.y = p3.y = p4.y = newY;
		bgVertices[offset + 2] = p1;
		bgVertices[offset + 3] = p2;
		bgVertices[offset + 4] = p3;
		bgVertices[offset + 5] = p4;
		
		var newVertexV = matrix.MultiplyPoint3x4(p1);
		newVertexV.z = fz;
		vertices[offset + 2] = newVertexV;

		newVertexV = matrix.MultiplyPoint3x4(p2);
		newVertexV.z = fz;
		vertices[offset + 3] = newVertexV;
		
		newVertexV = matrix.MultiplyPoint3x4(p3);
		newVertexV.z = fz;
		vertices[offset + 4] = newVertexV;
		
		newVertexV = matrix.MultiplyPoint3x4(p4);
		newVertexV.z = fz;
		vertices[offset + 5] = newVertexV;

	}
	
	public virtual void adjustAnchor () {
		// The anchor sits at the grid's horizontal middle, on the bottom edge or, when direction
		// is -1, on the top edge; with 4 columns its x is 512. The position becomes the world
		// point under the screen's center, about 60% up and 100 units from the main camera, minus
		// the rotated anchor.
		float rightBottomX = (float)bgWidth * 0.5f * tileWidth;
		float rightBottomY = 0;
		if (direction == -1)
			rightBottomY = (float)bgHeight * tileHeight;
		var v = new Vector3(rightBottomX, rightBottomY, fz);
		v = matrix.MultiplyPoint3x4(v);
		v.z = fz;
		var panelPos = new Vector3((float)(Screen.width/2), (float)(Screen.height/2 + Screen.height / 10), 100);
		panelPos = Camera.main.ScreenToWorldPoint (panelPos);
		transform.position = new Vector3(panelPos.x - v.x, panelPos.y - v.y, fz);

	}
	
	public virtual void updateDecors () {
		foreach (object go in allDecors) {
			GameObject decorObj = go as GameObject;
			BackgroundDecor decor = (BackgroundDecor)decorObj.GetComponent("BackgroundDecor");
			var worldPos = decor.decorPos;
			// Each decor moves by its own speed in the scroll direction. Going down, once it
			// passes -2048 (8 tiles) it jumps to the grid's top; going up, once it passes +2048 it
			// jumps to -1024.
			worldPos.y += decor.speed * direction;
			if (direction == -1 && worldPos.y <= -tileHeight * 8) {
				worldPos.y = tileHeight * bgHeight;
			} else if (direction == 1 && worldPos.y >= tileHeight * 8) {
				worldPos.y = -1024;
			}
			Vector3 localPos = worldPos;
			localPos = matrix.MultiplyPoint3x4(localPos);
			localPos.z = decor.fz;
			decorObj.transform.localPosition = localPos;
			
			// The flat position is stored back on the decor so the next frame continues from it.
			decor.decorPos = worldPos;
			decor.updateMesh (edges, edgePoints);
		}
	}
}
