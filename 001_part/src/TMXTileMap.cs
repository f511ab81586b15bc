/*
 * Holds a TMX tile map parsed from XML text and maps tile coordinates to positions in an isometric
 * layout. loadFromXmlData reads the root map attributes, then fills the tilesets, the layers with
 * their comma-separated gid data, and at most one image layer. Last, it derives the map's pixel
 * size, which pos2Vector2 uses to center its results. The gid lookups walk tilesets in order and
 * rely on firstGid ascending. The small serializable classes carry the parsed values.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Xml;

[Serializable]
public class TMXTileSet {
	public string name;
	public int firstGid;
	public float tileWidth;
	public float tileHeight;
	public string imgSrc;
	public float imgWidth;
	public float imgHeight;
	/// <summary>
	/// Pixels between tiles in the image; a missing attribute gives 0.
	/// </summary>
	public int spacing;  //间距
}

[Serializable]
public class TMXTile {
	public int gid;
}

[Serializable]
public class TMXLayer {
	public string name;
	public int width;
	public int height;
	/// <summary>
	/// Read from the layer's z property; stays 0 when absent.
	/// </summary>
	public float z;
	public TMXTile[] tiles;

	public virtual string dumpToStr()
	{
		return string.Format("= Layer [{0}]: w:{1}, h:{2}, tiles count: {3}\n",
		                     name, width, height, tiles.Length);
	}
}

[Serializable]
public class TMXImgLayer {
	public string name;
	public float z;
	public TMXImg[] imgs;
}

[Serializable]
public class TMXImg {
	/// <summary>
	/// Copied from the img element's attributes of the same names.
	/// </summary>
	public string sp;
	public int x;
	public int y;
	public float s;
}

[Serializable]
public class TMXTileMap {
	public string orientation;
	public int mapWidth;
	public int mapHeight;
	public float mapWidthInPixel;
	public float mapHeightInPixel;
	public float tileWidth;
	public float tileHeight;
	public TMXTileSet[] tilesets;
	public TMXLayer[] layers;
	public TMXImgLayer imgLayer;
	
	/// <summary>
	/// Names the five root attributes loadFromXmlData reads.
	/// </summary>
	[NonSerialized]
		public static string[] _def_map_attributes = new string[] { 
			"orientation", "width", "height", "tilewidth", "tileheight",
	};
	
	
	public virtual void loadFromXmlData(string data) {
		XmlDocument doc = new XmlDocument();
		// Parsing throws on malformed XML or on a missing or non-numeric size attribute. Floats
		// use the invariant culture, so '.' is the decimal separator.
		doc.LoadXml(data);
		XmlElement map = doc.DocumentElement;
		orientation = map.GetAttribute("orientation");
		String s = null;
		s = map.GetAttribute("width");
		mapWidth = int.Parse(s);
		s = map.GetAttribute("height");
		mapHeight = int.Parse(s);
		s = map.GetAttribute("tilewidth");
		tileWidth = float.Parse(s, CultureInfo.InvariantCulture);
		s = map.GetAttribute("tileheight");
		tileHeight = float.Parse(s, CultureInfo.InvariantCulture);
		
		parseTileSets(doc);
		parseTileLayers(doc);
		parseImgLayer(doc);
		
		// Computed last from the parsed sizes, e.g. 20x20 tiles of 128x64 give 2560 x 1280.
		// pos2Vector2 reads these, so it needs a completed load.
		mapWidthInPixel = (float)mapWidth * tileWidth;
		mapHeightInPixel = (float)mapHeight * tileHeight;
	}
	
	public virtual void parseTileSets(XmlDocument doc) {
		XmlNodeList tilesetsNodeList = doc.DocumentElement.GetElementsByTagName("tileset");
		UnityScript.Lang.Array tempTilesetsArray = new UnityScript.Lang.Array();
		for (int i = 0; i < tilesetsNodeList.Count; ++i) {
			XmlElement element = (XmlElement)tilesetsNodeList[i];
			TMXTileSet ts = new TMXTileSet();
			ts.name = element.GetAttribute("name");
			String s = null;
			s = element.GetAttribute("firstgid");
			ts.firstGid = int.Parse(s);
			s = element.GetAttribute("tilewidth");
			ts.tileWidth = float.Parse(s, CultureInfo.InvariantCulture);
			s = element.GetAttribute("tileheight");
			ts.tileHeight = float.Parse(s, CultureInfo.InvariantCulture);
			s = element.GetAttribute("spacing");
			// GetAttribute returns an empty string for a missing attribute, so an absent spacing
			// becomes 0.
			if( s==null || s==string.Empty)
				ts.spacing = 0;
			else
				ts.spacing = int.Parse(s);
			// Each tileset needs an image child with numeric width and height.
			XmlElement imageElement = (XmlElement)element["image"];
			s = imageElement.GetAttribute("width");
			ts.imgWidth = float.Parse(s, CultureInfo.InvariantCulture);
			s = imageElement.GetAttribute("height");
			ts.imgHeight = float.Parse(s, CultureInfo.InvariantCulture);
			s = imageElement.GetAttribute("source");
			ts.imgSrc = s;

			tempTilesetsArray.Push(ts);
		}

		// Tilesets keep document order, which the gid lookups treat as ascending firstGid.
		tilesets = (TMXTileSet[])tempTilesetsArray.ToBuiltin(typeof(TMXTileSet));

	}
	public virtual void parseImgLayer(XmlDocument doc) {
		XmlNodeList tilesetsNodeList = doc.DocumentElement.GetElementsByTagName("imglayer");
		// With no imglayer element, imgLayer keeps what it held. With more than one, an error is
		// logged and none is read.
		if (tilesetsNodeList.Count == 0) {
			return;
		}
		if (tilesetsNodeList.Count > 1) {
			Log.DebugError("Only on image layer allowed");
		} else {
			XmlElement element = (XmlElement)tilesetsNodeList[0];
			imgLayer = new TMXImgLayer();

			String s = null;
			s = element.GetAttribute("name");
			imgLayer.name = s;	
			s = element.GetAttribute("z");

			imgLayer.z = float.Parse(s, CultureInfo.InvariantCulture);

			// GetElementsByTagName matches img descendants at any depth.
			XmlNodeList imgList = element.GetElementsByTagName("img");
			imgLayer.imgs = new TMXImg[imgList.Count];
			for (int i = 0; i < imgList.Count; ++i) {
				XmlElement sub = (XmlElement)imgList[i];
				TMXImg img = new TMXImg();
				img.sp = sub.GetAttribute("sp");
				img.x = int.Parse(sub.GetAttribute("x"));
				img.y = int.Parse(sub.GetAttribute("y"));
				img.s = float.Parse(sub.GetAttribute("s"), CultureInfo.InvariantCulture);
				imgLayer.imgs[i] = img;
			}
		}

	}
	
	public virtual void parseTileLayers(XmlDocument doc) {
		XmlNodeList layersNodelist = doc.DocumentElement.GetElementsByTagName("layer");
		UnityScript.Lang.Array tempLayersArray = new UnityScript.Lang.Array();
		for (int i = 0; i < layersNodelist.Count; ++i) {
			XmlElement element = (XmlElement)layersNodelist[i];
			TMXLayer layer = new TMXLayer();
			string s = null;
			s = element.GetAttribute("name");
			layer.name = s;
			s = element.GetAttribute("width");
			// Parsed as float then truncated, so '10.0' reads as 10.
			layer.width = (int)float.Parse(s, CultureInfo.InvariantCulture);
			s = element.GetAttribute("height");
			layer.height = (int)float.Parse(s, CultureInfo.InvariantCulture);
			bool haz = false;
			XmlElement properEle = (XmlElement)element["properties"];
			if (properEle != null) {
				XmlNodeList properties = properEle.GetElementsByTagName("property");
				for (int j = 0; j < properties.Count; ++j) {
					XmlElement pe = (XmlElement)properties[j];
					string name = pe.GetAttribute("name");
					// Only the first property named z is used; other properties are ignored.
					if ("z".Equals(name)) {
						string z = pe.GetAttribute("value");
						layer.z = float.Parse(z, CultureInfo.InvariantCulture);
						haz = true;
						break;
					}
				}
			}
			parseLayerTiles(layer, element);
			tempLayersArray.Push(layer);

		}
		layers = (TMXLayer[])tempLayersArray.ToBuiltin(typeof(TMXLayer));
	}
	
	public virtual void parseLayerTiles(TMXLayer layer, XmlElement e) {
		XmlElement dataEle = (XmlElement)e["data"];
		string data = dataEle.InnerText;
		// Expects CSV data with one gid per piece; int.Parse accepts the spaces and newlines
		// around each number. Tiles keep file order.
		string[] gidArray = data.Split(',');
		layer.tiles = new TMXTile[gidArray.Length];
		for (int i = 0; i < gidArray.Length; i++) {
			TMXTile tile = new TMXTile();
			tile.gid = int.Parse(gidArray[i]);
			layer.tiles[i] = tile;
		}
	}
	
	public virtual TMXTileSet findTileSetByGid(int gid) {
		TMXTileSet ret = null;
		// Returns the last tileset whose firstGid is not above gid, stopping at the first larger
		// one. Example: firstGids 1, 65, 129 with gid 70 give the second; gid 0 gives null.
		foreach(TMXTileSet ts in tilesets) {
			if (ts.firstGid > gid)
				break;
			ret = ts;
		}
		return ret;
	}

	/// <summary>
	/// Same walk as findTileSetByGid but yields the index, 1 for gid 70 in that example, or -1 when
	/// no tileset starts at or below g.
	/// </summary>
	public virtual int findIndexOfTileSetByGid(int g) {
		int ret = -1;
		int i = 0;
		foreach(TMXTileSet ts in tilesets) {
			if (ts.firstGid > g)
				break;
			ret = i;
			i++;
		}
		return ret;
	}


	public virtual void dump() {
		string debug = string.Format("map def: orientation {0}, width: {1}, height:{2}, \ntileWidth in pixel: {3}, tileHeight in pixel: {4}\n", orientation, mapWidth, mapHeight, tileWidth, tileHeight );
		foreach (TMXTileSet ts in tilesets) {
			debug += string.Format(" - tile set: name {0} firstgid {1} w:{2} h:{3}\n", ts.name, ts.firstGid, ts.tileWidth, ts.tileHeight);
		}
		
		foreach (TMXLayer lay in layers) {
			debug += lay.dumpToStr();
		}

		Log.Debug(debug);
	}

	public TMXLayer findLayerByGid(int gid) {
		return null;
	}

	// 从指定区块的左下角顶点位置
	public Vector2 pos2Vector2(int x, int y, int gid) {
		// Uses layer 0's width and height whatever gid is passed.
		TMXLayer lb = layers[0];
		if (lb == null) {
			return new Vector2(-1, -1); //指定的gid上没有方块
		}
		
		// Each step in x moves half a tile right and down, and each step in y half a tile left and
		// down. The result is then shifted by half the map's pixel size. Example: 128x64 tiles on
		// a 10x10 layer and map: tile (0,0) gives sx 640, sy 608, so (0, 288).
		float sx = this.tileWidth * 0.5f * (float)(lb.width + x - y);
		float sy = this.tileHeight * 0.5f * (float)(lb.height*2 - x - y - 1);
		return new Vector2(sx-mapWidthInPixel*0.5f, sy - mapHeightInPixel*0.5f);
	}

	public Vector2[] pos2MeshVertices(int x, int y, int g, float tw, float th) {
		Vector2 v = pos2Vector2(x, y, g);
		Vector2[] varray = new Vector2[4];
		// The point from pos2Vector2 is the diamond's center. Vertices are top, left, right,
		// bottom, each half of tw or th away from it.
		varray[0].x = varray[3].x = v.x;
		varray[1].x = v.x - tw*0.5f;
		varray[2].x = v.x + tw*0.5f;

		varray[1].y = varray[2].y = v.y;
		varray[0].y = v.y + th*0.5f;
		varray[3].y = v.y - th*0.5f;
		return varray;
	}

	/// <summary>
	/// Position of tile (0,0); worldToTile subtracts it so localToTile works relative to that tile.
	/// </summary>
	public Vector2 getRootPos() {
		return this.pos2Vector2(0,0,1);
	}

	public float zorderAtPos(Vector2 v) {
		return v.x + v.y;
	}
}
