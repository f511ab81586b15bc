/*
 * Builds a single quad mesh on Awake, and in the editor through ExecuteInEditMode, from the
 * inspector-set position and size. Its UVs span bgCol by bgRow, so the material's texture, set to
 * Repeat, tiles that many times across the quad.
 */
using UnityEngine;
[ExecuteInEditMode]
public class MyBgRender : MonoBehaviour {

	// Use this for initialization
	private Vector3[] newVertices;
	private Vector2[] newUV;
	public int[] newTriangles;
	public Material mat;

	public float bgX;
	public float bgY;
	public float bgW;
	public float bgH;
	public int bgCol;
	public int bgRow;

	void Awake () {
		Mesh mesh=new Mesh();
		GetComponent<MeshFilter>().mesh=mesh;
		
		newVertices=new Vector3[4];
		newUV = new Vector2[4];
		newTriangles=new int[6];

		newVertices[0] = new Vector3(bgX, bgY, 0);
		newVertices[1] = new Vector3(bgX+bgW, bgY, 0);
		newVertices[2] = new Vector3(bgX+bgW, bgY+bgH, 0);
		newVertices[3] = new Vector3(bgX, bgY+bgH, 0);

		// UVs run past 1 on purpose: with bgCol 10 and bgRow 8, u goes 0 to 10 and v goes 0 to 8,
		// so Repeat wrap draws ten columns by eight rows of the texture.
		newUV[0] = new Vector2(0.0f, 0.0f);
		newUV[1] = new Vector2(bgCol*1.0f, 0.0f);
		newUV[2] = new Vector2(bgCol*1.0f, bgRow*1.0f);
		newUV[3] = new Vector2(0.0f, bgRow*1.0f);
		
		// The two triangles 0-2-1 and 0-3-2 share the diagonal 0-2 and are wound to face -z,
		// matching the Vector3.back normals below.
		newTriangles[0]=0;
		newTriangles[1]=2;
		newTriangles[2]=1;
		newTriangles[3]=0;
		newTriangles[4]=3;
		newTriangles[5]=2;

		mesh.Clear();
		mesh.vertices=newVertices;
		mesh.uv=newUV;
		mesh.triangles=newTriangles;

		Vector3[] normals=new Vector3[newVertices.Length];
		for (int i=0; i<newVertices.Length; i++)
			normals[i] = Vector3.back;
		mesh.normals=normals;
		
		gameObject.renderer.material=mat;
		gameObject.renderer.sharedMaterial.mainTexture.wrapMode=TextureWrapMode.Repeat;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
