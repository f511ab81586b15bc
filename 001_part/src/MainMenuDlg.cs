/*
 * Main menu dialog, created from the "MainMenuDlg" prefab and reached through a lazily built
 * static instance. On Start it hides ads, registers itself with the overlay manager and slides its
 * panel in from the right, hiding the main toolbar. Each button opens another screen through a
 * static helper, which logs an analytics event first, and then destroys the menu at once. The back
 * button and the Android home key slide the panel out to the left instead, and the tween's
 * completion callback shows the toolbar again and destroys the menu.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class MainMenuDlg : MonoBehaviour
{
    public GameObject animateObj;
    public UIAnchor anchor;
    [NonSerialized]
    private static object _instance;

    public static MainMenuDlg getInstance()
    {
        // Casting to UnityEngine.Object makes the null test use Unity's overloaded equality, so a
        // destroyed menu also counts as null and a fresh prefab copy is made.
        if (null == (UnityEngine.Object)_instance)
        {
            // Loads the prefab from Resources, clones it into the scene and keeps the clone's
            // MainMenuDlg component; the loaded prefab itself is never shown.
            var ggg = (GameObject) Resources.Load("MainMenuDlg");
            ggg = Instantiate(ggg) as GameObject;
            _instance = ggg.GetComponent("MainMenuDlg");
        }

        return _instance as MainMenuDlg;
    }

    public virtual void Start()
    {
        MainMenuDlg dlg = this;
        // Hides ads and pushes this object onto the overlay stack before the slide-in begins.
        AdvertisementManager.getInstance().adShow(false);
        OverlayManager.instance().push(gameObject);
        dlg.AnimateIn();
        // In the Chinese locale every SpriteText under this dialog, at any depth, is recoloured
        // black.
        if (Localization.instance.isChinese)
        {
            foreach (var spriteText in GetComponentsInChildren<SpriteText>())
            {
                spriteText.color = Color.black;
            }
        }
    }

    /// <summary>
    /// The Android home key acts the same as the back button, so the menu leaves with the slide-out
    /// animation.
    /// </summary>
    public virtual void onAndroidHome()
    {
        onBackBtnClick();
    }

    /// <summary>
    /// The open helpers are static, so other code can open these screens without a menu instance.
    /// </summary>
    public static void openInboxDlg()
    {
        AnalyticsReporter.reportEvent("Ui_Button_Inbox");
        var obj = (GameObject) Resources.Load("MsgSystemDlg");
        var dlg = (MsgSystemDlg) Instantiate(obj).GetComponent("MsgSystemDlg");
        dlg.show();
    }

    public static void openSocialDlg()
    {
        AnalyticsReporter.reportEvent("Ui_Button_Social");
        var obj = (GameObject) Resources.Load("SocialDlg");
        var dlg = (SocialDlg) Instantiate(obj).GetComponent("SocialDlg");
        dlg.show();
    }

    public static void openBuildingBuildDlg()
    {
        AnalyticsReporter.reportEvent("Ui_Button_Build");
        // The build dialog comes from the "Shop" prefab, whose BuildingBuildDlg component is then
        // shown.
        var obj = (GameObject) Resources.Load("Shop");
        var dlg = (BuildingBuildDlg) Instantiate(obj).GetComponent("BuildingBuildDlg");
        dlg.show();
    }

    public static void openBpackDlg()
    {
        AnalyticsReporter.reportEvent("Ui_Button_Shop");
        MapController.instance.CreateBPackage();
    }

    public static void openSettingUI()
    {
        AnalyticsReporter.reportEvent("Ui_Button_Settings");
        var settingUIObj = (GameObject) Resources.Load("SettingUI");
        GameObject obj = Instantiate(settingUIObj);
        // Moves the settings UI to x = 0 and y = 0 but keeps the z depth it had in the prefab.
        obj.transform.position = new Vector3(0, 0, obj.transform.position.z);
        OverlayManager.instance().push(obj);
        TotrialCenter.instance.goToStep37();
    }

    public static void goEditingMode()
    {
        AnalyticsReporter.reportEvent("Ui_Button_Edit");
        MainToolBar.instance.showDoneButton();
        MapController.instance.onEdit();
    }

    /// <summary>
    /// Each button handler opens its target first and then calls Destroy, which removes the menu at
    /// once with no slide-out and does not post showMainToolbar.
    /// </summary>
    public virtual void onInboxBtnClick()
    {
        openInboxDlg();
        Destroy();
    }

    public virtual void onSocialBtnClick()
    {
        openSocialDlg();
        Destroy();
    }

    public virtual void onBuildBtnClick()
    {
        openBuildingBuildDlg();
        Destroy();
    }

    public virtual void onInventoryBtnClick()
    {
        openBpackDlg();
        Destroy();
    }

    public virtual void onSettingBtnClick()
    {
        openSettingUI();
        Destroy();
    }

    public virtual void onEditBtnClick()
    {
        goEditingMode();
        Destroy();
    }

    public virtual void onBackBtnClick()
    {
        MainMenuDlg dlg = this;
        // The name passed in is not read by AnimateOut; destruction happens through the tween's
        // oncomplete callback.
        dlg.AnimateOut("Destroy");
    }

    private void AnimateIn()
    {
        NotificationCenter.DefaultCenter.PostNotification(null, "hideMainToolbar");

        // Puts the panel at x = 2000 and z = -15, off screen to the right, then tweens x to 0 over
        // 0.7 seconds, so it slides left into view.
        int x = 2000;
        Vector3 p0 = animateObj.transform.position;
        float num4 = p0.x = x;
        animateObj.transform.position = p0;
        int z = -15;
        Vector3 p2 = animateObj.transform.position;
        float num2 = p2.z = z;
        animateObj.transform.position = p2;
        GameObject gameObject1 = animateObj;
        var hash = new Hash();
        hash.Add("x", 0);
        hash.Add("time", 0.7f);
        iTween.MoveTo(gameObject1, hash);
    }

    private void AnimateOut(string messageName)
    {
        GameObject gameObject1 = animateObj;
        var hash = new Hash();
        hash.Add("x", -1500);
        hash.Add("time", 0.5f);
        // When the 0.5 second tween to x = -1500 ends, iTween calls AnimateDestroy on this
        // dialog's own object, not on the animated child.
        hash.Add("oncomplete", "AnimateDestroy");
        hash.Add("oncompletetarget", gameObject);
        iTween.MoveTo(gameObject1, hash);
    }

    private void AnimateDestroy()
    {
        // Shows the toolbar that AnimateIn hid, then removes the whole dialog object.
        NotificationCenter.DefaultCenter.PostNotification(null, "showMainToolbar");
        DestroyObject(gameObject);
    }

    public virtual void Destroy()
    {
        DestroyObject(gameObject);
    }
}
