using UnityEngine;

public class tint : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// Needs a tk2dSprite on this object. Only logs its shader name.
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		Material mater = sprite.renderer.material;
		Shader shader = mater.shader;
		Log.Debug ("name:" + shader.name);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
