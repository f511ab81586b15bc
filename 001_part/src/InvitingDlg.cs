/*
 * Runs the social dialog. It lists the top three players from SocialManager, offers Facebook
 * connect, disconnect, friend check, invite and name search buttons, and can open the full player
 * list. show slides the dialog in and pushes it on the overlay stack, and close pops and destroys
 * it. Connect and login requests put up a loading prefab, which the request callback or the
 * Facebook error and cancel handlers remove by name. Logout and a successful connect write the
 * stored fbid and save the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvitingDlg : MonoBehaviour
{
    public GameObject cells;
    public GameObject disconnectUI;
    public GameObject connectUI;
    public SpriteText txtFindName;
    public UIAnchor anchorDisconnectUI;
    public UIAnchor anchorConnectUI;
    /// <summary>
    /// Set in Awake, so it points to whichever dialog woke most recently.
    /// </summary>
    public static InvitingDlg instance = null;
    private bool needToConnectWithFbId;
    private DateTime fbLoginTime;
    private DateTime fbCheckTime;

    public InvitingDlg()
	{
		// Both times start at DateTime.MinValue until set; fbCheckTime is set in onCheckBtnDown.
		this.fbLoginTime = DateTime.MinValue;
		this.fbCheckTime = DateTime.MinValue;
	}

    public virtual void Awake()
    {
        InvitingDlg.instance = this;
    }

    public virtual void Start()
    {
        // Both connect and disconnect panels start hidden; OnFacebookManagerLogout later shows the
        // disconnect panel.
        this.disableFacebook();
        this.initCells();
        // Registers under the name hideInvitingDlg, which matches the method that closes this
        // dialog.
        NotificationCenter.DefaultCenter.AddObserver(this, "hideInvitingDlg");
    }

    public virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Makes at most three cells, one per entry of topFame80, stacked 165 units apart: y = 0, -165,
    /// -330. A shorter list gives fewer cells, and an empty one gives none.
    /// </summary>
    public virtual void initCells()
    {
        GameObject gameObject = (GameObject) (Resources.Load("pelrotoPrefab/PlayerInfoCell"));
        var array = SocialManager.instance.topFame80.ToArray();
        int num = 0;
        for (int i = 0; i < array.Length; i++)
        {
            if (i >= 3)
            {
                break;
            }
            SocialCell socialCell = (SocialCell) ((GameObject) (UnityEngine.Object.Instantiate(gameObject))).GetComponent("SocialCell");
            // Rank shown is the 1-based index, so array[0] is rank 1.
            socialCell.setPlayerData((Player) (array[i]), i + 1);
            socialCell.gameObject.transform.parent = this.cells.transform;
            socialCell.gameObject.transform.localPosition = new Vector3(0, num, 0);
            num = num - 165;
        }
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void onConnectBtnDown()
    {
        // If logged in with a known userId, the id goes straight to the server; otherwise a
        // Facebook login starts.
        if (FacebookManager.getInstance().IsLoggedIn())
        {
            if (string.IsNullOrEmpty(FacebookManager.getInstance().userId))
            {
                FacebookManager.getInstance().Login();
            }
            else
            {
                HTTPHelper.instance.fbConnect(FacebookManager.getInstance().userId, connectWithFacebook);
            }
        }
        else
        {
            FacebookManager.getInstance().Login();
        }
        // Created on every press. connectWithFacebook, OnFacebookManagerError and
        // OnFacebookManagerLoginCancel remove it.
        this.CreateLoadingPrefab();
    }

    public virtual void onDisconnectBtnDown()
    {
        FacebookManager.getInstance().Logout();
    }

    public virtual void onCheckBtnDown()
    {
        // The player snapshot is taken before the friend ids are sent.
        SocialManager.instance.recordPlayersBeforeFbCheck();
        HTTPHelper.instance.addFBFriends(FacebookManager.getInstance().getInvitingIds());
        fbCheckTime = DateTime.UtcNow;
    }

    public virtual void onInviteBtnDown()
    {
        FacebookManager.getInstance().FacebookInvite();
    }

    public virtual void onSearchBtnDown()
    {
        HTTPHelper.instance.getFindResult(txtFindName.Text);
    }

    public virtual void onMoreFBtn()
    {
        // Destroy in close takes effect at the end of the frame, so the rest of this method still
        // runs.
        close();
        GameObject gameObject = (GameObject) (Resources.Load("pelrotoPrefab/PLayersList"));
        PlayerListUI playerListUI = (PlayerListUI) ((GameObject) (UnityEngine.Object.Instantiate(gameObject))).GetComponent("PlayerListUI");
        playerListUI.showTopFame80();
        playerListUI.showDlg();
    }

    /// <summary>
    /// Hides ads, pushes the dialog on the overlay stack, then places it 770 units down and tweens
    /// it up 770 after 0.3 s over 0.3 s, ending at y = 0.
    /// </summary>
    public virtual void show()
    {
        AdvertisementManager.getInstance().adShow(false);
        OverlayManager.instance().push(this.gameObject);
        int num;
        Vector3 vector;
        this.gameObject.transform.localPosition = vector = new Vector3(gameObject.transform.localPosition.x, num = -770, gameObject.transform.localPosition.z);
        Hashtable hashtable = new Hashtable();
        hashtable.Add("y", 770);
        hashtable.Add("time", 0.3f);
        hashtable.Add("delay", 0.3f);
        iTween.MoveBy(this.gameObject, hashtable);
    }

    public virtual void onAndroidHome()
    {
        this.close();
    }

    public virtual void hideInvitingDlg()
    {
        this.close();
    }

    /// <summary>
    /// Pops from the overlay stack before destroying, so the stack does not keep a destroyed
    /// object.
    /// </summary>
    public virtual void close()
    {
        OverlayManager.instance().pop(this.gameObject);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// true shows connectUI and hides disconnectUI; false does the reverse.
    /// </summary>
    private void showConnectUI(bool result)
    {
        connectUI.SetActiveRecursively(result);
        disconnectUI.SetActiveRecursively(!result);
    }

    private void disableFacebook()
    {
        connectUI.SetActiveRecursively(false);
        disconnectUI.SetActiveRecursively(false);
    }

    /// <summary>
    /// On failure only the error is dumped. On success the current Facebook userId is stored as
    /// fbid and the game is saved. Either way the loading prefab is removed.
    /// </summary>
    private void connectWithFacebook(WebRequest req)
    {
        if (!req.www.Response.IsSuccess)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            Game.instance.myNation.s_missionGroup.fbid = FacebookManager.getInstance().userId;
            Game.instance.save(true, "BATTLE", false);
        }
        // Looks the prefab up by the name Unity gives an instantiated clone of loadingPrefab.
        UnityEngine.Object.DestroyObject(GameObject.Find("loadingPrefab(Clone)"));
    }

    private void CreateLoadingPrefab()
    {
        GameObject original = (Resources.Load("gslPrefab/loadingPrefab") as GameObject);
        GameObject loadingSprite = Instantiate(original) as GameObject;
        // Placed at a fixed world position in front of the dialog on z.
        loadingSprite.transform.position = new Vector3(560.0f, 380.0f, -15.0f);
    }

    private OopsDlg createOopsDlg()
    {
        var original = (UnityEngine.Object)Resources.Load("OopsDlg");
        var gameObj = (GameObject)UnityEngine.Object.Instantiate(original);
        return (OopsDlg)gameObj.GetComponent("OopsDlg");
    }

    public virtual void OnFacebookManagerLogin(string userId)
    {
        Log.Debug("OnFacebookManagerLogin called");
        needToConnectWithFbId = true;
    }

    public virtual void OnFacebookManagerError(Exception e)
    {
        // Shows a localized login failure message and removes the loading prefab.
        this.createOopsDlg().setText(Localization.instance.Get("fb_login_failed"));
        UnityEngine.Object.DestroyObject(GameObject.Find("loadingPrefab(Clone)"));
    }

    public virtual void OnFacebookManagerGetFriends(List<string> friendList)
    {
        Log.Debug("OnFacebookManagerGetFriends called");
    }

    public virtual void OnFacebookManagerLogout()
    {
        // Clears the stored fbid and saves, then shows the disconnect panel.
        Game.instance.myNation.s_missionGroup.fbid = string.Empty;
        Game.instance.save(true, "BATTLE", false);
        this.showConnectUI(false);
    }

    public virtual void OnFacebookManagerLoginCancel()
    {
        Log.Debug("OnFacebookManagerLoginCancel called");
        UnityEngine.Object.DestroyObject(GameObject.Find("loadingPrefab(Clone)"));
    }
}
