/*
 * A purchase dialog that shows six super-carrot packs and starts an in-app purchase for the pack
 * the player picks. Start reads the first six pack definitions into fields and fills the amount
 * and price labels. It also shows or hides the offerwall button and boost image, pushes the dialog
 * onto the overlay stack and hides ads. onBackBtn undoes the push and the ad hiding, then destroys
 * the dialog. Each onBuyCarrots_N stores its pack's id in the shared typeID field and opens a
 * confirmation that names onBuyCarrots as its handler, which buys typeID on OK.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SuperCarrotsDlg : MonoBehaviour
{
	public tk2dButton backBtn;
	
	/// <summary>
	/// Labels ending in 1 show packs 1 to 3 (left, mid, right) and labels ending in 2 show packs 4
	/// to 6, so the packs sit in two rows of three.
	/// </summary>
	public SpriteText amountText_left1;
	public SpriteText amountText_left2;
	public SpriteText amountText_mid1;
	public SpriteText amountText_mid2;
	public SpriteText amountText_right1;
	public SpriteText amountText_right2;
	
	/// <summary>
	/// updatePrice blanks these when a store price string is used; the USD fallback leaves them as
	/// they are.
	/// </summary>
	public SpriteText currencyText_left1;
	public SpriteText currencyText_left2;
	public SpriteText currencyText_mid1;
	public SpriteText currencyText_mid2;
	public SpriteText currencyText_right1;
	public SpriteText currencyText_right2;
	
	public SpriteText moneyText_left1;
	public SpriteText moneyText_left2;
	public SpriteText moneyText_mid1;
	public SpriteText moneyText_mid2;
	public SpriteText moneyText_right1;
	public SpriteText moneyText_right2;

	/// <summary>
	/// Filled in enumeration order by initSuperCarrots; any pack the enumeration does not reach
	/// stays null.
	/// </summary>
	private SuperCarrotDef superCarrot_1;
	private SuperCarrotDef superCarrot_2;
	private SuperCarrotDef superCarrot_3;
	private SuperCarrotDef superCarrot_4;
	private SuperCarrotDef superCarrot_5;
	private SuperCarrotDef superCarrot_6;
	
	public GameObject offerwallBtn;
	
	public GameObject boostImg;
	
	/// <summary>
	/// initSuperCarrots runs first so the labels are filled before the overlay push and the ad
	/// hiding.
	/// </summary>
	public virtual void Start ()
	{
		initSuperCarrots();
		
		// The offerwall button is active only while hasOffer is true.
		if(EvsarixManager.getInstance().hasOffer)
			offerwallBtn.SetActiveRecursively(true);
		else
			offerwallBtn.SetActiveRecursively(false);
		
		// The boost image appears only for a boost above 1, so a value of 2 shows it and 1 hides
		// it.
		if(EvsarixManager.getInstance().boost_carrots>1)
			boostImg.SetActiveRecursively(true);
		else
			boostImg.SetActiveRecursively(false);
		
		// This push is paired with the pop in onBackBtn, and adShow(false) is paired with
		// adShow(true) there.
		OverlayManager.instance().push(this.gameObject);
		
		AdvertisementManager.getInstance().adShow(false);
		
		Global.InitZLayer(gameObject, Global.ZLayerType.IMAGE_SUPER_CARROTS);
	}
	
	public virtual void Update ()
	{
	}
	
	/// <summary>
	/// Reads up to six definitions, writes each pack's cash to its amount label, then picks the
	/// first usable price source.
	/// </summary>
	public virtual void initSuperCarrots()
	{
		// The Boo runtime Coerce converts each enumerated item to SuperCarrotDef.
		System.Collections.IEnumerator _iterator = (System.Collections.IEnumerator)(Definations.instance.getSuperCarrots().GetEnumerator());
		SuperCarrotDef obj;
		// Each MoveNext is checked on its own, so a shorter list leaves the later fields unset
		// instead of reading past the end.
		if (_iterator.MoveNext())
		{
			obj = (SuperCarrotDef)(Boo.Lang.Runtime.RuntimeServices.Coerce(_iterator.Current, typeof(SuperCarrotDef)));
			superCarrot_1 = obj;
		}
		if (_iterator.MoveNext())
		{
			obj = (SuperCarrotDef)(Boo.Lang.Runtime.RuntimeServices.Coerce(_iterator.Current, typeof(SuperCarrotDef)));
			superCarrot_2 = obj;
		}
		if (_iterator.MoveNext())
		{
			obj = (SuperCarrotDef)(Boo.Lang.Runtime.RuntimeServices.Coerce(_iterator.Current, typeof(SuperCarrotDef)));
			superCarrot_3 = obj;
		}
		if (_iterator.MoveNext())
		{
			obj = (SuperCarrotDef)(Boo.Lang.Runtime.RuntimeServices.Coerce(_iterator.Current, typeof(SuperCarrotDef)));
			superCarrot_4 = obj;
		}
		if (_iterator.MoveNext())
		{
			obj = (SuperCarrotDef)(Boo.Lang.Runtime.RuntimeServices.Coerce(_iterator.Current, typeof(SuperCarrotDef)));
			superCarrot_5 = obj;
		}
		if (_iterator.MoveNext())
		{
			obj = (SuperCarrotDef)(Boo.Lang.Runtime.RuntimeServices.Coerce(_iterator.Current, typeof(SuperCarrotDef)));
			superCarrot_6 = obj;
		}

		// Packs map to columns row by row: superCarrot_2 goes to mid1 and superCarrot_4 goes to
		// left2.
		amountText_left1.Text = superCarrot_1.cash.ToString();
		amountText_left2.Text = superCarrot_4.cash.ToString();
		amountText_mid1.Text = superCarrot_2.cash.ToString();
		amountText_mid2.Text = superCarrot_5.cash.ToString();
		amountText_right1.Text = superCarrot_3.cash.ToString();
		amountText_right2.Text = superCarrot_6.cash.ToString();

		// Store prices keyed by typeID_evsarix are used only when exactly six exist; a count of
		// five or seven falls through to the next source.
		if (null != EvsarixManager.getInstance().LocalPrice
			&& (EvsarixManager.getInstance().LocalPrice).Count == 6)
		{
			Log.Debug("EvsarixManager.getInstance().LocalPrice[superCarrot_1.typeID_evsarix]: "
				+ EvsarixManager.getInstance().LocalPrice[superCarrot_1.typeID_evsarix]);
			
			updatePrice(currencyText_left1, moneyText_left1, EvsarixManager.getInstance().LocalPrice[superCarrot_1.typeID_evsarix]);
			updatePrice(currencyText_left2, moneyText_left2, EvsarixManager.getInstance().LocalPrice[superCarrot_4.typeID_evsarix]);
			updatePrice(currencyText_mid1, moneyText_mid1, EvsarixManager.getInstance().LocalPrice[superCarrot_2.typeID_evsarix]);
			updatePrice(currencyText_mid2, moneyText_mid2, EvsarixManager.getInstance().LocalPrice[superCarrot_5.typeID_evsarix]);
			updatePrice(currencyText_right1, moneyText_right1, EvsarixManager.getInstance().LocalPrice[superCarrot_3.typeID_evsarix]);
			updatePrice(currencyText_right2, moneyText_right2, EvsarixManager.getInstance().LocalPrice[superCarrot_6.typeID_evsarix]);
		}
		else if (null != EvsarixManager.getInstance().VirtualGoods 
			&& (EvsarixManager.getInstance().VirtualGoods).Count == 6)
		{
			// This source is keyed by each pack's cash amount instead of its typeID_evsarix.
			Log.Debug("EvsarixManager.getInstance().VirtualGoods[superCarrot_1.cash]: "
				+ EvsarixManager.getInstance().VirtualGoods[superCarrot_1.cash]);
			
			updatePrice(currencyText_left1, moneyText_left1, EvsarixManager.getInstance().VirtualGoods[superCarrot_1.cash]);
			updatePrice(currencyText_left2, moneyText_left2, EvsarixManager.getInstance().VirtualGoods[superCarrot_4.cash]);
			updatePrice(currencyText_mid1, moneyText_mid1, EvsarixManager.getInstance().VirtualGoods[superCarrot_2.cash]);
			updatePrice(currencyText_mid2, moneyText_mid2, EvsarixManager.getInstance().VirtualGoods[superCarrot_5.cash]);
			updatePrice(currencyText_right1, moneyText_right1, EvsarixManager.getInstance().VirtualGoods[superCarrot_3.cash]);
			updatePrice(currencyText_right2, moneyText_right2, EvsarixManager.getInstance().VirtualGoods[superCarrot_6.cash]);
		}
		else
		{
			// With neither source available, the local money value gets a fixed prefix; a money of
			// 0.99 shows "USD 0.99".
			moneyText_left1.Text = ("USD " + superCarrot_1.money);
			moneyText_left2.Text = ("USD " + superCarrot_4.money);
			moneyText_mid1.Text = ("USD " + superCarrot_2.money);
			moneyText_mid2.Text = ("USD " + superCarrot_5.money);
			moneyText_right1.Text = ("USD " + superCarrot_3.money);
			moneyText_right2.Text = ("USD " + superCarrot_6.money);
		}
	}
	
	/// <summary>
	/// Puts the whole price string in the money label and empties the currency label beside it.
	/// </summary>
	public virtual void updatePrice(SpriteText currencyText, SpriteText moneyText, string priceText)
	{
		currencyText.Text = string.Empty;
		moneyText.Text = priceText;
		Log.Debug("priceText: "+priceText);
	}
	
	/// <summary>
	/// The Android home key closes the dialog the same way the back button does.
	/// </summary>
	public virtual void onAndroidHome()
	{
		Log.Debug("onAndroidHome");
		onBackBtn();
	}
	
	/// <summary>
	/// The overlay pop and ad restore happen before Destroy, while the dialog object still exists.
	/// </summary>
	public virtual void onBackBtn()
	{
		OverlayManager.instance().pop(this.gameObject);
		
		AdvertisementManager.getInstance().adShow(true);
		
		GameObject.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Sends the "offerwall" app event and leaves the dialog open.
	/// </summary>
	public virtual void onFreeCarrots()
	{
		EvsarixManager.getInstance().AppEventCall( "offerwall" );
	}
	
	/// <summary>
	/// Without billing support, only an OK notice with no handler is shown. Otherwise typeID is set
	/// before the confirmation opens, because onBuyCarrots reads it when the reply arrives.
	/// </summary>
	public virtual void onBuyCarrots_1()
	{
		if(!IAPManager.instance.androidIABSupported)
		{
			CommonDlg.Show(Localization.instance.Get("OOPS")+"!", Localization.instance.Get("googleplay_not_supported"),
				"tp0002", ButtonType.OK, null, string.Empty);
		}
		else
		{
			typeID = superCarrot_1.typeID_common;
			
			// The confirmation text is formatted with the pack's cash amount.
			CommonDlg.Show(Localization.instance.Get("BUY_SUPPER_CARROTS"), string.Format(Localization.instance.Get("shop_confirm_to_buy_supper"), superCarrot_1.cash.ToString()),
				"tp0002", ButtonType.OK | ButtonType.CANCEL, this, "onBuyCarrots");
		}
	}
	
	/// <summary>
	/// Same flow as onBuyCarrots_1, for pack 2 in the top middle slot.
	/// </summary>
	public virtual void onBuyCarrots_2()
	{
		if(!IAPManager.instance.androidIABSupported)
		{
			CommonDlg.Show(Localization.instance.Get("OOPS")+"!", Localization.instance.Get("googleplay_not_supported"),
				"tp0002", ButtonType.OK, null, string.Empty);
		}
		else
		{
			typeID = superCarrot_2.typeID_common;
			
			CommonDlg.Show(Localization.instance.Get("BUY_SUPPER_CARROTS"), string.Format(Localization.instance.Get("shop_confirm_to_buy_supper"), superCarrot_2.cash.ToString()),
				"tp0002", ButtonType.OK | ButtonType.CANCEL, this, "onBuyCarrots");
		}
	}
	
	/// <summary>
	/// Same flow, for pack 3 in the top right slot.
	/// </summary>
	public virtual void onBuyCarrots_3()
	{
		if(!IAPManager.instance.androidIABSupported)
		{
			CommonDlg.Show(Localization.instance.Get("OOPS")+"!", Localization.instance.Get("googleplay_not_supported"),
				"tp0002", ButtonType.OK, null, string.Empty);
		}
		else
		{
			typeID = superCarrot_3.typeID_common;
			
			CommonDlg.Show(Localization.instance.Get("BUY_SUPPER_CARROTS"), string.Format(Localization.instance.Get("shop_confirm_to_buy_supper"), superCarrot_3.cash.ToString()),
				"tp0002", ButtonType.OK | ButtonType.CANCEL, this, "onBuyCarrots");
		}
	}
	
	/// <summary>
	/// Same flow, for pack 4 in the bottom left slot.
	/// </summary>
	public virtual void onBuyCarrots_4()
	{
		if(!IAPManager.instance.androidIABSupported)
		{
			CommonDlg.Show(Localization.instance.Get("OOPS")+"!", Localization.instance.Get("googleplay_not_supported"),
				"tp0002", ButtonType.OK, null, string.Empty);
		}
		else
		{
			typeID = superCarrot_4.typeID_common;
			
			CommonDlg.Show(Localization.instance.Get("BUY_SUPPER_CARROTS"), string.Format(Localization.instance.Get("shop_confirm_to_buy_supper"), superCarrot_4.cash.ToString()),
				"tp0002", ButtonType.OK | ButtonType.CANCEL, this, "onBuyCarrots");
		}
	}
	
	/// <summary>
	/// Same flow, for pack 5 in the bottom middle slot.
	/// </summary>
	public virtual void onBuyCarrots_5()
	{
		if(!IAPManager.instance.androidIABSupported)
		{
			CommonDlg.Show(Localization.instance.Get("OOPS")+"!", Localization.instance.Get("googleplay_not_supported"),
				"tp0002", ButtonType.OK, null, string.Empty);
		}
		else
		{
			typeID = superCarrot_5.typeID_common;
			
			CommonDlg.Show(Localization.instance.Get("BUY_SUPPER_CARROTS"), string.Format(Localization.instance.Get("shop_confirm_to_buy_supper"), superCarrot_5.cash.ToString()),
				"tp0002", ButtonType.OK | ButtonType.CANCEL, this, "onBuyCarrots");
		}
	}
	
	/// <summary>
	/// Same flow, for pack 6 in the bottom right slot.
	/// </summary>
	public virtual void onBuyCarrots_6()
	{
		if(!IAPManager.instance.androidIABSupported)
		{
			CommonDlg.Show(Localization.instance.Get("OOPS")+"!", Localization.instance.Get("googleplay_not_supported"),
				"tp0002", ButtonType.OK, null, string.Empty);
		}
		else
		{
			// Choosing another pack before replying overwrites typeID, so OK buys the most
			// recently chosen pack.
			typeID = superCarrot_6.typeID_common;
			
			CommonDlg.Show(Localization.instance.Get("BUY_SUPPER_CARROTS"), string.Format(Localization.instance.Get("shop_confirm_to_buy_supper"), superCarrot_6.cash.ToString()),
				"tp0002", ButtonType.OK | ButtonType.CANCEL, this, "onBuyCarrots");
		}
	}
	
	/// <summary>
	/// Shared between the onBuyCarrots_N methods and onBuyCarrots; it holds the id of the last pack
	/// chosen.
	/// </summary>
	string typeID;
	/// <summary>
	/// Only the exact value OK starts a purchase; CANCEL and any other value, including combined
	/// flags, do nothing.
	/// </summary>
	public virtual void onBuyCarrots(ButtonType msg)
	{
		switch(msg)
		{
			case ButtonType.OK:
			{
				IAPManager.instance.Buy(typeID);
				break;
			}
			case ButtonType.CANCEL:
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// amout is parsed as Int32 before the cash is added, so a string of "500" adds 500, and
	/// non-numeric text throws before any cash changes.
	/// </summary>
	public virtual void onBuy(string amout)
	{
		Game.instance.myNation.s_basicInfo.add("cash", System.Int32.Parse(amout));
		// The success message shows the amount string exactly as it was received.
		CommonDlg.Show(Localization.instance.Get("PURCHASE_SUCCEEDED"), string.Format(Localization.instance.Get("purchase_succeeded_super"), amout), null, ButtonType.OK, null, null); 
	}
}
