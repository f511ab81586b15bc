/*
 * Holds the grid of MapTile cells for a tile map parsed from a TMX text asset, and places decor
 * objects on that grid. load must run before anything else: it parses the asset and passes the
 * parsed map to the TMXMapRender on the same object. It then builds one MapTile per cell, sets
 * each tile's GeoType from the layer gids, and finally sets isReady. addToMap records a decor in
 * its anchor tile and positions it under the renderer's transform, and moveDecorTo takes it out of
 * the old anchor before re-adding it. getTileAt returns null outside the width-by-height
 * rectangle, and the canAdd checks depend on that null.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class MapManager : MonoBehaviour
{
	[NonSerialized]
	public static MapManager instance;

	public TextAsset tmxFile;

	public int width;

	public int height;

	private TMXMapRender tmxrender;

	/// <summary>
	/// Indexed [x, y] and sized mapWidth by mapHeight in load; it stays null until load runs.
	/// </summary>
	private MapTile[,] tiles;

	public bool isReady;

	public MapManager()
	{
	}

	public static MapManager getInstance()
	{
		return instance;
	}

	public virtual void Awake()
	{
		instance = this as MapManager;
	}

	public virtual void Start()
	{
		Global.InitZLayer(gameObject, Global.ZLayerType.MAP_MANAGER);
	}

	public virtual void forceUpdate()
	{
		tmxrender.forceUpdate();
	}

	public virtual void load()
	{
		string text = tmxFile.text;
		TMXTileMap tMXTileMap = new TMXTileMap();
		tMXTileMap.loadFromXmlData(text);
		width = tMXTileMap.mapWidth;
		height = tMXTileMap.mapHeight;
		tmxrender = gameObject.GetComponent("TMXMapRender") as TMXMapRender;
		tmxrender.setTileMap(tMXTileMap);
		tiles = System.Array.CreateInstance(typeof(MapTile), new int[] { tMXTileMap.mapWidth, tMXTileMap.mapHeight }) as MapTile[,];
		for (int i = 0; i < tMXTileMap.mapWidth; i++)
		{
			for (int j = 0; j < tMXTileMap.mapHeight; j++)
			{
				MapTile mapTile = (MapTile)(tiles[i, j] = new MapTile(new Vector2((float)i, (float)j)));
				int num = i * tMXTileMap.mapHeight + j;
				// Each layer with a non-zero gid overwrites the value from earlier layers, so the
				// last such layer decides GeoType. Layer tiles are row-major: on a map 10 wide,
				// cell (3,2) reads index 2*10+3 = 23.
				for (int k = 0; k < tMXTileMap.layers.Length; k++)
				{
					int gid = tMXTileMap.layers[k].tiles[j * tMXTileMap.mapWidth + i].gid;
					if (gid == 0)
					{
						continue;
					}
					// Gids are 1-based, so gid 1 reads GeoType[0]; before the definitions load (first
					// visit home) the table is empty and the gid's own index stands.
					tiles[i, j].GeoType = gid <= Definations.instance.GeoType.Length ? (int)Definations.instance.GeoType[gid - 1] : gid - 1;
				}
			}
		}
		isReady = true;
	}

	public virtual void setGeoType(int x, int y, int gtype)
	{
		tiles[x, y].GeoType = gtype;
	}

	public virtual void save()
	{
	}

	public virtual MapDecor getDecorAt(Vector2 tileCord)
	{
		// The renderer's isInMap decides the bounds, and getDecor resolves unsettled decors and
		// decors spanning several cells.
		return (!tmxrender.isInMap(tileCord)) ? null : tiles[(int)tileCord.x, (int)tileCord.y].getDecor();
	}

	public virtual void addToMap(MapDecor obj, Vector2 tileCord, int layerID, bool settle)
	{
		// Assigning transform.parent keeps world scale and changes localScale, so the old local
		// scale is captured first and restored when isKeepLocalScale asks for it.
		Vector3 localScale = obj.transform.localScale;
		// There is no bounds check here; callers use canAddDecorTo or getTileAt first.
		MapTile mapTile = tiles[(int)tileCord.x, (int)tileCord.y];
		mapTile.addDecor(obj, layerID, settle);
		obj.anchorTileCord = new Vector2(tileCord.x, tileCord.y);
		obj.mapLayer = layerID;
		if (obj.model is DecorModelBase)
		{
			obj.model.pos = obj.anchorTileCord;
		}
		// The local position depends on both the layer and the decor's footprint size.
		Vector3 position = tmxrender.TileToLocal3(tileCord, layerID, obj.placeHolding);
		obj.transform.parent = tmxrender.transform;
		obj.transform.localPosition = position;
		if (obj.isKeepLocalScale)
		{
			obj.transform.localScale = localScale;
			// The flag is cleared, so it only affects one reparenting.
			obj.isKeepLocalScale = false;
		}
	}

	public virtual void removeFromMap(MapDecor obj)
	{
		Vector3 localScale = obj.transform.localScale;
		obj.transform.parent = null;
		if (obj.isKeepLocalScale)
		{
			obj.transform.localScale = localScale;
			obj.isKeepLocalScale = false;
		}
		// anchorTileCord still holds the anchor, and that anchor tile clears the decor's
		// footprint.
		getTileAt(obj.anchorTileCord).removeDecor(obj);
	}

	public virtual void moveDecorTo(MapDecor obj, Vector2 tileCord, bool settle)
	{
		// This overload keeps the current layer and only moves the anchor.
		moveDecorTo(obj, tileCord, obj.mapLayer, settle);
	}

	public virtual void moveDecorTo(MapDecor obj, int layerID, bool settle)
	{
		moveDecorTo(obj, obj.anchorTileCord, layerID, settle);
	}

	public virtual bool canAddDecorTo(MapDecor obj, Vector2 tileCord)
	{
		MapTile mapTile = getTileAt(tileCord);
		// An off-map cell gives false. Otherwise the tile must accept the decor with isFirst
		// false, and MapController must report the footprint inside the expansions.
		return (!RuntimeServices.EqualityOperator(mapTile, null)) ? RuntimeServices.UnboxBoolean((!RuntimeServices.ToBool(mapTile == null ? mapTile : ((object)mapTile.canAddDecor(obj, isFirst: false)))) ? ((object)false) : ((object)MapController.instance.isInExpands(tileCord, obj.placeHolding))) : false;
	}

	public virtual bool canAddDecorTo(MapDecor obj, Vector2 tileCord, bool isFirst)
	{
		MapTile mapTile = getTileAt(tileCord);
		// Unlike the two-argument overload, this skips the expansion check and passes isFirst
		// straight to the tile.
		return (!RuntimeServices.EqualityOperator(mapTile, null)) ? RuntimeServices.UnboxBoolean((!RuntimeServices.ToBool(mapTile == null ? mapTile : ((object)mapTile.canAddDecor(obj, isFirst)))) ? ((object)false) : ((object)true)) : false;
	}

	public virtual bool isOccupyWithDecor(MapDecor obj, Vector2 tileCord)
	{
		MapTile mapTile = getTileAt(tileCord);
		// True only for an on-map tile that refuses the decor; an off-map coordinate gives false.
		return (!RuntimeServices.EqualityOperator(mapTile, null)) && mapTile.canAddDecor(obj, isFirst: false) == false;
	}

	public virtual void moveDecorTo(MapDecor obj, Vector2 tileCord, int layerID, bool settle)
	{
		// The old anchor is read before addToMap overwrites anchorTileCord.
		MapTile mapTile = tiles[(int)obj.anchorTileCord.x, (int)obj.anchorTileCord.y];
		mapTile.removeDecor(obj);
		addToMap(obj, tileCord, layerID, settle);
	}

	public virtual MapTile getTileAt(Vector2 cord)
	{
		// Rect.Contains includes the lower edges and excludes the upper ones, and fractions
		// truncate. With width 10, x 9.9 gives column 9, while x 10 or -0.5 gives null.
		return new Rect(0f, 0f, width, height).Contains(cord) ? tiles[(int)cord.x, (int)cord.y] : null;
	}

	public virtual void FocusTile(Vector2 tile)
	{
		tmxrender.FocusTile(tile);
	}

	public virtual void clearAll()
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				MapTile mapTile = (MapTile)tiles[i, j];
				// The first call may return a decor from another layer, an unsettled decor, or a
				// decor held by the anchor of this tile; getDecor then covers layers 0, 1 and 3. Layer 2
				// holds the map controller's shared indicator, which stays.
				MapDecor decorAt = getDecorAt(new Vector2(i, j));
				// Unity's bool conversion is false for both null and destroyed objects.
				if ((bool)(UnityEngine.Object)decorAt)
				{
					mapTile.removeDecor(decorAt);
					UnityEngine.Object.Destroy(decorAt.gameObject);
				}
				for (int k = 0; k <= 3; k++)
				{
					if (k == 2)
						continue;
					decorAt = mapTile.getDecor(k);
					if ((bool)(UnityEngine.Object)decorAt)
					{
						mapTile.removeDecor(decorAt);
						UnityEngine.Object.Destroy(decorAt.gameObject);
					}
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
