/*
 * A modal overlay for finishing a building's timed job early with cash. The building property has
 * to be set first, because Start and the "GO" branch of Set read _building. Set pushes the
 * overlay, hides ads and registers the listener for the given message name. It also fills the
 * title and content, then draws either one icon per production output or a single decoration for
 * the order. FixedUpdate polls the building's time left and cash need and closes the dialog once
 * no cash is needed or the building asks for it to close. Update keeps the OK button's enabled
 * state current. The OK and Stop buttons post a notification carrying ButtonType OK or CANCEL
 * before DestroyMyself pops the overlay and drops the building.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SpeedUpDlg : MonoBehaviour
{
	public SpriteText _txtTitle;

	public SpriteText _txtContent;

	public SpriteText _txtCashNeed;

	public SpriteText _txtTimeLeft;

	public SpriteText textNum1;

	public SpriteText textNum2;

	public SpriteText textNum3;

	public SpriteText textNum4;

	public SpriteText textNum5;

	public GameObject imgBgAll;

	public tk2dButton _btnOk;

	/// <summary>
	/// Notification name used for the OK and Cancel posts; SetListener stores it.
	/// </summary>
	private string _messageName;

	private Building _building;

	public virtual void Start()
	{
		SpeedUpDlg dialog = this;
		// Clears a close request left over from earlier, so the first FixedUpdate does not close
		// the new dialog straight away.
		_building.s_productionState.isNeedDestroySpeedUpDlg = false;
		txtTimeLeft = _building.TimeLeftString;
		txtCashNeed = _building.CashNeed.ToString();
		Global.InitZLayer(gameObject, Global.ZLayerType.OVERLAY_DEFAULT);
		imgBgAll.AddComponent<BoxCollider>();
		EnableOkButton(dialog.IsSkipBtnCanUse());
	}

	public virtual void Set(string title, string top, string orderId, Component listener, string messageName)
	{
		SpeedUpDlg dialog = this;
		OverlayManager.instance().push(gameObject);
		AdvertisementManager.getInstance().adShow(false);
		dialog.SetListener(listener, messageName);
		txtTitle = title;
		txtContent = top;
		// Icons alternate above and below a centre line. With sign 1 and row 0, y runs -10, -60,
		// 40, -110, 90 for the first to fifth present outputs, and x stays at -50. Zero outputs
		// are skipped, so the text slots 1..5 fill without gaps.
		if (orderId.StartsWith("GO"))
		{
			CommonOutputDef output = _building.s_productionState.getRealOutput();
			int sign = 1;
			int row = 0;
			int textIndex = 1;
			if (RuntimeServices.EqualityOperator(output, null))
			{
				// With no output the title and content are kept but no icons are drawn.
				return;
			}
			if (output.res0 > 0)
			{
				setImgOutput("res0", -50f, -10 + 50 * row * sign);
				if (sign == 1)
				{
					row++;
				}
				sign = -sign;
				dialog.setTextNum(textIndex, output.res0);
				textIndex++;
			}
			if (output.res1 > 0)
			{
				setImgOutput("res1", -50f, -10 + 50 * row * sign);
				if (sign == 1)
				{
					row++;
				}
				sign = -sign;
				dialog.setTextNum(textIndex, output.res1);
				textIndex++;
			}
			if (output.res2 > 0)
			{
				setImgOutput("res2", -50f, -10 + 50 * row * sign);
				if (sign == 1)
				{
					row++;
				}
				sign = -sign;
				dialog.setTextNum(textIndex, output.res2);
				textIndex++;
			}
			if (output.res3 > 0)
			{
				setImgOutput("res3", -50f, -10 + 50 * row * sign);
				if (sign == 1)
				{
					row++;
				}
				sign = -sign;
				dialog.setTextNum(textIndex, output.res3);
				textIndex++;
			}
			if (output.coin > 0)
			{
				setImgOutput("coin", -50f, -10 + 50 * row * sign);
				if (sign == 1)
				{
					row++;
				}
				sign = -sign;
				dialog.setTextNum(textIndex, output.coin);
				textIndex++;
			}
		}
		else
		{
			ImgOrder = orderId;
		}
	}

	private void setTextNum(int num, int amount)
	{
		float addition = _building.addition;
		// The amount is scaled by the building's bonus and floored, e.g. 30 with an addition of
		// 0.25 gives 37.5 and shows "+ 37"; a slot number outside 1..5 writes nothing.
		amount = (int)Mathf.Floor(amount * (1 + addition));
		if (num == 1)
		{
			textNum1.Text = RuntimeServices.op_Addition("+ ", amount.ToString());
		}
		else if (num == 2)
		{
			textNum2.Text = RuntimeServices.op_Addition("+ ", amount.ToString());
		}
		else if (num == 3)
		{
			textNum3.Text = RuntimeServices.op_Addition("+ ", amount.ToString());
		}
		else if (num == 4)
		{
			textNum4.Text = RuntimeServices.op_Addition("+ ", amount.ToString());
		}
		else if (num == 5)
		{
			textNum5.Text = RuntimeServices.op_Addition("+ ", amount.ToString());
		}
	}

	public virtual void UpdateTimeAndCash(string timeLeft, int cashNeed, bool isNeedDestroySpeedUpDlg)
	{
		SpeedUpDlg dialog = this;
		// Zero or negative cash need, or a close request from the building, advances the tutorial
		// steps and closes the dialog.
		if (cashNeed <= 0 || isNeedDestroySpeedUpDlg)
		{
			Log.Debug(RuntimeServices.op_Addition("SpeedUpDlg Destroy self automaticlly:", _building.s_typeID));
			TotrialCenter.instance.goToStep7();
			TotrialCenter.instance.goToStep28();
			dialog.DestroyMyself();
		}
		txtTimeLeft = timeLeft;
		// The cash label is only rewritten while the need is positive, so it keeps its last
		// positive amount.
		if (cashNeed > 0)
		{
			txtCashNeed = cashNeed.ToString();
		}
	}

	public virtual void EnableOkButton(bool value)
	{
		if (null != _btnOk)
		{
			_btnOk.setDisabled(!value, true);
		}
	}

	public virtual string txtTitle
	{
		get
		{
			return _txtTitle.Text;
		}
		set
		{
			_txtTitle.Text = value;
		}
	}

	public virtual string txtContent
	{
		get
		{
			return _txtContent.Text;
		}
		set
		{
			_txtContent.Text = value;
		}
	}

	public virtual string txtCashNeed
	{
		get
		{
			return _txtCashNeed.Text;
		}
		set
		{
			if (null != _txtCashNeed)
			{
				// The amount is inserted into the localized FINISH_NOW_WITH pattern; a missing
				// label is skipped.
				_txtCashNeed.Text = string.Format(Localization.instance.Get("FINISH_NOW_WITH"), value);
			}
		}
	}

	public virtual string txtTimeLeft
	{
		get
		{
			return _txtTimeLeft.Text;
		}
		set
		{
			_txtTimeLeft.Text = value;
		}
	}

	public virtual object ImgOrder
	{
		set
		{
			GameObject prefab = null;
			string spriteName = null;
			if (value.ToString().StartsWith("RO"))
			{
				ResOrderDef resOrderDef = Definations.instance.getResOrderDef((string)RuntimeServices.Coerce(value, typeof(string)));
				prefab = (GameObject)Resources.Load("pelrotoPrefab/ResOrder_decor");
				// The sprite name is the resource type, then "_lv", then the id's characters from
				// index 4 onward.
				spriteName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(resOrderDef.getResType(), "_lv"), value.ToString().Substring(4));
			}
			else if (value.ToString().StartsWith("FU"))
			{
				prefab = (GameObject)Resources.Load("homeDecors/Defalt_decor");
				spriteName = RuntimeServices.op_Addition("headicon_", value);
			}
			else if (value.ToString().StartsWith("MB"))
			{
				prefab = (GameObject)Resources.Load("homeDecors/Defalt_decor");
				spriteName = value.ToString();
				// Ids starting with "MB" lose their last two characters to form the sprite name.
				for (int j = 0; j < 2; j++)
				{
					int length = spriteName.Length;
					spriteName = spriteName.Remove(length - 1, 1);
				}
			}
			else
			{
				prefab = (GameObject)Resources.Load("homeDecors/Defalt_decor");
				spriteName = value.ToString();
			}
			Transform spriteChild = null;
			// Looks for the child named "Sprite"; if no child has that name, the loop ends holding
			// the last child.
			for (int j = 0; j < prefab.transform.childCount; j++)
			{
				spriteChild = prefab.transform.GetChild(j);
				if ("Sprite" == spriteChild.name)
				{
					break;
				}
			}
			tk2dSprite sprite = (tk2dSprite)spriteChild.GetComponent("tk2dSprite");
			// The sprite id is set on the loaded prefab before Instantiate, so the new copy
			// carries the chosen sprite.
			sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
			Transform decor = ((GameObject)UnityEngine.Object.Instantiate(prefab, transform.localPosition, transform.localRotation)).transform;
			decor.parent = transform;
			if (value.ToString().StartsWith("FU"))
			{
				// FU decorations sit at y 285 in the dialog's local space and every other kind at
				// 350.
				decor.localPosition = new Vector3(320f, 285f, -0.1f);
			}
			else
			{
				decor.localPosition = new Vector3(320f, 350f, -0.1f);
			}
			// Each axis grows by 0.1 additively, e.g. a scale of 1 becomes 1.1.
			Vector3 scale = decor.localScale;
			scale.x = decor.localScale.x + 0.1f;
			decor.localScale = scale;
			scale = decor.localScale;
			scale.y = decor.localScale.y + 0.1f;
			decor.localScale = scale;
			// Zeroing every child's x centres the children horizontally on the decoration's
			// origin.
			for (int i = 0; i < decor.childCount; i++)
			{
				Vector3 childPosition = decor.GetChild(i).localPosition;
				childPosition.x = 0;
				decor.GetChild(i).localPosition = childPosition;
			}
		}
	}

	public virtual void setImgOutput(string value, float x, float y)
	{
		// A dedicated homeDecors/<value>_prefab is tried first; otherwise the generic order
		// decoration shows a sprite named value. With x -50 and y -10 the icon lands at (270,
		// 340).
		GameObject prefab = (GameObject)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("homeDecors/", value), "_prefab"));
		if (null == prefab)
		{
			prefab = (GameObject)Resources.Load("pelrotoPrefab/ResOrder_decor");
			Transform spriteChild = null;
			for (int j = 0; j < prefab.transform.childCount; j++)
			{
				spriteChild = prefab.transform.GetChild(j);
				if ("Sprite" == spriteChild.name)
				{
					break;
				}
			}
			tk2dSprite sprite = (tk2dSprite)spriteChild.GetComponent("tk2dSprite");
			sprite.spriteId = sprite.GetSpriteIdByName(value);
		}
		Transform decor = ((GameObject)UnityEngine.Object.Instantiate(prefab, transform.localPosition, transform.localRotation)).transform;
		decor.parent = transform;
		decor.localPosition = new Vector3(320 + x, 350 + y, -0.1f);
		Vector3 scale = decor.localScale;
		scale.x = decor.localScale.x + 0.1f;
		decor.localScale = scale;
		scale = decor.localScale;
		scale.y = decor.localScale.y + 0.1f;
		decor.localScale = scale;
		for (int i = 0; i < decor.childCount; i++)
		{
			Vector3 childPosition = decor.GetChild(i).localPosition;
			childPosition.x = 0;
			decor.GetChild(i).localPosition = childPosition;
		}
	}

	public virtual object building
	{
		set
		{
			SpeedUpDlg dialog = this;
			dialog._building = (Building)RuntimeServices.Coerce(value, typeof(Building));
		}
	}

	public virtual void onBtnBack()
	{
		SpeedUpDlg dialog = this;
		dialog.DestroyMyself();
	}

	public virtual void onBtnOk()
	{
		SpeedUpDlg dialog = this;
		// The press is ignored while skipping is not allowed, in the same way Update disables the
		// button.
		if (!dialog.IsSkipBtnCanUse())
		{
			return;
		}
		SoundManager.getInstance().playEffect(SoundManager.Effects.CLICK);
		SpeedUpDlg sender = this;
		string messageName = _messageName;
		Hashtable data = (Hashtable)new Hash();
		data.Add("button", ButtonType.OK);
		Notification notification = new Notification(sender, messageName, data);
		NotificationCenter.DefaultCenter.PostNotification(notification);
		dialog.DestroyMyself();
	}

	public virtual void onBtnStop()
	{
		SpeedUpDlg dialog = this;
		// Resources are handed back before the CANCEL notification is posted.
		_building.s_productionState.returnResources();
		SpeedUpDlg sender = this;
		string messageName = _messageName;
		Hashtable data = (Hashtable)new Hash();
		data.Add("button", ButtonType.CANCEL);
		Notification notification = new Notification(sender, messageName, data);
		NotificationCenter.DefaultCenter.PostNotification(notification);
		dialog.DestroyMyself();
	}

	private void DestroyMyself()
	{
		// The toolbar is restored and the close flag cleared; _building is then nulled so Update
		// and FixedUpdate return early until the object is gone.
		NotificationCenter.DefaultCenter.PostNotification(this, "showMainToolbar");
		_building.s_productionState.isNeedDestroySpeedUpDlg = false;
		_building = null;
		OverlayManager.instance().pop(gameObject);
		UnityEngine.Object.DestroyObject(gameObject);
	}

	private void SetListener(Component listener, string messageName)
	{
		_messageName = messageName;
		NotificationCenter.DefaultCenter.AddObserver(listener, messageName);
	}

	private void FixedUpdate()
	{
		if (null == _building)
		{
			return;
		}
		UpdateTimeAndCash(_building.TimeLeftString, _building.CashNeed, _building.s_productionState.isNeedDestroySpeedUpDlg);
	}

	public virtual void Update()
	{
		SpeedUpDlg dialog = this;
		if (null == _building)
		{
			return;
		}
		EnableOkButton(dialog.IsSkipBtnCanUse());
	}

	private bool IsSkipBtnCanUse()
	{
		bool canUse = true;
		// Only in account states 3 and 5 does skipping need a seq_id on the current build or
		// production job; in every other state it is allowed.
		if (3 == Account.instance.state || Account.instance.state == 5)
		{
			if (Building.STATE.LEVEL_UP == _building.state)
			{
				canUse = !string.IsNullOrEmpty(_building.s_buildState.seq_id);
			}
			else if (Building.STATE.PRODUCING == _building.state)
			{
				canUse = !string.IsNullOrEmpty(_building.s_productionState.seq_id);
			}
		}
		return canUse;
	}

	/// <summary>
	/// The Android home key behaves like the back button.
	/// </summary>
	public virtual void onAndroidHome()
	{
		onBtnBack();
	}
}
