/*
 * Simple marker decor: names itself INDICATOR2, skips MapDecor's Start work, scales one sprite.
 */
using UnityEngine;

[System.Serializable]
public class MapIndicator2 : MapDecor
{
	public GameObject sprite;

	public override void Start()
	{
		this.gameObject.name = "INDICATOR2";
	}

	public virtual void setScale(Vector2 s)
	{
		this.sprite.transform.localScale = new Vector3(s.x, s.y, 1);
	}
}
