/*
 * Builds at Start a fixed 2048 by 1536 quad mesh whose UVs run to 10 by 8, so the material's
 * texture, set to Repeat wrap mode, tiles in ten columns by eight rows.
 */
using UnityEngine;

public class MyPlaneRender : MonoBehaviour {

	// Use this for initialization
	public Vector3[] newVertices;
	public Vector2[] newUV;
	public int[] newTriangles;
	public Material mat;
	void Start () {
		Mesh mesh=new Mesh();
		GetComponent<MeshFilter>().mesh=mesh;
		
		// These public arrays are replaced here, so any values set in the inspector are discarded.
		newVertices=new Vector3[4];
		newUV = new Vector2[4];
		newTriangles=new int[6];
		
		float w=2048;
		float h=1536;
		newVertices[0] = new Vector3(0, 0, 0);
		newVertices[1] = new Vector3(w, 0, 0);
		newVertices[2] = new Vector3(w, h, 0);
		newVertices[3] = new Vector3(0, h, 0);
		
		int col=10;
		int row=8;
		newUV[0] = new Vector2(0.0f, 0.0f);
		newUV[1] = new Vector2(col*1.0f, 0.0f);
		newUV[2] = new Vector2(col*1.0f, row*1.0f);
		newUV[3] = new Vector2(0.0f, row*1.0f);

		// Two triangles sharing the 0-2 diagonal, wound to face -z to match the Vector3.back
		// normals.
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
		gameObject.renderer.material.mainTexture.wrapMode=TextureWrapMode.Repeat;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
}
