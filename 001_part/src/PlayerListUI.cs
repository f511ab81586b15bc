/*
 * Shows a paged list of player cells in an overlay. Awake publishes the newest panel in a static
 * field. The panel closes on a hidePlayerListUI notification or the Android home hook. Lists from
 * SocialManager become prefab cells numbered from 1, and FixedUpdate keeps the page label in step.
 */
using UnityEngine;

[System.Serializable]
public class PlayerListUI : MonoBehaviour
{
	/// <summary>
	/// Each Awake overwrites this with the newest panel, and close does not clear it.
	/// </summary>
	[System.NonSerialized]
	static public PlayerListUI instance;
	public ScrollPage scrollView;
	public SpriteText pageText;
	public tk2dSprite cupSprite;
	public  virtual void Awake ()
	{
		instance = this;
	}

	public  virtual void Start ()
	{
		NotificationCenter.DefaultCenter.AddObserver (this, "hidePlayerListUI");
	}

	public  virtual void FixedUpdate ()
	{
		// Page indices start at 0, so index 0 is shown as "1".
		if (scrollView != null) pageText.Text = (scrollView.GetCurPageIndex () + 1) + "";
	}

	public  virtual void initScrollPage (UnityScript.Lang.Array arr)
	{
		var template = (GameObject)Resources.Load ("pelrotoPrefab/PlayerInfoCell");
		// Each player gets a fresh prefab copy, and its second argument is the 1-based position,
		// so arr[0] gets 1. The cell's z is reset to 0 after AddCell places it.
		for (int i = 0; i < arr.length; i ++) {
			var cell = (SocialCell)Object.Instantiate (template).GetComponent ("SocialCell");
			cell.setPlayerData (arr [i] as Player, i + 1);
			scrollView.AddCell (cell.gameObject.transform, true);
			var position = cell.gameObject.transform.localPosition;
			position.z = 0;
			cell.gameObject.transform.localPosition = position;
		}
	}

	/// <summary>
	/// Same steps as initScrollPage but with the RankingCell prefab.
	/// </summary>
	public  virtual void initRankingPage (UnityScript.Lang.Array arr)
	{
		var template = (GameObject)Resources.Load ("pelrotoPrefab/RankingCell");
		for (int i = 0; i < arr.length; i ++) {
			var cell = (SocialCell)Object.Instantiate (template).GetComponent ("SocialCell");
			cell.setPlayerData (arr [i] as Player, i + 1);
			scrollView.AddCell (cell.gameObject.transform, true);
			var position = cell.gameObject.transform.localPosition;
			position.z = 0;
			cell.gameObject.transform.localPosition = position;
		}
	}

	public  virtual void hidePlayerListUI ()
	{
		close ();
	}

	/// <summary>
	/// Pops the overlay pushed in showDlg, turns ads back on, then destroys the panel.
	/// </summary>
	public  virtual void close ()
	{
		OverlayManager.instance ().pop (gameObject);
		AdvertisementManager.getInstance ().adShow (true);
		Object.Destroy (gameObject);
	}

	/// <summary>
	/// Starts the panel at y -770 and tweens it up by 770 over 0.3 s after a 0.3 s delay. When the
	/// tween completes, showDlgComplete destroys the common mask.
	/// </summary>
	public  virtual void showDlg ()
	{
		AdvertisementManager.getInstance ().adShow (false);
		OverlayManager.instance ().push (gameObject);
		var position = gameObject.transform.localPosition;
		position.y = - 770;
		gameObject.transform.localPosition = position;
		iTween.MoveBy (gameObject, iTween.Hash ("y", 770, "time", 0.3f, "delay", 0.3f, "oncomplete", "showDlgComplete"));
	}

	public  virtual void showDlgComplete ()
	{
		CommonMask.destroy ();
	}

	public  virtual void showFbFriends ()
	{
		initScrollPage (SocialManager.instance.checkFbPlayers ().ToArray ());
	}

	public  virtual void showTopFame80 ()
	{
		initScrollPage (SocialManager.instance.getTopFame ().ToArray ());
	}

	public  virtual void onAndroidHome ()
	{
		close ();
	}

	public  virtual void Main ()
	{
	}

}
