/*
 * One production-order cell: it shows the order's duration, coin cost and name, and a resource
 * icon chosen from the order's type id.
 */
using UnityEngine;

[System.Serializable]
public class UpProductionCell : MonoBehaviour
{
	public SpriteText	txtClock ;
	public SpriteText	txtCoin ;
	public tk2dSprite 	sp ;
	public SpriteText	txtName ;
	
	public virtual void setData( ResOrderDef  orderDef )
	{
		// Picks the two largest units with a nonzero leading part: days and hours, else hours and
		// minutes, else minutes and seconds. For example, 1 h 30 min fills the hour/minute format
		// with "1" and "30".
		string _cash = orderDef.cost.time.Days > 0 ? string.Format(Localization.instance.Get("day_hour"), orderDef.cost.time.Days.ToString(), orderDef.cost.time.Hours.ToString()) :
							 orderDef.cost.time.Hours > 0 ? string.Format(Localization.instance.Get("hour_minute"), orderDef.cost.time.Hours.ToString(), orderDef.cost.time.Minutes.ToString()) :
							 string.Format(Localization.instance.Get("minute_second"), orderDef.cost.time.Minutes.ToString(), orderDef.cost.time.Seconds.ToString());
		txtClock.text = _cash ;
		
		txtCoin.text = orderDef.cost.coin.ToString() ;
		
		txtName.Text = orderDef._name ;
		
		// The sprite name joins the resource type, "_lv", and the type id from its fifth character
		// onward.
		sp.spriteId = sp.GetSpriteIdByName( orderDef.getResType() + "_lv" + orderDef._typeId.Substring( 4 ) );
	}
}
