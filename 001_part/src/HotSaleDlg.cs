/*
 * Shows one hot-sale offer. Start pushes the dialog onto the overlay stack and hides ads. init
 * builds the item's display object and fills in the title, prices, discount and countdown, and
 * Update refreshes the countdown each frame. buy compares cash with the sale price and then offers
 * either the cash-purchase dialog or a confirmation. On OK, buyCallBack takes the cash, grants the
 * item by type, updates the mission counter and saves. back and onBuyCash both pop the overlay and
 * destroy the dialog, and back also shows ads again.
 */
using System;

using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class HotSaleDlg : MonoBehaviour
{
	public SpriteText title;
	public SpriteText oldPrice;
	public SpriteText newPrice;
	public SpriteText remainingTime;
	
	public SpriteText discount;

	public tk2dSprite arrowSprite;
	
	private ActivityDef activityDef;
	
	private HotSaleItemDef hotSaleItemDef;
	
	public virtual void  Start (){
		OverlayManager.instance().push(this.gameObject);
		AdvertisementManager.getInstance().adShow(false);
	}

	public virtual void  Update (){
		// init must run before the first Update, because activityDef is set only there.
		remainingTime.Text = activityDef.TimeLeftString + " left";
	}
	
	public virtual void  init ( HotSaleItemDef hotSaleItemDef, ActivityDef activityDef  ){
		this.activityDef = activityDef;
		this.hotSaleItemDef = hotSaleItemDef;
		String _spriteName = null;

		GameObject _go = MyFactory.instance.createGameObject(hotSaleItemDef.typeId, hotSaleItemDef.count);
		// Items whose type ID starts with "OB" are drawn 1.5 times larger in x and y.
		if(hotSaleItemDef.typeId.StartsWith("OB"))
			_go.transform.localScale = new Vector3(1.5f,1.5f,1);
		_go.transform.parent = gameObject.transform;
		
		// A voucher sits 25 units higher (y 445 instead of 420) than any other item.
		if("Voucher" == hotSaleItemDef.typeId)
			_go.transform.position = new Vector3(516, 445, -11);
		else
			_go.transform.position = new Vector3(516, 420, -11);
		
		if(hotSaleItemDef.count > 1)
			title.Text = hotSaleItemDef.count + " " + hotSaleItemDef.name;
		else
			title.Text = hotSaleItemDef.name;
		oldPrice.Text = hotSaleItemDef.originalPrice.ToString();
		newPrice.Text = hotSaleItemDef.currentPrice.ToString();

		remainingTime.Text = activityDef.TimeLeftString + " left";
		
		// Shows 10 × (10 − discount). For example, a discount of 7 reads as 30.
		discount.Text = ((10 * (10  - hotSaleItemDef.discount))+"");

		// An original price of zero or less hides both the old price and the arrow beside it.
		if(hotSaleItemDef.originalPrice <= 0)
		{
			oldPrice.gameObject.SetActiveRecursively(false);
			arrowSprite.gameObject.SetActiveRecursively(false);
		}
	}
	
	public virtual void  buy (){
		// Equal cash is enough. With cash 50 and a price of 80, the result is −30, so the
		// not-enough dialog opens instead of the confirmation.
		if(Game.instance.myNation.s_basicInfo.s_cash - hotSaleItemDef.currentPrice < 0)
			CommonDlg.ShowNotEnoughCarrots( this, "onBuyCash", "tp0002", null );
		else
			CommonDlg.Show("BUY " + hotSaleItemDef.name.ToUpper(),  
					"Do you want to buy " + title.Text,
					"tp0002",  
					ButtonType.OK | ButtonType.CANCEL,
					this,
					"buyCallBack");
	}

	public virtual void  buyCallBack (ButtonType buttonType){
		switch (buttonType)
		{
			case ButtonType.OK:
				AnalyticsReporter.reportEvent("Activity_HotSale", "typeID", hotSaleItemDef.typeId, "count", "" + hotSaleItemDef.count);
				// The price is taken off before the item is granted.
				Game.instance.myNation.s_basicInfo.s_cash = Game.instance.myNation.s_basicInfo.s_cash - hotSaleItemDef.currentPrice;
				
				// Coin and res0–res3 add the full count. A Voucher adds one reward and any other
				// ID adds one building, so count is not used for those two.
				switch(hotSaleItemDef.typeId)
				{
				case "coin":
				case "res0":
				case "res1":
				case "res2":
				case "res3":
					Game.instance.myNation.s_basicInfo.add(hotSaleItemDef.typeId, hotSaleItemDef.count);
					break;
				case "Voucher":
					Game.instance.myNation.s_bPack.addReward(hotSaleItemDef.typeId);
					break;
				default:
					Game.instance.myNation.s_bPack.addBuilding(hotSaleItemDef.typeId);
					break;
				}
				MissionManager.getInstance().Process("Harvest",hotSaleItemDef.typeId, hotSaleItemDef.count);	//Mission统计策划案[购物经理]
				// Saves only after both the cash and the granted item have changed.
				Game.instance.save(true, "INFO,BPACK", false);
				break;
			case ButtonType.CANCEL:
				break;
		}
	}

	public virtual void  onBuyCash ( ButtonType msg  ){
		if( ButtonType.OK == msg )
		{
			GameObject refillStaminaDlg = (GameObject)Resources.Load("SuperCarrotsDlg");
			SuperCarrotsDlg refillStaminaDlgScript = (SuperCarrotsDlg)Instantiate(refillStaminaDlg).GetComponent("SuperCarrotsDlg");
			// The dialog leaves the overlay stack before it is destroyed, as back does.
			OverlayManager.instance().pop(this.gameObject);
			Destroy(gameObject);
		}
	}

	public virtual void  onAndroidHome (){
		back();
	}
	
	public virtual void  back (){
		OverlayManager.instance().pop(this.gameObject);
		AdvertisementManager.getInstance().adShow(true);
		Destroy( gameObject );
	}
}
