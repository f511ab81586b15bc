/*
 * Runs the social dialog, which switches between friend, PvP and hit-list scroll views above a
 * shared bottom bar. Awake stores the static instance, prepares all three lists, selects the
 * friends list and subscribes to notifications. Top-bar handlers choose the bottom-bar case UI and
 * go through onButtonClick to changeScroll. The active view reports selection to onCellChanged,
 * which feeds the bar and clears the old cell's highlight, while Update fades the centered cell
 * and the bar every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SocialDlg : MonoBehaviour
{
    public SocialBottomBar bottomBar;

    public GameObject currentObj;

    /// <summary>
    /// Only this view has OnCellChangedEvent wired; changeScroll unhooks the previous one.
    /// </summary>
    private ZalsarioScroll currentScrollView;

    public SocialPvPUI pvpUI;

    public SocialHitListUI hitListUI;

    public SocialFriendsUI friendsUI;

    private Vector3 scrollViewPositionInScreen = new Vector3((float)512, (float)0, (float)0);

    /// <summary>
    /// Inactive lists are moved here, below the screen, instead of being deactivated.
    /// </summary>
    private Vector3 scrollViewPositionOutScreen = new Vector3((float)512, (float)(-2000), (float)0);

    public tk2dButton pvpBtn;

    public tk2dButton histListBtn;

    public tk2dButton friendsBtn;

    private tk2dButton lastClickedButtonOnTopBar;

    public tk2dButton defaultSelectedOnTopBar;

    private GameObject currentLights;

    /// <summary>
    /// -1 means no cell is recorded, so the next onCellChanged treats any index as new.
    /// </summary>
    private int currentCellIndex = -1;

    private GameObject curEffect;

    [NonSerialized]
    private static SocialDlg _instance;

    public static SocialDlg instance()
    {
        return _instance;
    }

    public virtual void Awake()
    {
        _instance = this;
        Global.InitZLayer(((Component)this).gameObject, Global.ZLayerType.UI_SOCIAL);
        var hitlist = (IList)SocialManager.instance.getHitlist();
        ((Component)histListBtn).gameObject.SetActiveRecursively(hitlist.Count > 0 ? true : false);
        friendsUI.initScrollView();
        pvpUI.initScrollView();
        hitListUI.initScrollView();
        if (null != defaultSelectedOnTopBar)
            defaultSelectedOnTopBar.ToggleSwitch = true;
        lastClickedButtonOnTopBar = defaultSelectedOnTopBar;
        // Set before changeScroll, because its setData call invokes changeEvent for the first
        // cell.
        bottomBar.changeEvent = new PlayerEventCallable(bottomBar.showCase1UI);
        this.changeScroll(((Component)friendsUI).gameObject, friendsUI.scrollView);
        // Reset after changeScroll may have stored an index, so the next onCellChanged handles its
        // cell as new even if the index is the same.
        currentCellIndex = -1;
        NotificationCenter.DefaultCenter.AddObserver((Component)this, "hideSocialDlg");
        NotificationCenter.DefaultCenter.AddObserver((Component)this, "refreshCurrentScroll");
        NotificationCenter.DefaultCenter.AddObserver((Component)this, "refreshFriendScroll");
        // Paired with hide, which posts showMainToolbar only when the game is at home.
        NotificationCenter.DefaultCenter.PostNotification((Component)null, "hideMainToolbar");
    }

    public virtual void hideSocialDlg()
    {
        this.hide();
    }

    /// <summary>
    /// Returns early when no cell has the index. Otherwise it pushes the cell's player to the bar
    /// every time. Only for a different index does it zero the alpha of every child of the previous
    /// cell's lights and effect, then remember the new cell's. Moving from cell 2 to 3 blanks cell
    /// 2's glow while Update fades cell 3 in.
    /// </summary>
    public virtual void onCellChanged(int index)
    {
        var cellByIndex = currentScrollView.GetCellByIndex(index);
        if ((UnityEngine.Object)cellByIndex == (UnityEngine.Object)null)
            return;
        SocialCell socialCell = (SocialCell)(object)((Component)cellByIndex).gameObject.GetComponent("SocialCell");
        Player player = socialCell.player;
        this.bottomBar.setData(player);
        if (currentCellIndex != index)
        {
            if (null != currentLights)
            {
                int num1 = 0;
                while (num1 < currentLights.transform.childCount)
                {
                    var innobj1 = ((Component)currentLights.transform.GetChild(num1)).gameObject;
                    var innobj2 = (tk2dBaseSprite)innobj1.GetComponent("tk2dBaseSprite");
                    var num2 = 0;
                    var color = innobj2.color;
                    float num3;
                    color.a = (float)(num3 = (float)num2);
                    Color color1;
                    innobj2.color = color1 = color;
                    ++num1;
                }
            }
            if (null != curEffect)
            {
                int num1 = 0;
                while (num1 < curEffect.transform.childCount)
                {
                    var innobj1 = ((Component)curEffect.transform.GetChild(num1)).gameObject;
                    var innobj2 = (tk2dBaseSprite)innobj1.GetComponent("tk2dBaseSprite");
                    var num2 = 0;
                    var color = innobj2.color;
                    float num3;
                    color.a = (float)(num3 = (float)num2);
                    Color color1;
                    innobj2.color = color1 = color;
                    ++num1;
                }
            }
            curEffect = socialCell.newEffect;
            currentLights = socialCell.lights;
            currentCellIndex = index;
        }
    }

    /// <summary>
    /// The centered cell's lerp drives both its light animation and the bar's alpha; with no
    /// centered cell, the bar goes fully transparent.
    /// </summary>
    public virtual void Update()
    {
        if (!((UnityEngine.Object)currentScrollView != (UnityEngine.Object)null))
            return;
        var cellByIndex = currentScrollView.GetCurrentCell();
        if ((UnityEngine.Object)cellByIndex != (UnityEngine.Object)null)
        {
            ((SocialCell)(object)((Component)cellByIndex).gameObject.GetComponent("SocialCell")).rotateLight(currentScrollView.GetCurrentCellLerp());
            this.bottomBar.setAlpha(currentScrollView.GetCurrentCellLerp());
        }
        else
            this.bottomBar.setAlpha((float)0);
    }

    /// <summary>
    /// Unlike onAndroidHome, this also raises the "featured" app event after closing.
    /// </summary>
    public virtual void onClickBackBtn()
    {
        this.hide();
        EvsarixManager.getInstance().AppEventCall("featured");
    }

    /// <summary>
    /// Pushes onto the overlay stack, then places the dialog at y -770 and tweens it up by 770 over
    /// 0.3 seconds after a 0.3 second delay, ending at y 0. Ads are hidden while the dialog is
    /// shown.
    /// </summary>
    public virtual void show()
    {
        OverlayManager.instance().push(((Component)this).gameObject);
        var y = -770;
        Vector3 vector3 = ((Component)this).transform.localPosition;
        float num;
        vector3.y = (float)(num = (float)y);
        Vector3 vector3_1;
        ((Component)this).transform.localPosition = vector3_1 = vector3;
        var args = new Hash();
        args.Add((object)"y", (object)770);
        args.Add((object)"time", (object)0.3f);
        args.Add((object)"delay", (object)0.3f);
        iTween.MoveBy(((Component)this).gameObject, args);
        AdvertisementManager.getInstance().adShow(false);
    }

    public virtual void hide()
    {
        // Destroy takes effect after the current frame, so the toolbar notification and ad call
        // below still run.
        OverlayManager.instance().pop(((Component)this).gameObject);
        UnityEngine.Object.Destroy(((Component)this).gameObject);
        if (Game.instance.atHome())
            NotificationCenter.DefaultCenter.PostNotification((Component)this, "showMainToolbar");
        AdvertisementManager.getInstance().adShow(true);
    }

    public virtual void onPvpBtn(tk2dButton button)
    {
        // The PvP tab uses showCase2UI while the other tabs use showCase1UI. It is set before
        // switching because changeScroll calls setData.
        bottomBar.changeEvent = new PlayerEventCallable(bottomBar.showCase2UI);
        this.onButtonClick(button, ((Component)pvpUI).gameObject, pvpUI.scrollView);
    }

    public virtual void onHitListBtn(tk2dButton button)
    {
        bottomBar.changeEvent = new PlayerEventCallable(bottomBar.showCase1UI);
        this.onButtonClick(button, ((Component)hitListUI).gameObject, hitListUI.scrollView);
    }

    public virtual void onFriendsBtn(tk2dButton button)
    {
        bottomBar.changeEvent = new PlayerEventCallable(bottomBar.showCase1UI);
        this.onButtonClick(button, ((Component)friendsUI).gameObject, friendsUI.scrollView);
    }

    /// <summary>
    /// Moves the old list off screen and unhooks its event, then places the new list at (512, 0, 0)
    /// and hooks it. If there is a centered cell, the bar is filled and onCellChanged runs for the
    /// current index, which calls setData a second time; with no centered cell the bar keeps its
    /// previous contents.
    /// </summary>
    public virtual void changeScroll(GameObject obj, ZalsarioScroll scroll)
    {
        if ((UnityEngine.Object)currentObj != (UnityEngine.Object)null)
            currentObj.transform.localPosition = scrollViewPositionOutScreen;
        if ((UnityEngine.Object)currentScrollView != (UnityEngine.Object)null)
            currentScrollView.OnCellChangedEvent = null;
        currentObj = obj;
        currentObj.transform.localPosition = scrollViewPositionInScreen;
        currentScrollView = scroll;
        currentScrollView.OnCellChangedEvent = new BooCallable(this.onCellChanged);
        var cellByIndex = currentScrollView.GetCurrentCell();
        if ((UnityEngine.Object)cellByIndex == (UnityEngine.Object)null)
            return;
        SocialCell socialCell = (SocialCell)(object)((Component)cellByIndex).gameObject.GetComponent("SocialCell");
        Player player = socialCell.player;
        this.bottomBar.setData(player);
        var x = scroll.GetCurIndex();
        this.onCellChanged(x);
    }

    /// <summary>
    /// Untoggles and re-enables the previous top-bar button, then marks the clicked one disabled;
    /// clicking the same button re-enables and then disables it again.
    /// </summary>
    public virtual void onButtonClick(tk2dButton button, GameObject obj, ZalsarioScroll scroll)
    {
        if ((UnityEngine.Object)null != (UnityEngine.Object)lastClickedButtonOnTopBar)
        {
            lastClickedButtonOnTopBar.ToggleSwitch = false;
            lastClickedButtonOnTopBar.setDisabled(false, false);
        }
        lastClickedButtonOnTopBar = button;
        lastClickedButtonOnTopBar.setDisabled(true, false);
        this.changeScroll(obj, scroll);
    }

    /// <summary>
    /// Rebuilds the friends and hit lists but not the PvP list; refreshCurrentScroll rebuilds all
    /// three.
    /// </summary>
    public virtual void refreshFriendScroll()
    {
        friendsUI.refreshScrollView();
        hitListUI.refreshScrollView();
    }

    public virtual void refreshCurrentScroll()
    {
        Log.Debug("PELROTO DEBUG ******* refreshCurrentScroll");
        friendsUI.refreshScrollView();
        pvpUI.refreshScrollView();
        hitListUI.refreshScrollView();
    }

    public virtual void onAndroidHome()
    {
        this.hide();
    }

    // Finding a player by name and the top fame (InvitingDlg) open over this dialog; the ranking
    // opens when the server's list arrives (HomeMain.getRankingList).
    public virtual void onFindBtn()
    {
        // Resources.Load returns null when no asset with that name is in a Resources folder.
        var obj = (GameObject)Resources.Load("InvitingDlg");
        var dlg = (InvitingDlg)Instantiate(obj).GetComponent("InvitingDlg");
        dlg.show();
    }

    public virtual void onRankingBtn()
    {
        HTTPHelper.instance.getRankingList();
    }

    /// <summary>
    /// Selects the PvP tab from code, then swaps its button to the "red_commonBtn_d" sprite;
    /// showFriendsUI does the same for the friends tab.
    /// </summary>
    public virtual void showPvpUI()
    {
        this.onPvpBtn(pvpBtn);
        var innobj = (tk2dSlicedSprite)(object)((Component)pvpBtn).gameObject.GetComponent("tk2dSlicedSprite");
        ((tk2dBaseSprite)innobj).spriteId = ((tk2dBaseSprite)innobj).GetSpriteIdByName("red_commonBtn_d");
    }

    public virtual void showFriendsUI()
    {
        this.onFriendsBtn(friendsBtn);
        var innobj = (tk2dSlicedSprite)(object)((Component)friendsBtn).gameObject.GetComponent("tk2dSlicedSprite");
        ((tk2dBaseSprite)innobj).spriteId = ((tk2dBaseSprite)innobj).GetSpriteIdByName("red_commonBtn_d");
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Adapts an Action&lt;Player&gt; to the ICallable type of changeEvent. Call casts the first
    /// argument to Player, matching the one-element array that SocialBottomBar.setData passes, and
    /// returns null.
    /// </summary>
    private class PlayerEventCallable : ICallable
    {
        private readonly Action<Player> handler;

        public PlayerEventCallable(Action<Player> handler)
        {
            this.handler = handler;
        }

        public object Call(object[] args)
        {
            handler((Player)args[0]);
            return null;
        }
    }
}
