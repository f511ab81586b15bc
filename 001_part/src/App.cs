/*
 * Keeps one App component alive across scenes on a GameObject named appRootNode and turns
 * back-style keys into actions that depend on the scene. getInstance finds or creates that object.
 * Start pins it and subscribes it to ShowCommonDlg notifications, whose Hashtable payload becomes
 * a CommonDlg.Show call. Update reads Home, Escape and A and sends a press to the top overlay, a
 * quit prompt, Boot_android or the battle back button. The methods taking a ButtonType handle
 * dialog answers.
 */
using UnityScript.Lang;
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class App : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by getInstance only; Start does not set it.
    /// </summary>
    [NonSerialized]
    public static App _instance;
    public bool isNetworkDown;
    public bool isShuttingDown;
    private bool isQuitDlgShowing;

    /// <summary>
    /// Once onQuitDialog sets this, Update ignores all keys for the rest of the run, for every App
    /// instance.
    /// </summary>
    [NonSerialized]
    private static bool isQuiting;
    /// <summary>
    /// Frames to skip before keys are read again. It is set to 20 after a press reaches an overlay,
    /// so one press is not handled twice in quick succession.
    /// </summary>
    private int delay;

    /// <summary>
    /// Reuses a scene object named appRootNode if present and takes its App component, which is
    /// null if it has none. Otherwise it creates the object and names it, so later lookups find it.
    /// </summary>
    public static App getInstance()
    {
        if (_instance == null)
        {
            GameObject gameObject = GameObject.Find("appRootNode");
            if (null == gameObject)
            {
                _instance = (App)(object)new GameObject().AddComponent(typeof(App));
                ((Object)((Component)_instance).gameObject).name = "appRootNode";
            }
            else
            {
                _instance = (App)(object)gameObject.GetComponent(typeof(App));
            }
        }
        return _instance;
    }

    public virtual new void Start()
    {
        Object.DontDestroyOnLoad(((Component)this).gameObject);
        // The notification name matches the private ShowCommonDlg method, which receives each
        // posted Notification.
        NotificationCenter.DefaultCenter.AddObserver(this, "ShowCommonDlg");
    }

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns. Resume is
    /// reported to analytics, while pausing reactivates notifications.
    /// </summary>
    public virtual void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            AnalyticsReporter.reportEvent("App_resume");

            return;
        }
        NotificationReporter.reactivateNotification();
    }

    public virtual new void OnApplicationQuit()
    {
    }

    /// <summary>
    /// title, msg, npc and function are coerced to string and listener to Component. buttons is
    /// unboxed directly, so a missing or non-ButtonType entry makes that cast throw.
    /// </summary>
    private void ShowCommonDlg(Notification notif)
    {
        Hashtable data = notif.data;
        object obj = data["title"];
        if (!(obj is string))
        {
            obj = RuntimeServices.Coerce(obj, typeof(string));
        }
        string title = (string)obj;
        object obj2 = data["msg"];
        if (!(obj2 is string))
        {
            obj2 = RuntimeServices.Coerce(obj2, typeof(string));
        }
        string msg = (string)obj2;
        object obj3 = data["npc"];
        if (!(obj3 is string))
        {
            obj3 = RuntimeServices.Coerce(obj3, typeof(string));
        }
        string npc = (string)obj3;
        ButtonType buttons = (ButtonType)data["buttons"];
        object obj4 = data["listener"];
        if (!(obj4 is Component))
        {
            obj4 = RuntimeServices.Coerce(obj4, typeof(Component));
        }
        Component listener = (Component)obj4;
        object obj5 = data["function"];
        if (!(obj5 is string))
        {
            obj5 = RuntimeServices.Coerce(obj5, typeof(string));
        }
        string func = (string)obj5;
        CommonDlg.Show(title, msg, npc, buttons, listener, func);
    }

    /// <summary>
    /// On OK, flags the network as down on the singleton, which need not be this component, and
    /// reloads Boot_android.
    /// </summary>
    public virtual void netErrorHandler(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            getInstance().isNetworkDown = true;
            Application.LoadLevel("Boot_android");
        }
    }

    public virtual void newVersionLink(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            Application.OpenURL("market://details?id=com.example.game");
        }
    }

    public virtual void backTitle(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            Application.LoadLevel("Boot_android");
        }
    }

    public virtual new void Update()
    {
        if (isQuiting)
        {
            return;
        }
        // Debounce countdown; no keys are read on these frames.
        if (delay > 0)
        {
            delay--;
        }
        else
        {
            if (null != GameObject.Find("LoadingBattleDlg(Clone)") || null != GameObject.Find("SettingUI(Clone)"))
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.A))
            {
                Log.DebugError("**** ");
                // A running tutorial can block the keys; with no tutorial the press always goes
                // through.
                if (null == TotrialCenter.instance || TotrialCenter.instance.isCanShowMainToolBarRight())
                {
                    // The topmost overlay gets onAndroidHome first, and the scene branches below
                    // run only when there is none.
                    GameObject topGameObject = OverlayManager.instance().getTopGameObject();
                    if (topGameObject)
                    {
                        Log.Debug(((Object)topGameObject).name);
                        topGameObject.SendMessage("onAndroidHome");

                        delay = 20;
                    }
                    else if ("Boot_android" == Application.loadedLevelName)
                    {
                        if (null == GameObject.Find("CommonDlg(Clone)"))
                        {
                            // Shown only when no CommonDlg exists, so repeated presses don't stack
                            // prompts. QuitGame gets the answer and quits only on YES.
                            CommonDlg.Show("Quit Game", "Are you sure you want to quit?", null, ButtonType.YesNo, this, "QuitGame");
                        }
                    }
                    else if ("Battle" != Application.loadedLevelName)
                    {
                        // Any scene other than Boot_android and Battle stops the home music, hides
                        // ads, destroys the tutorial object and returns to Boot_android.
                        AudioSource component = (AudioSource)GameObject.Find("home_bg_music").GetComponent(typeof(AudioSource));

                        AdvertisementManager.getInstance().adShow(false);
                        component.Stop();
                        if (null != TotrialCenter.instance && null != ((Component)TotrialCenter.instance).gameObject)
                        {
                            Object.DestroyObject(((Component)TotrialCenter.instance).gameObject);
                        }
                        Application.LoadLevel("Boot_android");
                    }
                    else if ("Battle" == Application.loadedLevelName)
                    {
                        // Mirrors whatever the bottom board's back button currently sends, either
                        // surrender or plain back; any other message name does nothing.
                        tk2dButton btnBack = ((BottomBoardController)(object)GameObject.Find("BottomBoard").GetComponent(typeof(BottomBoardController))).btnBack;
                        if (btnBack.messageName == "Surrender")
                        {
                            ((BattleManager)(object)GameObject.Find("BattleManagerObject").GetComponent(typeof(BattleManager))).Surrender();
                        }
                        else if (btnBack.messageName == "onBackBtnClicked")
                        {
                            ((BattleBottomBoard)(object)GameObject.Find("BottomBoard").GetComponent(typeof(BattleBottomBoard))).onBackBtnClicked();
                        }
                    }
                }
            }
        }
    }

    public virtual void QuitGame(ButtonType buttonType)
    {
        if (ButtonType.YES == buttonType)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// On OK, the static isQuiting is set first so Update stops reacting, then the mask shows and
    /// the app quits.
    /// </summary>
    public virtual void onQuitDialog(ButtonType msg)
    {
        isQuitDlgShowing = false;
        if (ButtonType.OK == msg)
        {
            isQuiting = true;
            CommonMask.Show();
            Application.Quit();
        }
    }

    public virtual void DirectQuit(ButtonType buttonType)
    {
        if (ButtonType.OK == buttonType)
        {
            Application.Quit();
        }
    }

    public App()
    {
    }

    static App()
    {
    }
}
