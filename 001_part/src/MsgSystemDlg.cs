/*
 * Runs the message dialog, which holds one scroll per message tab and shows one tab at a time.
 * Start fills every tab from MsgManager, unread messages first and at most 30 cells per tab. Tab
 * buttons then top up that tab's cells and swap which scroll sits at the origin. A cell's delete
 * callback removes the message from the all tab, from its category tab and from MsgManager. show
 * slides the dialog in and passes every message to MsgManager.read; hide pops the overlay,
 * restores the toolbar and ads, and destroys the dialog.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MsgSystemDlg : MonoBehaviour
{
	public ScrollScript allScroll;
	public ScrollScript sysScroll;
	public ScrollScript fightScroll;
	public ScrollScript inviteScroll;
	public ScrollScript visitScroll;
	public GameObject views;
	public tk2dButton allBtn;
	public tk2dButton sysBtn;
	public tk2dButton fightBtn;
	public tk2dButton inviteBtn;
	public tk2dButton visitBtn;
	public ScrollBg curScroll;
	public tk2dButton lastSelectedButton;
	/// <summary>
	/// A shown scroll sits at its parent's origin, and a hidden one is parked 2000 units to the
	/// left.
	/// </summary>
	private Vector3 scrollViewPositionInScreen = new Vector3 (0, 0, 0);
	private Vector3 scrollViewPositionOutScreen = new Vector3 (- 2000, 0, 0);
	public  virtual void Start ()
	{
		Global.InitZLayer (gameObject, Global.ZLayerType.zAlertDlg);
		initScrollView (MsgManager.instance.getAllEvents (), allScroll);
		initScrollView (MsgManager.instance.getSysEvents (), sysScroll);
		initScrollView (MsgManager.instance.getFightEvents (), fightScroll);
		initScrollView (MsgManager.instance.getInviteEvents (), inviteScroll);
		initScrollView (MsgManager.instance.getVisitEvents (), visitScroll);
		// Start only toggles the preselected tab button on. Unlike _onButtonClicked and
		// _chnageScroll, it neither disables that button nor moves any scroll.
		if (lastSelectedButton != null) lastSelectedButton.ToggleSwitch = true;
		visitBtn.gameObject.SetActiveRecursively (false);
		NotificationCenter.DefaultCenter.PostNotification (null, "hideMainToolbar");
	}

	public  virtual void Update ()
	{
	}

	/// <summary>
	/// Splits the messages by their read flag into two lists, keeping input order within each. It
	/// then adds one cell per message, unread first, until 30 cells exist. With 25 unread and 10
	/// read messages, all 25 unread get cells and only the first 5 read ones do.
	/// </summary>
	public  virtual void initScrollView (System.Collections.IList list, ScrollScript scroll)
	{
		bool readOverFlag = true;
		int count = 0;
		UnityScript.Lang.Array notReadList = new UnityScript.Lang.Array ();
		UnityScript.Lang.Array readList = new UnityScript.Lang.Array ();
		for (int i = 0; i < list.Count; i ++) {
			var msg = list [i];
			var gmsg = msg as GameMsg;
			if (gmsg.read == readOverFlag) readList.Add (gmsg);
			 else notReadList.Add (gmsg);

		}

		var notReadEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator (notReadList);
		while (notReadEnumerator.MoveNext ()) {
			var gmsg = notReadEnumerator.Current as GameMsg;
			// Past 30 the loop keeps running but adds no cells.
			if (count < 30) {
				var cell1 = (MsgCell)scroll.AddCell ().GetComponent (typeof(MsgCell));
				cell1.setData (gmsg);
				UnityScript.Lang.UnityRuntimeServices.Update (notReadEnumerator, gmsg);
				cell1.callBackEvent = delete;
				count ++;
			}
		}

		var readEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator (readList);
		while (readEnumerator.MoveNext ()) {
			var gmsg = readEnumerator.Current as GameMsg;
			if (count < 30) {
				var cell1 = (MsgCell)scroll.AddCell ().GetComponent (typeof(MsgCell));
				cell1.setData (gmsg);
				UnityScript.Lang.UnityRuntimeServices.Update (readEnumerator, gmsg);
				cell1.callBackEvent = delete;
				count ++;
			}
		}
	}

	/// <summary>
	/// Finds the tab's scroll among the children of views by swapping "Btn" for "Scroll" in the
	/// button name, so "fightBtn" matches "fightScroll". It then tops up that tab's cells and moves
	/// the scroll on screen. visitBtn has no refill branch, and Start hides that button.
	/// </summary>
	public  virtual void onClickButton (tk2dButton button)
	{
		_onButtonClicked (button);
		ScrollBg scroll = null;
		for (int i = 0; i < views.transform.childCount; i ++) {
			var s = (ScrollBg)views.transform.GetChild (i).GetComponent ("ScrollBg");
			if (s.name == button.name.Replace ("Btn", "Scroll")) {
				scroll = s;
				break;
			}

		}

		var buttonName = button.name;
		if (buttonName == "allBtn") {
			refreshScrollWhenChangeType (MsgManager.instance.getAllEvents (), allScroll);
		}
		 else if (buttonName == "fightBtn") {
			refreshScrollWhenChangeType (MsgManager.instance.getFightEvents (), fightScroll);
		}
		 else if (buttonName == "sysBtn") {
			refreshScrollWhenChangeType (MsgManager.instance.getSysEvents (), sysScroll);
		}
		 else if (buttonName == "inviteBtn") {
			refreshScrollWhenChangeType (MsgManager.instance.getInviteEvents (), inviteScroll);
		}

		_chnageScroll (scroll);
	}

	/// <summary>
	/// A message sits in the all tab plus one category tab. Any category other than SYSTEM, FIGHT
	/// or INVITE is treated as a visit message. The cells are removed first, then MsgManager drops
	/// the message.
	/// </summary>
	public  virtual void delete (GameMsg e)
	{
		deleteCell (e, allScroll);
		if (e.category == GameMsg.Category.SYSTEM) deleteCell (e, sysScroll);
		 else if (e.category == GameMsg.Category.FIGHT) deleteCell (e, fightScroll);
		 else if (e.category == GameMsg.Category.INVITE) deleteCell (e, inviteScroll);
		 else deleteCell (e, visitScroll);

		MsgManager.instance.removeMsg (e);
	}

	/// <summary>
	/// Walks the scroll's cells by index and removes the first one whose gameMsg equals e. If no
	/// cell holds it, for example because the message was past the 30-cell limit, nothing changes.
	/// </summary>
	public  virtual void deleteCell (GameMsg e, ScrollScript scroll)
	{
		MsgCell cell = null;
		for (int i = 0; i < scroll.transform.childCount; i ++) {
			cell = (MsgCell)scroll.GetCellByIndex (i).GetComponent (typeof(MsgCell));
			if (cell.gameMsg == e) {
				scroll.RemoveCell (i);
				break;
			}

		}
	}

	/// <summary>
	/// Gives the same ordering as initScrollView but reuses the cells the tab already has.
	/// </summary>
	public  virtual void refreshScrollWhenChangeType (System.Collections.IList list, ScrollScript scroll)
	{
		bool readOverFlag = true;
		// A refill happens only when some messages have no cell and fewer than 30 cells remain.
		// Otherwise the cells built in Start are kept.
		if (scroll.getCount () < list.Count && scroll.getCount () < 30) {
			var notReadList = new UnityScript.Lang.Array ();
			var readList = new UnityScript.Lang.Array ();
			for (int i = 0; i < list.Count; i ++) {
				var msg = list [i];
				var gmsg = msg as GameMsg;
				if (gmsg.read == readOverFlag) readList.Add (gmsg);
				 else notReadList.Add (gmsg);

			}

			// Pads the tab back up to 30 cells, or to the message count when lower. For example, 27
			// cells left after three deletes get 3 new blank cells.
			for (int i = scroll.getCount (); i < 30 && i < list.Count; i ++) {
				scroll.AddCell ();
			}

			// j is the slot being filled: unread messages take the first slots and read ones
			// follow. A slot that already holds the same message is kept as it is. Any other slot
			// gets setData and the delete callback. The padding loop above guarantees min(30,
			// list.Count) cells, which is every slot j can reach.
			int j = 0;
			for (int i = 0; i < notReadList.length; i ++) {
				// Messages beyond slot 30 are ignored.
				if (j < 30) {
					var cell = (MsgCell)scroll.GetCellByIndex (j).gameObject.GetComponent ("MsgCell");
					if (cell.gameMsg != null && cell.gameMsg == notReadList [i]) {
						j ++;
						continue;
					}
					cell.setData (notReadList [i] as GameMsg);
					cell.callBackEvent = delete;
					j ++;
				}
			}

			for (int i = 0; i < readList.length; i ++) {
				if (j < 30) {
					var cell = (MsgCell)scroll.GetCellByIndex (j).gameObject.GetComponent ("MsgCell");
					if (cell.gameMsg != null && cell.gameMsg == readList [i]) {
						j ++;
						continue;
					}
					cell.setData (readList [i] as GameMsg);
					cell.callBackEvent = delete;
					j ++;
				}
			}
		}
	}

	/// <summary>
	/// The main toolbar, hidden in Start, is shown again only when the game is at home.
	/// </summary>
	public  virtual void hide ()
	{
		OverlayManager.instance ().pop (gameObject);
		if (Game.instance.atHome ()) NotificationCenter.DefaultCenter.PostNotification (this, "showMainToolbar");
		AdvertisementManager.getInstance ().adShow (true);
		Object.Destroy (gameObject);
		EvsarixManager.getInstance ().AppEventCall ("featured");
	}

	/// <summary>
	/// Parks the dialog at x -2000, then tweens it up by 770 over 0.3 s after a 0.2 s delay.
	/// onstartFunction runs when the tween starts and places the dialog at x 0, y -770, so the rise
	/// begins from there.
	/// </summary>
	public  virtual void show ()
	{
		AdvertisementManager.getInstance ().adShow (false);
		OverlayManager.instance ().push (gameObject);
		var position = transform.localPosition;
		position.x = - 2000;
		transform.localPosition = position;
		iTween.MoveBy (gameObject, iTween.Hash ("y", 770, "time", 0.3f, "delay", 0.2f, "onstart", "onstartFunction", "onstarttarget", gameObject));
		// Every message in the all list is passed to MsgManager.read as the dialog opens.
		System.Collections.IList curMsg = MsgManager.instance.getAllEvents ();
		for (int i = 0; i < curMsg.Count; i ++) {
			var cell = curMsg [i] as GameMsg;
			MsgManager.instance.read(cell);
		}
	}

	public  virtual void onstartFunction ()
	{
		var position = transform.localPosition;
		position.x = 0;
		transform.localPosition = position;
		position = transform.localPosition;
		position.y = - 770;
		transform.localPosition = position;
	}

	/// <summary>
	/// The previously selected button is released and re-enabled first. The new one is then toggled
	/// on and disabled.
	/// </summary>
	public  virtual void _onButtonClicked (tk2dButton button)
	{
		if (lastSelectedButton != null) {
			lastSelectedButton.ToggleSwitch = false;
			lastSelectedButton.setDisabled (false);
		}

		lastSelectedButton = button;
		lastSelectedButton.ToggleSwitch = true;
		lastSelectedButton.setDisabled (true);
	}

	/// <summary>
	/// On the first call curScroll may be null, so only the new scroll moves. A null argument would
	/// fail at the position assignment.
	/// </summary>
	public  virtual void _chnageScroll (ScrollBg scroll)
	{
		if (curScroll != null) curScroll.gameObject.transform.localPosition = scrollViewPositionOutScreen;
		curScroll = scroll;
		curScroll.gameObject.transform.localPosition = scrollViewPositionInScreen;
		Log.Debug ("_chnageScroll name ===== " + curScroll.name);
	}

	/// <summary>
	/// The Android home hook closes the dialog the same way as hide.
	/// </summary>
	public  virtual void onAndroidHome ()
	{
		hide ();
	}

	public  virtual void Main ()
	{
	}

}
