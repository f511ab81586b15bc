/*
 * A tile highlight that reuses MapDecor but replaces its Start, so no default tint, notification
 * or animation setup happens. setState picks fill and border colours by numeric state, setScale
 * sizes both sprites and halves the root's y scale, and Contains tests a tile against an
 * occupy-size rectangle from the anchor. Update keeps trying to resize the sprite's box collider
 * until one exists, then stops.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MapIndicator : MapDecor
{
	public tk2dSprite sprite;
	public tk2dSprite borderSprite;
	public int state;
	/// <summary>
	/// Names for the first two states handled by setState.
	/// </summary>
	public static class IndicatorState { public const int STATE_OK = 0, STATE_CONFLICT = 1; }

	public override void Start()
	{
		isKeepLocalScale = true;
		this.gameObject.name = "INDICATOR";
		scaleCollider();
	}

	public virtual void setScale(Vector2 s)
	{
		this.sprite.transform.localScale = new Vector3(s.x, s.y, 1);
		this.borderSprite.transform.localScale = new Vector3(s.x, s.y, 1);

		this.transform.localScale = new Vector3(1, 0.5f, 1);
	}

	public virtual void setState(int state)
	{
		this.state = state;

		// These defaults equal state 0 and remain for any state outside 0 to 6.
		this.sprite.color = new Color(0.19f, 0.67f, 0.2f, 0.5f);
		this.borderSprite.color = new Color(0, 0, 0, 0);
		switch (state)
		{
		    case 0:
			    this.sprite.color = new Color(0.19f, 0.67f, 0.2f, 0.5f);
			    this.borderSprite.color = new Color(0, 0, 0, 0);
				break;
			case 1:
				this.sprite.color = new Color(0.92f, 0.13f, 0.18f, 0.5f);
				this.borderSprite.color = new Color(0, 0, 0, 0);
				break;
			case 2:
				this.sprite.color = new Color(0, 0.3f, 0.3f, 0.2f);
				this.borderSprite.color = new Color(0, 0, 0, 0);
				break;
			case 3:
				this.sprite.color = new Color(1, 0.3f, 0.3f, 0.5f);
				this.borderSprite.color = new Color(1, 0, 0, 1);
				break;
			case 4:
				this.sprite.color = new Color(0, 0, 0.8f, 0.5f);
				this.borderSprite.color = new Color(0, 0, 1, 0.5f);
				break;
			case 5:
				this.sprite.color = new Color(1, 0f, 0f, 0.5f);
				this.borderSprite.color = new Color(1, 0f, 0f, 0.5f);
				break;
			case 6:
				this.sprite.color = new Color(0.29f, 0.79f, 0.56f, 0.09f);
				this.borderSprite.color = new Color(0.29f, 0.79f, 0.56f, 0.5f);
				// State 6 also sets depth: fill at z 1, border at z 0.5.
				Vector3 tmpVec3 = this.sprite.transform.localPosition;
				tmpVec3.z = 1;
				this.sprite.transform.localPosition = tmpVec3;
				tmpVec3 = this.borderSprite.transform.localPosition;
				tmpVec3.z = 0.5f;
				this.borderSprite.transform.localPosition = tmpVec3;
				break;
		}
	}

	public virtual bool Contains(Vector2 c)
	{
		return PelrotoUtilty.createRect(anchorTileCord, Config.OCCUPY_SIZE).Contains(c);
	}

	IEnumerator beginExpand()
	{
		// Places the shared indicator on the tile under this object, marks it active with expand
		// size and state 4, then focuses the map offset per axis by -3 minus the rounded
		// (EXPAND_SIZE - 2) / invScale; for example 8 with invScale 2 shifts by -6.
		yield return new WaitForSeconds(0.01f);
		TMXMapRender tmxrender = (TMXMapRender)MapController.instance.tileMapObject.GetComponent("TMXMapRender");
		Vector2 tileCord = tmxrender.worldToTile(this.gameObject.transform.position);
		MapManager.instance.addToMap(MapController.instance.indicator, tileCord, 2, true);
		MapController.instance.activeDecor = MapController.instance.indicator;
		MapController.instance.indicator.setScale(Config.EXPAND_SIZE);
		MapController.instance.indicator.setState(4);
		float invScale = tmxrender.scaleDirty;
		invScale /= Config.START_ZOOM;
		tmxrender.FocusTile(tileCord + new Vector2(-3, -3) + 
		                    new Vector2(-Mathf.Round((Config.EXPAND_SIZE.x - 2)/invScale), -Mathf.Round((Config.EXPAND_SIZE.y - 2)/invScale)));
	}

	public virtual void Update()
	{
		scaleCollider();
	}

	private bool done;
	void scaleCollider()
	{
		// done makes the resize happen once; until the sprite has a collider it retries each
		// frame.
		if (this.done)
			return;
		if (null == this.sprite.gameObject.GetComponent<Collider>())
			return;
		BoxCollider tmpBoxCollider = (BoxCollider)this.sprite.gameObject.GetComponent("BoxCollider");
		tmpBoxCollider.size = new Vector3(35, 35, 0.4f);
		this.done = true;
	}
}
