/*
 * Makes a sprite pulse between full and half brightness while setEffect has it turned on. Each
 * instance starts at a random phase so that the stars flash out of step.
 */
using UnityEngine;

[System.Serializable]
public class StarEffect : MonoBehaviour
{
	private tk2dSprite sprite;

	public float flashSpeed	= 8;		// 闪烁速度.
	private float			phase;			// effects phase 

	private Color bodyColor0;			// flash color
	private Color bodyColor1;

	private bool isBegin;

	public virtual void Start	()
	{
		bodyColor0 = new Color(1,1,1,1);
		bodyColor1 = new Color(0.5f,0.5f,0.5f,1);

		phase = Random.Range(0,1000);
		sprite = (tk2dSprite)gameObject.GetComponent("tk2dSprite");
	}

	public virtual void Update	()
	{
		if (isBegin)
		{
			// The sine is mapped to a 0 to 1 blend; at flashSpeed 8 one cycle takes about 0.79
			// seconds.
			Color color = Color.Lerp(bodyColor0, bodyColor1, 0.5f + Mathf.Sin(phase + Time.timeSinceLevelLoad * flashSpeed) * 0.5f);
			sprite.color = color;
		}
	}

	public virtual void setEffect(bool b)
	{
		isBegin = b;
	}
}
