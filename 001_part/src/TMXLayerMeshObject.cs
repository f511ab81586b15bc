/*
 * Receives one batched mesh from TMXLayerRender. createWithMesh builds a new Mesh from the given
 * arrays, assigns it to the MeshFilter, sets the renderer's material, and resets local scale to
 * one.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class TMXLayerMeshObject : MonoBehaviour
{
	public TMXLayerMeshObject()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void createWithMesh(Vector3[] vv, Vector2[] uv, Color[] color, int[] tr, Material mt)
	{
		Mesh mesh = new Mesh();
		((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = mesh;
		mesh.Clear();
		// Vertices are set before triangles because Unity checks triangle indices against the
		// vertex count.
		mesh.vertices = vv;
		mesh.uv = uv;
		mesh.colors = color;
		mesh.triangles = tr;
		gameObject.GetComponent<Renderer>().material = mt;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public virtual void Main()
	{
	}
}
