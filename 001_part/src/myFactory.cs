/*
 * Builds scene objects for map items from prefabs under Resources, keyed by type ID strings.
 * createGameObject routes on the first two characters of an ID to the builder for fight units,
 * buildings, resource orders, a voucher sprite or a resource icon. Builders load a prefab by a
 * derived name and fall back to a default prefab when it is missing. Some fallbacks also set the
 * default's Sprite child to a sprite named after the type. Map builders return the MapDecor
 * component set with the model and its place holding, but the resource-order builder sets neither.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class MyFactory : MonoBehaviour
{
	[NonSerialized]
	public static MyFactory instance;

	public GameObject decorTemplate;

	/// <summary>
	/// The static instance is the last MyFactory to wake.
	/// </summary>
	public virtual void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The prefab name is '&lt;typeID&gt;_&lt;lv&gt;_prefab', so a building of type RB1 at level 2
	/// loads homeDecors/RB1_2_prefab, and a missing prefab falls back to Defalt_decor. Place
	/// holding is read from the definition here, while drawABuilding uses the building's own
	/// PlaceHolding.
	/// </summary>
	public virtual MapDecor upgradBuilding(Vector3 pos, Building b)
	{
		string text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(b.s_typeID, "_"), b.s_lv), "_prefab");
		GameObject gameObject = (GameObject)Resources.Load(RuntimeServices.op_Addition("homeDecors/", text));
		if (gameObject == null)
		{
			gameObject = (GameObject)Resources.Load("homeDecors/Defalt_decor");
		}
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(gameObject, new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
		MapDecor obj2 = (MapDecor)obj.GetComponent("MapDecor");
		obj2.placeHolding = b.def.placeHolding;
		obj2.model = b;
		return obj2;
	}

	/// <summary>
	/// An empty key means the prefab name is derived from type and level.
	/// </summary>
	public virtual MapDecor drawABuilding(Building b, string key)
	{
		string assetPath = key;
		if (key == string.Empty)
		{
			assetPath = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(b.s_typeID, "_"), b.s_lv), "_prefab");
		}
		GameObject gameObject = (GameObject)Resources.Load(RuntimeServices.op_Addition("homeDecors/", assetPath));
		if (null == gameObject)
		{
			// Fallback prefabs get their Sprite child set on the loaded prefab before Instantiate,
			// so the new copy shows the type's sprite. OB types use the type ID as the sprite
			// name, and other types use 'headicon_' plus the type ID.
			if (b.s_typeID.StartsWith("OB"))
			{
				gameObject = (GameObject)Resources.Load("homeDecors/Default_OB_prefab");
				int i = 0;
				Transform child = null;
				tk2dSprite sprite = null;
				// If no child is named Sprite, the loop leaves child at the last child.
				for (; i < gameObject.transform.childCount; i++)
				{
					child = gameObject.transform.GetChild(i);
					if ("Sprite" == child.name)
					{
						break;
					}
				}
				sprite = (tk2dSprite)child.GetComponent("tk2dSprite");
				sprite.spriteId = sprite.GetSpriteIdByName(b.s_typeID);
			}
			else
			{
				gameObject = (GameObject)Resources.Load("homeDecors/Defalt_decor");
				int j = 0;
				Transform child = null;
				tk2dSprite sprite = null;
				for (; j < gameObject.transform.childCount; j++)
				{
					child = gameObject.transform.GetChild(j);
					if ("Sprite" == child.name)
					{
						break;
					}
				}
				sprite = (tk2dSprite)child.GetComponent("tk2dSprite");
				sprite.spriteId = sprite.GetSpriteIdByName(RuntimeServices.op_Addition("headicon_", b.s_typeID));
			}
		}
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity);
		MapDecor obj2 = (MapDecor)obj.GetComponent("MapDecor");
		obj2.placeHolding = b.PlaceHolding;
		obj2.model = b;
		return obj2;
	}

	public virtual MapDecor drawABuilding(string typeID)
	{
		string text = null;
		string prefab = null;
		Building building = null;
		Log.Debug(RuntimeServices.op_Addition("b.typeID = ", typeID));
		// IDs that start with R and are longer than 3 characters carry their level. For example,
		// 'RB1_3' gives type RB1, level 3 parsed from index 4 on, and prefab RB1_3_prefab. Other
		// IDs get a new Building at its default level.
		if (typeID.Length > 3 && typeID.StartsWith("R"))
		{
			text = typeID.Substring(0, 3);
			prefab = RuntimeServices.op_Addition(typeID, "_prefab");
			building = new Building(text);
			building.s_lv = int.Parse(typeID.Substring(4));
		}
		else
		{
			text = typeID;
			building = new Building(text);
			prefab = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(building.s_typeID, "_"), building.s_lv), "_prefab");
		}
		return drawABuilding(building, prefab);
	}

	/// <summary>
	/// Loads '&lt;typeID&gt;_prefab_low', falling back to FU0_prefab_low, and shrinks the copy with
	/// a fixed scale.
	/// </summary>
	public virtual MapDecor drawAFightUnit(FightUnit fu)
	{
		string text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("homeDecors/", fu.s_typeID), "_prefab_low");
		GameObject gameObject = (GameObject)Resources.Load(text);
		if (gameObject == null)
		{
			gameObject = (GameObject)Resources.Load("homeDecors/FU0_prefab_low");
		}
		GameObject unitObject = (GameObject)UnityEngine.Object.Instantiate(gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity);
		unitObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.0001f);
		MapDecor obj = (MapDecor)unitObject.GetComponent("MapDecor");
		obj.placeHolding = fu.PlaceHolding;
		obj.model = fu;
		return obj;
	}

	public virtual MapDecor drawAFightUnit(string typeID)
	{
		FightUnit fu = new FightUnit(typeID);
		return drawAFightUnit(fu);
	}

	public virtual MapDecor drawAResOrder(string typeID)
	{
		GameObject gameObject = (GameObject)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("homeDecors/", typeID), "_prefab"));
		if (null == gameObject)
		{
			// The fallback for RO IDs sets the sprite name to the order's resource type plus '_lv'
			// plus the ID from index 4 on, so 'RO1_2' gives '<resType>_lv2'.
			if (typeID.ToString().StartsWith("RO"))
			{
				ResOrderDef resOrderDef = Definations.instance.getResOrderDef(typeID);
				gameObject = (GameObject)Resources.Load("pelrotoPrefab/ResOrder_decor");
				int i = 0;
				Transform child = null;
				for (; i < gameObject.transform.childCount; i++)
				{
					child = gameObject.transform.GetChild(i);
					if ("Sprite" == child.name)
					{
						break;
					}
				}
				tk2dSprite sprite = (tk2dSprite)child.GetComponent("tk2dSprite");
				string text = null;
				text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(resOrderDef.getResType(), "_lv"), typeID.ToString().Substring(4));
				sprite.spriteId = sprite.GetSpriteIdByName(text);
			}
			else
			{
				gameObject = (GameObject)Resources.Load("homeDecors/Defalt_decor");
			}
		}
		// The copy is placed at the factory's own local position and rotation, and no model is set
		// on its MapDecor.
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(gameObject, transform.localPosition, transform.localRotation);
		return (MapDecor)obj.GetComponent("MapDecor");
	}

	public virtual GameObject createGameObject(string typeId)
	{
		return createGameObject(typeId, -1);
	}

	/// <summary>
	/// Count is used only for resource icons. The one-argument overload passes -1, which gives the
	/// smallest icon tier. IDs need at least two characters for the prefix check.
	/// </summary>
	public virtual GameObject createGameObject(string typeId, int count)
	{
		MyFactory myFactory = this;
		GameObject gameObject = null;
		string text = typeId.Substring(0, 2);
		string text2 = text;
		if (text2 == "FU")
		{
			gameObject = drawAFightUnit(typeId).gameObject;
		}
		else if (text2 == "RB" || text2 == "MB" || text2 == "OB" || text2 == "GB")
		{
			gameObject = drawABuilding(typeId).gameObject;
		}
		else if (text2 == "RO")
		{
			gameObject = drawAResOrder(typeId).gameObject;
		}
		else if (text2 == "Vo")
		{
			gameObject = myFactory.drawASpriteFromUiSpriteCollection1("voucherB");
		}
		else
		{
			gameObject = myFactory.drawAResIocn(typeId, count);
		}
		return gameObject;
	}

	/// <summary>
	/// Picks an icon tier from 0 to 2 by comparing count against two thresholds per ID: above the
	/// middle threshold gives 2, above the low one gives 1, otherwise 0. For coin, 400 gives 0,
	/// 1200 gives 1 and 2000 gives 2. Unknown IDs keep both thresholds at 0, so any positive count
	/// gives 2.
	/// </summary>
	private GameObject drawAResIocn(string _id, int _count)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("resIcon"), new Vector3(0f, 0f, 0f), Quaternion.identity);
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		string text = _id;
		if (text == "coin")
		{
			num = 500;
			num2 = 1500;
			num3 = 3000;
		}
		else if (text == "res0" || text == "res3")
		{
			num = 150;
			num2 = 600;
			num3 = 1500;
		}
		else if (text == "res1" || text == "res2")
		{
			num = 130;
			num2 = 500;
			num3 = 1300;
		}
		int num4 = 0;
		num4 = ((_count <= num2) ? ((_count > num) ? 1 : 0) : 2);
		resIconScript obj = (resIconScript)gameObject.GetComponent("resIconScript");
		obj.InitIcon(num4, _id);
		return gameObject;
	}

	/// <summary>
	/// The sprite is chosen by name on the instantiated copy, with a non-string ID coerced to
	/// string first.
	/// </summary>
	private GameObject drawASpriteFromUiSpriteCollection1(object _id)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UiSpriteCollection1_prefab"), new Vector3(0f, 0f, 0f), Quaternion.identity);
		tk2dBaseSprite sprite = (tk2dBaseSprite)gameObject.GetComponent("tk2dBaseSprite");
		tk2dBaseSprite obj = sprite;
		tk2dBaseSprite obj2 = sprite;
		object id = _id;
		if (!(_id is string))
		{
			id = RuntimeServices.Coerce(id, typeof(string));
		}
		obj.spriteId = obj2.GetSpriteIdByName((string)id);
		return gameObject;
	}
}
