/*
 * Drives an isometric tile map GameObject. It zooms and scrolls the map's transform, converts
 * between world, local and tile coordinates, builds one child layer renderer per TMX layer, and
 * queries child MapDecor objects. setTileMap and forceUpdate only set isDirty. The next Update
 * that finds the current nation ready then runs checkLayers, which recreates the layer children
 * from tmx. Tile positions come from tmx.pos2Vector2, and localToTile maps local points back to
 * tile indices. The decor queries scan direct children, filtering on Building or FightUnit models
 * and on whether the current nation reports the decor's cells as occupied.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;

[Serializable]
public class TMXMapRender : MonoBehaviour {
	public Material[] mat;
	public TMXTileMap tmx;
	public TMXLayerRender[] layers;

	public GameObject layerRenderPref;
	private Mesh srcMesh;
	private Mesh dstMesh;

	Hashtable all_data = new Hash();
	bool isDirty = false;
	
	private Vector3 oldPosition;
	/// <summary>
	/// Holds the last scale accepted by zoomTo after device clamping.
	/// </summary>
	public float scaleDirty; //去掉缩放后除的误差

	// 视角放大
	public void ZoomIn()
	{
		// Steps the current x scale by 0.05 and clamps it to 0.2–3 here. zoomTo then clamps again
		// to the device limits.
		float ratio = this.transform.localScale.x + 0.05f;
		ratio = Mathf.Clamp(ratio, 0.2f, 3f);
		this.zoomTo(ratio, 1f);
	}

	// 视角缩小
	public void ZoomOut()
	{
		float ratio = this.transform.localScale.x - 0.05f;
		ratio = Mathf.Clamp(ratio, 0.2f, 3f);
		this.zoomTo(ratio, 1f);
		MissionManager.getInstance().Process("ZoomOutMap");
	}

	/// <summary>
	/// Zooms about Config.ZOOM_FOCUS, a point given as fractions of the screen size.
	/// </summary>
	public void zoomTo(float newScale, float time) {
		this.zoomTo(newScale, Config.ZOOM_FOCUS, time);
	}


	/// <summary>
	/// Multiplies the current scale, e.g. zb 1.1 at scale 2 asks for 2.2, applied about focus.
	/// </summary>
	public void zoomBy(float zb, Vector2 focus) {
		this.zoomTo(this.transform.localScale.x*zb, focus, 0);
	}
	
	public void zoomTo(float newScale, Vector2 focus, float time) {
		float MIN = Config.ZOOM_MIN;
		float MAX = Config.ZOOM_MAX;
		// Device types not listed keep Config.ZOOM_MIN and ZOOM_MAX.
		switch (Environment.currentDeviceType) {
		case Environment.DeviceType.IPhone: 
			MIN = Config.ZOOM_MIN_IPONE;
			MAX = Config.ZOOM_MAX_IPONE;
			break;
		case Environment.DeviceType.IPhone4:
			MIN = Config.ZOOM_MIN_IPONE4;
			MAX = Config.ZOOM_MAX_IPONE4;
			break;
		case Environment.DeviceType.IPhone5:
			MIN = Config.ZOOM_MIN_IPONE5;
			MAX = Config.ZOOM_MAX_IPONE5;
			break;
		case Environment.DeviceType.IPad:
			MIN = Config.ZOOM_MIN_IPAD2;
			MAX = Config.ZOOM_MAX_IPAD2;
			break;
		case Environment.DeviceType.NewIPad:
			MIN = Config.ZOOM_MIN_NEWIPAD;
			MAX = Config.ZOOM_MAX_NEWIPAD;
			break;
		default:
			break;
		}
		
		newScale = Mathf.Clamp(newScale, MIN, MAX);
		scaleDirty = newScale;
		// Any zoom that lowers the scale reports the ZoomOutMap mission step.
		if(newScale < this.transform.localScale.x)
			MissionManager.getInstance().Process("ZoomOutMap");

		Log.Debug("zoomTo(newScale:["+newScale+"],focus:["+focus+"],time:"+time);

		// focus is a fraction of the screen size, so (0.5, 0.5) is the screen center; its world
		// point is the one that must stay still.
		Vector3 focusBefore = new Vector3(Screen.width*focus.x, Screen.height*focus.y, 0);
		Vector3 focusBeforeWorld = Camera.main.ScreenToWorldPoint(focusBefore);
		// Scaling about the map origin would move the focus point by (focus - position) *
		// scaleDelt, so the position is shifted by the opposite amount. Example: scale 1 to 1.5
		// gives scaleDelt 0.5; a map at x 0 with focus at world x 4 moves to x -2, and local x 4
		// lands at -2 + 4 * 1.5 = 4 again.
		float scaleDelt = newScale/this.transform.localScale.x-1;
		
		Vector3 deltV = (this.transform.position-focusBeforeWorld)*scaleDelt;
		// Only x and y shift, so the map's depth is untouched.
		deltV.z = 0;
		 
		this.transform.localScale = new Vector3(newScale, newScale, 1);
		this.transform.localPosition = this.transform.localPosition + deltV;
	}

	public void FocusTile(Vector2 tileCord) {
		// Default focus is the horizontal center, 70% of the way up the screen.
		this.FocusTile(tileCord, new Vector2(0.5f, 0.7f));
	}

	public void FocusTile(Vector2 tileCord, Vector2 focus) {
		Vector3 focusBefore =TileToWorld(tileCord);
		Vector3 focusBeforeWorld = new Vector3(Screen.width*focus.x, Screen.height*focus.y, 0);
		Vector3 screenWorld = Camera.main.ScreenToWorldPoint(focusBeforeWorld);
		
		// The map is tweened by the gap between the tile's world point and the focus's world point
		// over one second, so the tile ends under that screen spot.
		Vector3 screenCenter = screenWorld- focusBefore;
		screenCenter.z = 0;


		iTween.MoveBy(this.gameObject, screenCenter, 1);

	}

	public void Scroll(Vector3 delt) {
		this.gameObject.transform.position = this.gameObject.transform.position + delt;
	}

	/// <summary>
	/// Undoes this transform, then makes the point relative to tile (0,0) as placed by
	/// tmx.getRootPos, before rounding to a tile.
	/// </summary>
	public Vector2 worldToTile(Vector3 worldPos) {
		Vector3 f = this.gameObject.transform.InverseTransformPoint(worldPos);
		Vector2 v = tmx.getRootPos();
		f = f - (Vector3)v;
		return localToTile(f);
	}

	public Vector2 localToTile(Vector3 releventPos) {
		// Each axis is rounded to the nearest tile and the second is negated. Example: (64, 0)
		// gives f2 = 1 and f1 = 1, so tile (1, -1).
		float f2 = (releventPos.x*.707f - releventPos.y*1.414f) / (64*.707f);
		float f1 = (releventPos.x*.707f + releventPos.y*1.414f) / (64*.707f);
		f2 = Mathf.Round(f2);
		f1 = -Mathf.Round(f1);
		return new Vector2(f2, f1);
	}

	public bool isInMap(Vector2 cord) {
		// Valid tiles have 0 <= x < mapWidth and 0 <= y < mapHeight; x equal to mapWidth is
		// outside.
		return !(cord.x < 0 || cord.x >= tmx.mapWidth || cord.y < 0 || cord.y >= tmx.mapHeight);
	}
	// 世界坐标位置,层叠顺序计算
	public Vector3 TileToLocal3(Vector2 tileCord, int layerID, Vector2 placeHolding ) {
		
		Vector2 v = tmx.pos2Vector2((int)tileCord.x, (int)tileCord.y, 0);
		// The larger side of placeholding is subtracted, scaled by 0.9, from x + y.
		float shadeOffset = Mathf.Max(placeHolding.x,placeHolding.y);
		float mt = (tmx.mapWidth+tmx.mapHeight);
		// Depth is layerID minus (x + y - 0.9 * shadeOffset) / (mapWidth + mapHeight), so tiles
		// further along x + y get a smaller z within their layer. Example: 10x10 map, tile (3,4),
		// placeholding (2,1), layer 1: 1 - (7 - 1.8) / 20 = 0.74.
		return new Vector3(v.x, v.y, layerID - (tileCord.x+tileCord.y -shadeOffset*0.9f)/mt);
	}

	public Vector2 TileToLocal(Vector2 tileCord) {
		return tmx.pos2Vector2((int)tileCord.x, (int)tileCord.y, 0);
	}
	public Vector3 TileToWorld(Vector2 tileCord) {
		// Uses layer 0 and no footprint, so z is the plain x + y depth.
		Vector3 v3 = TileToLocal3(tileCord, 0, new Vector2(0,0));
		return this.transform.TransformPoint(new Vector3(v3.x, v3.y, v3.z));
	}

	public void Awake() {
		// srcMesh keeps the shared mesh asset; reading .mesh gives this object its own mesh
		// instance, kept in dstMesh.
		srcMesh = ((MeshFilter)this.gameObject.GetComponent(typeof(MeshFilter))).sharedMesh;
		dstMesh = ((MeshFilter)this.gameObject.GetComponent(typeof(MeshFilter))).mesh;
	}

	public void Update() {
		bool loaded=true;
		// Nothing, layer rebuilds included, happens until the current nation exists and is ready.
		if(Game.instance.currentNation == null || !Game.instance.currentNation.isReady)
			return;
		// loaded is always true, so checkLayers runs once per setTileMap or forceUpdate, clearing
		// the flag first.
		if (isDirty == loaded) {
			isDirty = false;
			checkLayers();
		}
		// Only a moved map goes through MapController.moveRestrict; oldPosition is recorded after
		// the restriction so the clamped position does not count as a move next frame.
		if(oldPosition!=this.gameObject.transform.position)
		{
			this.gameObject.transform.position = MapController.instance.moveRestrict(this.gameObject.transform.position);

		}
		
		oldPosition = this.gameObject.transform.position ;
		
	}

	/// <summary>
	/// Nothing is drawn here; Update rebuilds the layers once the nation is ready.
	/// </summary>
	public void setTileMap(TMXTileMap t) {
		this.tmx = t;
		isDirty = true;
	}

	public void forceUpdate() {
		isDirty = true;
	}

	/// <summary>
	/// Requires tmx. Old layer objects are destroyed and a new empty array is allocated, so every
	/// layer is re-instantiated from layerRenderPref as a child at its TMX z with unit scale, then
	/// linked back to this manager and asked to build its meshes.
	/// </summary>
	public void checkLayers() {
		if (layers != null) {
			foreach (TMXLayerRender t in layers) {
				UnityEngine.Object.Destroy(t.gameObject);
			}
		}
		layers = new TMXLayerRender[tmx.layers.Length];
		
		int i = 0;
		foreach (TMXLayer lay in tmx.layers) {
			TMXLayerRender lr = layers[i];
			if (lr == null) {
				GameObject go = (GameObject)Instantiate(layerRenderPref, new Vector3(0,0,0), Quaternion.identity);
				go.transform.parent = this.transform;
				go.transform.localPosition = new Vector3(0, 0, lay.z);
				go.transform.localScale = new Vector3(1, 1, 1);
				lr = (TMXLayerRender)go.GetComponent("TMXLayerRender");
				layers[i] = lr;
			}
			lr.manager = this;
			lr.createMeshes(tmx, lay);
			++i;
		}
	}
	
	/// <summary>
	/// Returns four UVs in the order top, left, right, bottom of a diamond, the same order as
	/// pos2MeshVertices. Tiles are counted row by row from firstGid. The stride includes spacing
	/// but the tile size does not. v is flipped because row 0 is the top of the image, and the edge
	/// points are pulled in by 1.5 pixels.
	/// </summary>
	public Vector2[] uvOfGid(int g, TMXTileSet ts, Material mt) {
		Vector2[] result = new Vector2[4];
		int col = (int)(g-ts.firstGid)%(int)(ts.imgWidth/ts.tileWidth); // 第col列
		int row = (int)Mathf.Floor((g-ts.firstGid)/(int)(ts.imgWidth/ts.tileWidth)); // 第row行
		float orgSizeX = (ts.tileWidth+ts.spacing)/ts.imgWidth; // 加上间距
		float orgSizeY = (ts.tileHeight+ts.spacing)/ts.imgHeight;
		float sizeX = (ts.tileWidth)/ts.imgWidth; // 原tile在纹理图中uv的大小
		float sizeY = (ts.tileHeight)/ts.imgHeight;
		float ox = col*orgSizeX;
		float oy = row*orgSizeY;
		float hresX = 1.5f/ts.imgWidth;
		float hresY = 1.5f/ts.imgHeight;
		// Example: 256x256 image, 64x32 tiles, no spacing, firstGid 1, g 6: index 5 gives col 1,
		// row 1, ox 0.25, oy 0.125. x is 0.375 for top and bottom, about 0.256 left and 0.494
		// right. y is 0.8125 for left and right, about 0.869 top and 0.756 bottom.
		result[0].x = result[3].x = ox + sizeX/2;
		result[2].x = ox + sizeX - hresX;
		result[1].x = ox + hresX;

		result[1].y = result[2].y = 1-oy - sizeY/2;
		result[0].y = 1-oy - hresY;
		result[3].y = 1-oy - sizeY + hresY;

		return result;
	}

	public Material materialAtIndex(int mi) {
		if (mi < 0 || mi >= mat.Length) {
			Log.Debug("xxxxxxx mi ="+ mi);
		}
		return mat[mi];
	}
	//typeID : MAINCITY ...
	public MapDecor getDecor(string typeID)
	{
		// Returns the first direct child, in transform order, whose Building or FightUnit model
		// has this type and whose cells are not occupied. Returns null if none matches; children
		// without a MapDecor or model are skipped.
		foreach(Transform t in this.gameObject.transform)
		{
			MapDecor mdecor = (MapDecor)t.GetComponent("MapDecor");
			if(mdecor && mdecor.model!=null)
			{
				if(Game.instance.currentNation.isInOccupied(mdecor.model.pos, mdecor.placeHolding))
				{
					continue;
				}
				if(mdecor.model is Building){
					Building buildModel = (Building)mdecor.model ;
					if(typeID == buildModel.s_typeID){
						return mdecor;
					}
				}else if(mdecor.model is FightUnit){
					FightUnit unit = (FightUnit)mdecor.model ;
					if(typeID == unit.s_typeID){
						return mdecor;
					}
				}
				
			}
		}
		return null;
	}
	
	//typeID : MAINCITY ...
	public int getDecorCount(string typeID)
	{
		// Counts matching buildings that are not in use whatever their cells, in-use buildings
		// only when not occupied, and matching fight units whatever their cells.
		int count =0;
		foreach(Transform t in this.gameObject.transform)
		{
			MapDecor mdecor = (MapDecor)t.GetComponent("MapDecor");
			if(mdecor && mdecor.model!=null)
			{
				if(mdecor.model is Building) {
					Building buildModel = (Building)mdecor.model ;
					if(typeID == buildModel.s_typeID)
					{
						if(buildModel.state!=Building.STATE.INUSE)
							count++;
						else if(buildModel.state==Building.STATE.INUSE && 
						        !Game.instance.currentNation.isInOccupied(mdecor.model.pos, mdecor.placeHolding) )
							count++;
					}
				}else if(mdecor.model is FightUnit){
					FightUnit unit = (FightUnit)mdecor.model ;
					if(typeID == unit.s_typeID){
						count++;
					}
				}
				
			}
		}
		return count;
	}
	
	//获得正在使用的building decor
	public MapDecor getBuidingDecor(string typeID)
	{
		// Only in-use buildings on unoccupied cells qualify; the first in child order is returned,
		// or null.
		foreach(Transform t in this.gameObject.transform)
		{
			MapDecor mdecor = (MapDecor)t.GetComponent("MapDecor");
			if(mdecor && mdecor.model!=null)
			{
				if(mdecor.model is Building) {
					Building buildModel = (Building)mdecor.model ;
					if(typeID == buildModel.s_typeID && buildModel.state==Building.STATE.INUSE)
					{
						if(Game.instance.currentNation.isInOccupied(mdecor.model.pos, mdecor.placeHolding))
						{
							continue;
						}
						return mdecor;
					}
				}
				
			}
		}
		return null;
	}
	
	//获取可以增员的数量  l5 10 l15 10
	public int getPopulationOfBuidingDecor()
	{
		// Sums level 0 popadd for every in-use, unoccupied building whose definition has a
		// non-zero popadd; two such buildings with popadd 10 give 20.
		int result =0;
		foreach(Transform t in this.gameObject.transform)
		{
			MapDecor mdecor = (MapDecor)t.GetComponent("MapDecor");
			if(mdecor && mdecor.model!=null && mdecor.model is Building)
			{
				Building buildModel = (Building)mdecor.model ;
				if(buildModel.state==Building.STATE.INUSE)
				{
					//计算Building增兵人数:
					BuildingDef def = Definations.instance.getBuildingDef(buildModel.s_typeID);
					if(def!=null && def.levels[0]!=null && def.levels[0].effect!=null && 
					   def.levels[0].effect.popadd!=0 &&
					   !Game.instance.currentNation.isInOccupied(mdecor.model.pos, mdecor.placeHolding)
					   )
					{
						result+=def.levels[0].effect.popadd;
					}
				}
			}
		}
		
		return result;
	}
	
	//获取可以增员的建筑  
	public MapDecor getBuidingDecorOfCanAddPop()
	{
		// Same filter as getPopulationOfBuidingDecor, returning the first qualifying decor instead
		// of a sum, or null.
		foreach(Transform t in this.gameObject.transform)
		{
			MapDecor mdecor = (MapDecor)t.GetComponent("MapDecor");
			if(mdecor && mdecor.model!=null && mdecor.model is Building)
			{
				Building buildModel = (Building)mdecor.model ;
				if(buildModel.state==Building.STATE.INUSE)
				{
					//计算Building增兵人数:
					BuildingDef def = Definations.instance.getBuildingDef(buildModel.s_typeID);
					if(def!=null && def.levels[0]!=null && def.levels[0].effect!=null && 
					   def.levels[0].effect.popadd!=0 &&
					   !Game.instance.currentNation.isInOccupied(mdecor.model.pos, mdecor.placeHolding)
					   )
					{
						return mdecor;
					}
				}
			}
		}
		return null;
	}
}
