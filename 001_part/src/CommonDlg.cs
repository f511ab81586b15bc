/*
 * Builds modal popup dialogs from the CommonDlg prefab, each with a title, body text, an optional
 * NPC picture and one button per bit set in a ButtonType mask. The static Show and
 * ShowNotEnoughCarrots instantiate the prefab and call Set on it. If another dialog already
 * exists, the new one is deactivated and queued in catchArray. A button press counts only while
 * the dialog is topmost in OverlayManager; it sends the chosen ButtonType to the listener, pops
 * the overlay, wakes the oldest queued dialog and usually destroys this one.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class CommonDlg : MonoBehaviour
{
	public SpriteText c_Title;

	public SpriteText c_Content;

	public tk2dSprite c_ImgSprite;

	public tk2dSprite c_ImgBackground;

	/// <summary>
	/// Button transforms in creation order; index i pairs with d_ButtonTypes[i], which onClickUp
	/// relies on to map a pressed button back to its type.
	/// </summary>
	private UnityScript.Lang.Array c_Buttons;

	/// <summary>
	/// ButtonType of each button in c_Buttons, kept at the same index; clearButtons empties both
	/// together.
	/// </summary>
	private UnityScript.Lang.Array d_ButtonTypes;

	/// <summary>
	/// Last dialog to run Awake; Show reads it before instantiating to decide whether the new
	/// dialog must wait in the queue.
	/// </summary>
	[NonSerialized]
	public static CommonDlg instance;

	private string title;

	private string content;

	private string npcImgName;

	/// <summary>
	/// Bit mask of the buttons shown, read by onAndroidHome to choose which button the back key
	/// acts as.
	/// </summary>
	private int btnType;

	private Component listener;

	private string messageName;

	public CommonDlg()
	{
		this.c_Buttons = new UnityScript.Lang.Array();
		this.d_ButtonTypes = new UnityScript.Lang.Array();
		this.title = string.Empty;
		this.content = string.Empty;
		this.npcImgName = string.Empty;
		this.btnType = 1;
		this.messageName = string.Empty;
	}

	/// <summary>
	/// FIFO of dialogs created while another one existed; each stays inactive until onClick of the
	/// current dialog reactivates the entry at index 0.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array catchArray = new UnityScript.Lang.Array();

	/// <summary>
	/// For a player with an id and account state 3 or 5, it reports the optional analytics event,
	/// switches to the get-more text and adds a CANCEL button while keeping the listener. Otherwise
	/// only OK is shown and the image, listener and message are dropped, so the picture is hidden
	/// and onClick sends no message.
	/// </summary>
	public static void ShowNotEnoughCarrots(Component listener, string messageName, string npcImgName, string reportEventText)
	{
		bool flag = true;
		// Read before Instantiate, because the new dialog's Awake replaces instance; true means a
		// dialog was already present.
		bool flag2 = null != instance;
		UnityEngine.Object @object = (UnityEngine.Object)Resources.Load("CommonDlg");
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(@object);
		gameObject.transform.position = new Vector3(0, 0, -88f);
		CommonDlg commonDlg = (CommonDlg)gameObject.GetComponent("CommonDlg");
		string text = Localization.instance.Get("NOT_ENOUGH_SUPER_CARROTS");
		string text2 = Localization.instance.Get("not_enough_super_carrots");
		ButtonType buttonType = ButtonType.OK;
		if (!string.IsNullOrEmpty(Account.instance.player_id) && (Account.instance.state == 3 || Account.instance.state == 5))
		{
			if (!string.IsNullOrEmpty(reportEventText))
			{
				AnalyticsReporter.reportEvent(reportEventText);
			}
			text2 = Localization.instance.Get("want_to_get_more_carrots");
			buttonType |= ButtonType.CANCEL;
		}
		else
		{
			npcImgName = null;
			messageName = null;
		}
		commonDlg.Set(text, text2, npcImgName, buttonType, listener, messageName);
		// A dialog already exists, so this one is hidden and queued until an earlier dialog
		// closes.
		if (flag == flag2)
		{
			gameObject.SetActiveRecursively(false);
			catchArray.Push(gameObject);
		}
	}

	/// <summary>
	/// Returns the configured dialog even when it was queued inactive. A queued dialog's Start,
	/// which pushes it onto the overlay stack, runs only once it is reactivated.
	/// </summary>
	public static CommonDlg Show(string title, string content, string npcImgName, ButtonType btnType, Component listener, string messageName)
	{
		bool flag = true;
		bool flag2 = null != instance;
		UnityEngine.Object @object = (UnityEngine.Object)Resources.Load("CommonDlg");
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(@object);
		gameObject.transform.position = new Vector3(0, 0, -88f);
		CommonDlg commonDlg = (CommonDlg)gameObject.GetComponent("CommonDlg");
		commonDlg.Set(title, content, npcImgName, btnType, listener, messageName);
		if (flag == flag2)
		{
			gameObject.SetActiveRecursively(false);
			catchArray.Push(gameObject);
		}
		return commonDlg;
	}

	public virtual void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Registering with OverlayManager here is what lets onClickUp's isOnTop check pass and what
	/// onClick's pop later removes.
	/// </summary>
	public virtual void Start()
	{
		Global.InitZLayer(gameObject, Global.ZLayerType.NORMALPOPUP);
		OverlayManager.instance().push(gameObject);
	}

	/// <summary>
	/// Applies every field; setButtonType runs last and replaces any buttons built earlier.
	/// </summary>
	private void Set(string title, string content, string npcImgName, ButtonType btnType, Component listener, string messageName)
	{
		setListener(listener, messageName);
		setTitle(title);
		setContent(content);
		setNpcImgByName(npcImgName);
		setButtonType((int)btnType);
	}

	/// <summary>
	/// Accepts any object and converts it to a string with the Boo runtime coercion; onClick
	/// compares the stored copy with the localized new-version title.
	/// </summary>
	public virtual void setTitle(object title)
	{
		CommonDlg self = this;
		object obj = title;
		if (!(title is string))
		{
			obj = RuntimeServices.Coerce(obj, typeof(string));
		}
		self.title = (string)obj;
		SpriteText spriteText = c_Title;
		object obj2 = title;
		if (!(title is string))
		{
			obj2 = RuntimeServices.Coerce(obj2, typeof(string));
		}
		spriteText.Text = (string)obj2;
	}

	/// <summary>
	/// The stored content decides in onClick whether the dialog survives closing, since ban and
	/// maintenance texts keep it alive.
	/// </summary>
	public virtual void setContent(object content)
	{
		CommonDlg self = this;
		object obj = content;
		if (!(content is string))
		{
			obj = RuntimeServices.Coerce(obj, typeof(string));
		}
		self.content = (string)obj;
		SpriteText spriteText = c_Content;
		object obj2 = content;
		if (!(content is string))
		{
			obj2 = RuntimeServices.Coerce(obj2, typeof(string));
		}
		spriteText.Text = (string)obj2;
	}

	/// <summary>
	/// Null or empty hides the picture and leaves the stored npcImgName unchanged; a later
	/// non-empty name sets the sprite but does not reactivate it.
	/// </summary>
	public virtual void setNpcImgByName(object name)
	{
		if (RuntimeServices.EqualityOperator(null, name) || RuntimeServices.EqualityOperator(string.Empty, name))
		{
			c_ImgSprite.active = false;
		}
		else
		{
			CommonDlg self = this;
			object obj = name;
			if (!(name is string))
			{
				obj = RuntimeServices.Coerce(obj, typeof(string));
			}
			self.npcImgName = (string)obj;
			tk2dSprite tK2dSprite = c_ImgSprite;
			tk2dSprite tK2dSprite2 = c_ImgSprite;
			object obj2 = name;
			if (!(name is string))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(string));
			}
			tK2dSprite.spriteId = tK2dSprite2.GetSpriteIdByName((string)obj2);
		}
	}

	/// <summary>
	/// Tests each bit from 1 up to 1024 against the mask and creates one button per set bit, in
	/// ascending bit order. CANCEL buttons use the red sprite and all others the blue one, and the
	/// pressed sprite name adds _d. Example: a mask with two bits set gives two buttons at x 406.5
	/// and 612, while a single bit gives one button centred at x 512. Only the first two buttons
	/// are positioned.
	/// </summary>
	public virtual void setButtonType(int type)
	{
		clearButtons();
		btnType = type;
		int num = 1;
		ButtonType buttonType;
		for (buttonType = ButtonType.OK; (int)buttonType < 1025; buttonType = (ButtonType)num)
		{
			if (num == (num & type))
			{
				UnityEngine.Object @object = (UnityEngine.Object)Resources.Load("CommonDlgButton");
				Transform transform = ((GameObject)UnityEngine.Object.Instantiate(@object)).transform;
				tk2dSlicedSprite tK2dSlicedSprite = (tk2dSlicedSprite)transform.GetComponent(typeof(tk2dSlicedSprite));
				string text = null;
				text = ((!("CANCEL" == buttonType.ToString())) ? "blue_commonBtn" : "red_commonBtn");
				tK2dSlicedSprite.spriteId = tK2dSlicedSprite.GetSpriteIdByName(text);
				tk2dButton tK2dButton = (tk2dButton)transform.GetComponent(typeof(tk2dButton));
				tK2dButton.buttonUpSprite = text;
				tK2dButton.buttonDownSprite = RuntimeServices.op_Addition(text, "_d");
				CommonDlgButton commonDlgButton = (CommonDlgButton)transform.GetComponent("CommonDlgButton");
				commonDlgButton.init(buttonType.ToString());
				transform.parent = base.transform;
				// Every button reports to onClickUp, which identifies the pressed one by comparing
				// its tk2dButton component.
				tK2dButton.ButtonPressedEvent += onClickUp;
				c_Buttons.push(transform);
				d_ButtonTypes.push(buttonType);
			}
			num <<= 1;
		}
		Transform transform2;
		if (1 == c_Buttons.length)
		{
			object obj = c_Buttons[0];
			if (!(obj is Transform))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Transform));
			}
			transform2 = (Transform)obj;
			transform2.localPosition = new Vector3(512, 234, -1);
		}
		else
		{
			object obj2 = c_Buttons[0];
			if (!(obj2 is Transform))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(Transform));
			}
			transform2 = (Transform)obj2;
			transform2.localPosition = new Vector3(406.5f, 234, -1);
			object obj3 = c_Buttons[1];
			if (!(obj3 is Transform))
			{
				obj3 = RuntimeServices.Coerce(obj3, typeof(Transform));
			}
			Transform transform3 = (Transform)obj3;
			transform3.localPosition = new Vector3(612, 234, -1);
		}
	}

	/// <summary>
	/// Ignores presses while another overlay is on top. Otherwise it finds the pressed button's
	/// index in c_Buttons and forwards the type stored at the same index in d_ButtonTypes, stopping
	/// at the first match.
	/// </summary>
	public virtual void onClickUp(tk2dButton button)
	{
		if (OverlayManager.instance().isOnTop(gameObject))
		{
			int num = default(int);
			Transform transform = default(Transform);
			for (num = 0; num < c_Buttons.length; num++)
			{
				object obj2 = c_Buttons[num];
				if (!(obj2 is Transform))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(Transform));
				}
				transform = (Transform)obj2;
				if ((UnityEngine.Object)transform.GetComponent(typeof(tk2dButton)) == (UnityEngine.Object)button)
				{
					Log.Debug(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("listener=", listener), " messageName="), messageName), " d_ButtonTypes[i]="), d_ButtonTypes[num]));
					onClick((ButtonType)d_ButtonTypes[num]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Also called directly by onAndroidHome. The listener receives the type through SendMessage
	/// only when both the listener and the message name are set.
	/// </summary>
	public virtual void onClick(ButtonType buttonType)
	{
		if (null != listener && !string.IsNullOrEmpty(messageName))
		{
			listener.SendMessage(messageName, buttonType);
		}
		if (!RuntimeServices.EqualityOperator(null, typeof(OverlayManager)))
		{
			OverlayManager.instance().pop(gameObject);
		}
		// Wakes the oldest queued dialog; an entry whose object was already destroyed is just
		// removed.
		if (!RuntimeServices.EqualityOperator(null, catchArray) && catchArray.Count > 0)
		{
			object obj = catchArray[0];
			if (!(obj is GameObject))
			{
				obj = RuntimeServices.Coerce(obj, typeof(GameObject));
			}
			GameObject cachedDlg = (GameObject)obj;
			catchArray.RemoveAt(0);
			if (null != cachedDlg)
			{
				cachedDlg.SetActiveRecursively(true);
			}
		}
		// In new-version state 2 the new-version dialog is not destroyed, so it stays up after a
		// press; the ban and maintenance texts below are kept the same way.
		if (2 == EvsarixManager.getInstance().NewVersionState && Localization.instance.Get("NewVersion_title") == title)
		{
			return;
		}
		if (!(Localization.instance.Get("BAN_TEXT") == content))
		{
			if (!(Localization.instance.Get("MAINTEN_TEXT") == content))
			{
				UnityEngine.Object.DestroyObject(gameObject);
			}
		}
	}

	/// <summary>
	/// Destroys every button object and empties the type list, so the two arrays stay the same
	/// length.
	/// </summary>
	public virtual void clearButtons()
	{
		while (c_Buttons.length > 0)
		{
			object obj = c_Buttons.pop();
			if (!(obj is Transform))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Transform));
			}
			Transform transform = (Transform)obj;
			UnityEngine.Object.DestroyObject(transform.gameObject);
		}
		d_ButtonTypes.clear();
	}

	public virtual void setListener(Component listener, string messageName)
	{
		this.messageName = messageName;
		this.listener = listener;
	}

	/// <summary>
	/// Maps the Android back key to a button in the mask, preferring CANCEL, then NO, BACK and OK;
	/// a mask with none of these still sends CANCEL.
	/// </summary>
	public virtual void onAndroidHome()
	{
		if ((btnType & (int)ButtonType.CANCEL) > 0)
		{
			onClick(ButtonType.CANCEL);
		}
		else if ((btnType & (int)ButtonType.NO) > 0)
		{
			onClick(ButtonType.NO);
		}
		else if ((btnType & (int)ButtonType.BACK) > 0)
		{
			onClick(ButtonType.BACK);
		}
		else if ((btnType & (int)ButtonType.OK) > 0)
		{
			onClick(ButtonType.OK);
		}
		else
		{
			onClick(ButtonType.CANCEL);
		}
	}

	public virtual void Main()
	{
	}
}
