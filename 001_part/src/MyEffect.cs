/*
 * Makes a tk2dSprite glow with a sine-driven tint or vertex-colour pulse on its body, plus an
 * optional outline. The outline is a separate mesh built from sixteen shifted copies of the
 * sprite's quad. startEffects builds it and turns on the per-frame work in Update, stopEffects
 * destroys it and restores the colours, and toggleEffect switches between the two. Start resolves
 * the sprite, EffectTarget or this object's own tk2dSprite, and every effect uses it, so effects
 * must start after Start, as autoStart does.
 */
using UnityEngine;

[System.Serializable]
public class MyEffect : MonoBehaviour
{
    public tk2dSprite EffectTarget;
    /// <summary>
    /// Distance in local units that each outline copy is shifted from the sprite.
    /// </summary>
    public float r = 1;
    /// <summary>
    /// Multiplier on level time in every sine, so higher values pulse faster.
    /// </summary>
    public float flashSpeed = 5;
    public Color bodyColor0 = Color.white;
    public Color bodyColor1 = Color.black;

    public Color borderColor0 = Color.white;
    public Color borderColor1 = Color.black;
	public bool isBodyFlash;
	public bool isBorderFlash;
	public bool isBorderShown=true;
	/// <summary>
	/// 0 tints the material, 1 pulses vertex colours with a per-corner phase, and 2 cycles red,
	/// green and blue at different rates.
	/// </summary>
	public int bodyflashMode=0;
	private bool isEffectsActive=false;

	public bool autoStart;
	private GameObject border;

	private tk2dSprite thisSp;

	/// <summary>
	/// Phase offset for each vertex, chosen by its index modulo 4, so the corners of a quad pulse
	/// out of step.
	/// </summary>
	static float[] idx = { 1.2f, 2.4f, 1.2f, 0 };
	
	// Use this for initialization
	public virtual void  Start ()
	{
		if(EffectTarget!=null)
			thisSp=EffectTarget;
		else
			thisSp=(tk2dSprite)(gameObject.GetComponent("tk2dSprite"));
		if(autoStart)
		startEffects();
	}
	
	// Update is called once per frame
	public virtual void   Update ()
	{
		if(!isEffectsActive)return;
		 useTempShader();
        if (isBorderFlash && border != null)
        {
            // 0.5 + sin*0.5 stays in 0..1, so the colour swings between the two endpoints.
            Color c = Color.Lerp(borderColor0, borderColor1, 0.5f + Mathf.Sin(Time.timeSinceLevelLoad * flashSpeed) * 0.5f);
            border.GetComponent<Renderer>().material.color = c;
        }
        if (isBodyFlash)
            if (bodyflashMode == 0)
            {
                Color c = Color.Lerp(bodyColor0, bodyColor1, 0.5f + Mathf.Sin(Time.timeSinceLevelLoad * flashSpeed) * 0.5f);
                thisSp.GetComponent<Renderer>().material.SetColor("_TintColor", c);
            }
            else if (bodyflashMode == 1)
            {
                // Colours go to this object's own MeshFilter, while the vertex count comes from
                // the target sprite.
                MeshFilter meshFilter = (MeshFilter)gameObject.GetComponent("MeshFilter");
                Mesh curmesh = meshFilter.mesh;
                Vector3[] vert = thisSp.mesh.vertices;
                Color[] ccs = new Color[vert.Length];
                for (int t = 0; t < vert.Length; ++t)
                {
                    float p = 0.5f + Mathf.Sin(Time.timeSinceLevelLoad * flashSpeed + idx[t % 4]) * 0.5f;
                    ccs[t] = Color.Lerp(bodyColor0, bodyColor1, p);
                }
                curmesh.colors = ccs;
            }
            else if (bodyflashMode == 2)
            {
                MeshFilter meshFilter = (MeshFilter)gameObject.GetComponent("MeshFilter");
                Mesh curmesh = meshFilter.mesh;
                Vector3[] vert = curmesh.vertices;
                Color[] ccs = new Color[vert.Length];
                for (int t = 0; t < vert.Length; ++t)
                {
                    // Three sines at 0.6, 1 and 1.4 times flashSpeed drift out of phase, so the
                    // colour wanders through hues.
                    float r = 0.5f + Mathf.Sin(Time.timeSinceLevelLoad * flashSpeed * 0.6f + idx[t % 4]) * 0.5f;
                    float g = 0.5f + Mathf.Sin(Time.timeSinceLevelLoad * flashSpeed + idx[t % 4]) * 0.5f;
                    float b = 0.5f + Mathf.Sin(Time.timeSinceLevelLoad * flashSpeed * 1.4f + idx[t % 4]) * 0.5f;
                    ccs[t] = new Color(r, g, b);
                }
                curmesh.colors = ccs;
            }
	}


	/// <summary>
	/// Sixteen unit directions evenly spaced around a circle. Each gives one shifted copy of the
	/// sprite for the outline.
	/// </summary>
	static Vector3[] coneTapPos={new Vector3(1,0,0.01f),new Vector3(0.924f,0.383f,0.01f),new Vector3(0.707f,0.707f,0.01f),new Vector3(0.383f,0.924f,0.01f),new Vector3(0,1,0.01f),new Vector3(-0.383f,0.924f,0.01f),new Vector3(-0.707f,0.707f,0.01f),new Vector3(-0.924f,0.383f,0.01f),new Vector3(-1,0,0.01f),new Vector3(-0.924f,-0.383f,0.01f),new Vector3(-0.707f,-0.707f,0.01f),new Vector3(-0.383f,-0.924f,0.01f),new Vector3(0,-1,0.01f),new Vector3(0.383f,-0.924f,0.01f),new Vector3(0.707f,-0.707f,0.01f),new Vector3(0.924f,-0.383f,0.01f)};
    static Vector3[] coneTap2Scale ={ new Vector3(1.2f, 1.2f, 0.01f), new Vector3(1.15f, 1.15f, 0.01f), new Vector3(1.1f, 1.1f, 0.01f) };

	private void showTaps(bool b){
		if(b){
			// The outline is built only once; calling again while it exists does nothing.
			if(border==null){
				Log.Debug("showTaps");
				Vector2[] newUV = new Vector2[4 * coneTapPos.Length]; 
				Color[] newCL = new Color[4 * coneTapPos.Length]; 
				Vector3[] newVV = new Vector3[4 * coneTapPos.Length]; 
				int[] newTri = new int[6 * coneTapPos.Length]; 
				int cnt=0;
				foreach(Vector3 one in coneTapPos){
					// Mesh.uv and Mesh.vertices return copies, so shifting them leaves the
					// sprite's mesh untouched.
					Vector2[] tmpUV = thisSp.mesh.uv; 
					Color[] tmpCL = new Color[4]; 
					Vector3[] sprLocalVV = thisSp.mesh.vertices; 
					for (int i = 0; i < 4; i++) 
					{ 
						tmpCL[i] = borderColor0;
						sprLocalVV[i]=sprLocalVV[i]+one*r;

						newUV[cnt * 4 + i] = tmpUV[i]; 
						newVV[cnt * 4 + i] = sprLocalVV[i]; 
						newCL[cnt * 4 + i] = new Color(1, 1, 1, 1); 
					} 
					// Two triangles per quad, (0,2,3) and (0,3,1), offset by 4 vertices per copy.
					// Sixteen copies give 64 vertices and 96 indices.
					newTri[cnt * 6 + 0] = cnt * 4; 
					newTri[cnt * 6 + 1] = cnt * 4 + 2; 
					newTri[cnt * 6 + 2] = cnt * 4 + 3; 
					newTri[cnt * 6 + 3] = cnt * 4; 
					newTri[cnt * 6 + 4] = cnt * 4 + 3; 
					newTri[cnt * 6 + 5] = cnt * 4 + 1; 
					cnt++;
				}
				border = new GameObject();
				border.name = "border";
				border.AddComponent<MeshFilter>();
				border.AddComponent<MeshRenderer>();
				// Parented to the sprite so it follows it, and set 0.1 along z from it.
				border.transform.parent =thisSp.transform;
				border.transform.localPosition=new Vector3(0,0,0.1f);
				border.transform.localScale=new Vector3(1,1,1);
				// Reuses the sprite's material so the copies sample the same texture.
				Material mt = thisSp.GetComponent<Renderer>().sharedMaterial;
				createMesh(border, newVV, newUV, newCL, newTri, mt); 
			}
		}else{
			if(border!=null){Destroy(border);border=null;}
		}
	}
	/// <summary>
	/// Starts the effects.
	/// </summary>
	public virtual void startEffects(){
        // Restarting tears down the old outline first, so it is rebuilt from the current sprite.
        if (true == isEffectsActive)
            stopEffects();
		if(isBorderShown){
			showTaps(true);
		}
		useTempShader();
		isEffectsActive=true;
	}

	public virtual void useTempShader(){
		if(border!=null){
			tk2dSprite sp0=(tk2dSprite)gameObject.GetComponent("tk2dSprite");
			Shader sp=Shader.Find("GUI/Text Shader");
			// Renderer.material gives this renderer its own copy, so the swap leaves the sprite's
			// shared material alone. With the text shader the copies draw as a flat silhouette in
			// the material colour, which Update's border flash changes.
			border.GetComponent<Renderer>().material.shader=sp;
		}

	}

	/// <summary>
	/// 0.1 grey darkens the sprite; 0.5 grey is the neutral tint that stopEffects also restores.
	/// </summary>
	public virtual void showDark(bool b){
		if(b){
			if(thisSp!=null)
				thisSp.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.1f, 0.1f, 0.1f,1));
		}else{
			if(thisSp!=null)
				thisSp.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f,1));
		}
	}
	/// <summary>
	/// Stops the effects.
	/// </summary>
	public virtual void stopEffects(){
		showTaps(false);
		isEffectsActive=false;

        // Mode 0 only changed the material tint. Other modes wrote vertex colours, which are reset
        // to white.
        if (bodyflashMode == 0)
        {
            if (thisSp != null)
                thisSp.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1));
        }
        else
        {
            MeshFilter meshFilter = (MeshFilter)gameObject.GetComponent("MeshFilter");
            Mesh curmesh = meshFilter.mesh;
            Vector3[] vert = thisSp.mesh.vertices;
            Color[] ccs = new Color[vert.Length];
            for (int t = 0; t < vert.Length; ++t)
                ccs[t] = Color.white;
            curmesh.colors = ccs;
        }
	}

   

	public virtual void toggleEffect(){
		if(isEffectsActive){
			stopEffects();
		}else{
			startEffects();
		}
	}


	/// <summary>
	/// 创建新的网格
	/// </summary>
	/// <param name='go'>
	/// 要附加网格的对象
	/// </param>
	/// <param name='vv'>
	/// 顶点数组
	/// </param>
	/// <param name='uv'>
	/// UV坐标数组
	/// </param>
	/// <param name='color'>
	/// 顶点着色数组
	/// </param>
	/// <param name='tr'>
	/// 面定义数组
	/// </param>
	/// <param name='mt'>
	/// 材质
	/// </param>
	private void createMesh(GameObject go, Vector3[] vv, Vector2[] uv, Color[] color, int[] tr, Material mt)
	{
		Log.Debug("createMesh");
		Mesh mesh = new Mesh();
		mesh.Clear();
		// Vertices go in before triangles, since Unity checks triangle indices against the current
		// vertex count.
		mesh.vertices = vv;
		mesh.uv = uv;
		mesh.colors = color;
		mesh.triangles = tr;
		((MeshFilter)go.GetComponent(typeof(MeshFilter))).mesh = mesh;
		go.GetComponent<Renderer>().material=mt;
	}
}
