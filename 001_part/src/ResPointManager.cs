using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Creates one map object per resource point definition and hides or darkens them as buildings and
/// territory change.
/// </summary>
[System.Serializable]
public class ResPointManager : MonoBehaviour
{
	[System.NonSerialized]
	public static ResPointManager instance;
	
	//res point objs
	public    GameObject[] resPoints;
	
	// Use this for initialization
	public virtual void Awake()
	{		
		instance = this;
	}
	
	///populate resource points
	public virtual void initResPoint(){
		int num = Definations.instance.getResPointDefCount();
		
		// resPoints is indexed in the same order as the definitions; setDisplayByPos and
		// refreshResPointEffect rely on that.
		resPoints = new GameObject[num];
		for(int i=0; i<num; i++)
		{
			ResPointDef info = Definations.instance.getResPointDef(i);
			GameObject model = (GameObject)Resources.Load("ResPoints/" + "ResPoint_" + info.resType);
			GameObject go =  (GameObject)Instantiate(model, new Vector3(0, 0, 0),
					Quaternion.identity);
			
			ResPointEffect resPointEffect = (ResPointEffect)go.GetComponent("ResPointEffect");
			resPointEffect.hideBldSp();
			
			MapDecor mapDecor = (MapDecor)go.GetComponent("MapDecor");
			// Each point occupies a 2x2 cell area on the map.
			mapDecor.placeHolding = new Vector2(2, 2);
			mapDecor.model = null;			
			MapManager.instance.addToMap(mapDecor, info.pos, 3, true); 
			
			MapManager.instance.setGeoType((int)info.pos.x, (int)info.pos.y, GetResPointGeoType(info.resType));
			
			resPoints[i] = go;
		}
	}
	

	
	public virtual void setDisplay(DecorModelBase model, bool action)
	{
		if(model is Building)
		{
			Building bld = (Building)model;
			setDisplay(bld, action);
		}
	}
	
	//Method Display provided to arrange the construction of the site came into contact with part of the resource collection of points, resource collection points of such hide
	public virtual void setDisplay(Building building, bool action)
	{
		// Only RB types up to "RB3" hide a point; the comparison is ordinal on strings, so "RB10"
		// also sorts below "RB3".
		if(building.s_typeID.StartsWith("RB"))
		{
			if(building.s_typeID.CompareTo("RB3") <= 0)
			{
				setDisplayByPos(new Vector2(building.s_x, building.s_y), action);
			}
		}
	}
	

	
	//Display funtion SetDisplayByPos by comparing the structures RB position data from Definitions. In the script, if the file is equal to the x and y building resource points with the same location,
 	//refine the resources on the building point is hidden, then point out gameObject.SetActive.
	//pos - structure of the building's location
	//bool - hide / show the resource points
	public virtual void setDisplayByPos(Vector2 pos, bool action)
	{
		for(int i=0; i< resPoints.Length; i++)
		{
			ResPointDef info = Definations.instance.getResPointDef(i);
			if(info.pos == pos)
			{
				resPoints[i].SetActiveRecursively(action);
				
				if(true == action)
				{
					ResPointEffect resPointEffect = (ResPointEffect)resPoints[i].GetComponent("ResPointEffect");
					resPointEffect.hideBldSp();
				}
				
				// Only the first point at the position is affected.
				break;
			}
		}
	}
	
	public static int GetResPointGeoType(string resType)
	{
		// Skips the three-character prefix and adds 4, e.g. a resType ending in "2" gives geo type
		// 6.
		return int.Parse(resType.Substring(3)) + 4;
	}
	
	public static int GetResPointGeoTypeFromBuildingTypeID(string typeID)
	{
		int ret = -1;
		if(true == CheckIsResBuilding(typeID))
		{
			// "RB2" gives 2 + 4 = 6; non-resource types return -1.
			ret = int.Parse(typeID.Substring(2)) + 4;
		}
		
		return ret;
	}
	
	public static bool CheckIsResBuilding(string typeID)
	{
		int iTemp = 0;
		return (typeID.StartsWith("RB") && int.TryParse(typeID.Substring(2), out iTemp)
			&& (iTemp <= 3));
	}
	
	public static string GetResPointsByTypeID(string typeID)
	{
		int iTemp = 0;
		return (typeID.StartsWith("RB") && int.TryParse(typeID.Substring(2), out iTemp)
			&& (iTemp <= 3)) ? ("res" + iTemp) : null;
	}
	
	public virtual void refreshResPointEffect(){
		for(int i=0; i< resPoints.Length; i++)
		{
			ResPointDef info = Definations.instance.getResPointDef(i);
			bool ownNation = false;
			ResPointEffect resPointEffect =
					(ResPointEffect)resPoints[i].GetComponent("ResPointEffect");
			
			ownNation = true;
			// Each expand marks an 8x8 block ending at (x, y): x-8 < pos.x <= x, likewise for y. A
			// point inside any block is not darkened; all others are.
			for(int j=0; j<Game.instance.myNation.s_expands.Count; j++)
			{
				MyVector2 expand = (MyVector2)Game.instance.myNation.s_expands[j];
				
				if(info.pos.x>(expand.x-8) && info.pos.x<=expand.x 
					&& info.pos.y>(expand.y-8) && info.pos.y<=expand.y)
				{
					ownNation = false;
					break;
				}
			}
			resPointEffect.setDark(ownNation);
		}
	}
	
	/// <summary>
	/// Returns the points still active, i.e. those no building has hidden.
	/// </summary>
	public virtual Array unusedResPoints(){
		Array points = new Array();
		for(int i=0; i< resPoints.Length; i++)
		{
			GameObject rp = (GameObject)resPoints[i];
			if(rp.active == true)
				points.Add(rp);
		}
		return points;
	}
}
