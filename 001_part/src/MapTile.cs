/*
 * Represents one map cell. It has four decor slots indexed by layer, one unsettled decor, a link
 * to the anchor tile whose multi-cell decor covers it, and a geo type. A decor anchored at a tile
 * covers placeHolding.x by placeHolding.y cells toward lower x and y. addDecor and removeDecor set
 * and clear occupiedByTile on every covered cell except the anchor. canAddDecor walks the same
 * footprint and applies the fight-unit and building terrain rules to each cell. Neighbour lookup
 * goes through MapManager.instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class MapTile
{
	public Vector2 cord;

	private MapDecor[] decors;

	/// <summary>
	/// Points to the anchor tile of a multi-cell decor covering this cell; it is null on the anchor
	/// itself and on free cells.
	/// </summary>
	public MapTile occupiedByTile;

	/// <summary>
	/// Holds a decor placed with settle false, kept outside the slots and footprint; a newer one
	/// replaces it.
	/// </summary>
	public MapDecor unsettledDecor;

	public Hashtable id2Building;

	public HashSet<FightUnit> fightUnits;

	private int geoType;

	public virtual int GeoType
	{
		get
		{
			return geoType;
		}
		set
		{
			geoType = value;
		}
	}

	public MapTile(Vector2 cord)
	{
		this.cord = cord;
		decors = new MapDecor[4];
	}

	public virtual bool isOccupied()
	{
		if (!RuntimeServices.EqualityOperator(occupiedByTile, null))
		{
			return true;
		}
		for (int i = 0; i < decors.Length; i++)
		{
			// A decor whose placeHolding.x is zero or less does not count as occupying.
			if (!((decors[i] == null) || decors[i].placeHolding.x <= 0))
			{
				return true;
			}
		}
		return false;
	}

	public virtual bool canAddDecor(MapDecor obj, bool isFirst)
	{
		MapTile mapTile = this;
		// When isFirst is true, the current nation's occupancy check is skipped.
		if (!isFirst && Game.instance.currentNation.isInOccupied(cord, obj.placeHolding))
		{
			return false;
		}
		for (int i = 0; i < obj.placeHolding.x; i++)
		{
			for (int j = 0; j < obj.placeHolding.y; j++)
			{
				// Offsets are subtracted: anchor (5,5) with placeHolding (2,3) checks x 4 to 5 and
				// y 3 to 5.
				MapTile neighbor = mapTile.getNeighbor(-new Vector2(i, j));
				if (RuntimeServices.EqualityOperator(neighbor, null))
				{
					return false;
				}
				if (!canPutFightUnit(obj, neighbor))
				{
					return false;
				}
				if (!canPutBuilding(obj, neighbor, i, j))
				{
					return false;
				}
			}
		}
		return true;
	}

	public virtual bool canPutFightUnit(MapDecor obj, MapTile neighbor)
	{
		if (obj.model is FightUnit)
		{
			FightUnit fightUnit = (FightUnit)obj.model;
			if (neighbor.isOccupied())
			{
				return false;
			}
			// A horse needs GeoType 1 and a green unit needs 2; other unit types have no terrain
			// rule.
			if (FightUnit.FightUnitType.HORSE == fightUnit.Type)
			{
				if (1 != neighbor.GeoType)
				{
					return false;
				}
			}
			else if (FightUnit.FightUnitType.GREEN == fightUnit.Type && 2 != neighbor.GeoType)
			{
				return false;
			}
		}
		return true;
	}

	public virtual bool canPutBuilding(MapDecor obj, MapTile neighbor, int xx, int yy)
	{
		if (obj.model is Building)
		{
			Building building = (Building)obj.model;
			// Matches "RB" type IDs sorting at or before "RB3", for example "RB1" to "RB3" but not
			// "RB4". These skip the isOccupied check below.
			if (building.s_typeID.StartsWith("RB") && building.s_typeID.CompareTo("RB3") <= 0)
			{
				// This compares against this tile's GeoType, so every cell of the footprint is
				// judged by the anchor's terrain.
				if (ResPointManager.GetResPointGeoTypeFromBuildingTypeID(building.s_typeID) == GeoType)
				{
					// Slot 3 may only hold a decor whose text starts with "ResPoint_res"; anything
					// else there blocks placement.
					if ((UnityEngine.Object)null != (UnityEngine.Object)neighbor.decors[3] && !neighbor.decors[3].ToString().StartsWith("ResPoint_res"))
					{
						return false;
					}
					return true;
				}
				return false;
			}
			if (neighbor.isOccupied())
			{
				return false;
			}
			if (building.s_typeID.Length > 4 && "MB1_" == building.s_typeID.Substring(0, 4))
			{
				// Uses the offset along the longer side. For a 1x3 footprint, yy 0, 1 and 2
				// require GeoType 2, 3 and 1.
				int num2 = ((obj.placeHolding.y > obj.placeHolding.x) ? yy : xx);
				if ((num2 + 1) % 3 + 1 != neighbor.GeoType)
				{
					return false;
				}
			}
			else if ("OB0041" == building.s_typeID)
			{
				if (2 != neighbor.GeoType)
				{
					return false;
				}
			}
			else if (1 != neighbor.GeoType)
			{
				return false;
			}
		}
		return true;
	}

	public virtual void addDecor(MapDecor obj, int layerID, bool settle)
	{
		MapTile mapTile = this;
		// isSettled is recorded so removeDecor later picks the matching path.
		obj.isSettled = settle;
		if (!settle)
		{
			unsettledDecor = obj;
			return;
		}
		decors[layerID] = obj;
		for (int i = 0; i < obj.placeHolding.x; i++)
		{
			for (int j = 0; j < obj.placeHolding.y; j++)
			{
				MapTile neighbor = mapTile.getNeighbor(-new Vector2(i, j));
				// The anchor is skipped because pointing occupiedByTile at itself would make
				// getDecor call itself endlessly.
				if (i == 0 && j == 0)
				{
					continue;
				}
				neighbor.occupiedByTile = this;
			}
		}
	}

	/// <summary>
	/// Lookup order is the unsettled decor, layer 3, layer 1, the anchor tile's decor, then the
	/// first slot whose width is positive.
	/// </summary>
	public virtual MapDecor getDecor()
	{
		if (unsettledDecor != null)
		{
			return unsettledDecor;
		}
		MapDecor mapDecor = decors[3];
		if (mapDecor == null)
		{
			mapDecor = decors[1];
		}
		if (mapDecor == null && !RuntimeServices.EqualityOperator(occupiedByTile, null))
		{
			mapDecor = occupiedByTile.getDecor();
		}
		if (mapDecor == null)
		{
			for (int i = 0; i < decors.Length; i++)
			{
				if (!((decors[i] == null) || decors[i].placeHolding.x <= 0))
				{
					mapDecor = decors[i];
					break;
				}
			}
		}
		return mapDecor;
	}

	public virtual MapDecor getDecor(int layerID)
	{
		return decors[layerID];
	}

	public virtual void removeDecor(MapDecor obj)
	{
		MapTile mapTile = this;
		if (!obj.isSettled)
		{
			// Clears the unsettled slot without checking that it holds obj.
			unsettledDecor = null;
			Log.Debug("UNsettled object removed:" + obj);
			return;
		}
		for (int i = 0; i < decors.Length; i++)
		{
			// Clears obj from every slot it occupies.
			if (decors[i] == obj)
			{
				decors[i] = null;
			}
		}
		for (int j = 0; j < obj.placeHolding.x; j++)
		{
			for (int k = 0; k < obj.placeHolding.y; k++)
			{
				MapTile neighbor = mapTile.getNeighbor(-new Vector2(j, k));
				// Off-map cells and the anchor itself are skipped.
				if (!RuntimeServices.EqualityOperator(neighbor, null) && (j != 0 || k != 0))
				{
					neighbor.occupiedByTile = null;
				}
			}
		}
	}

	public override string ToString()
	{
		string text = " [" + decors[0] + "," + decors[1] + "," + decors[2] + "]";
		return string.Empty + cord + "," + text;
	}

	private MapTile getNeighbor(Vector2 dir)
	{
		return MapManager.instance.getTileAt(cord + dir);
	}
}
