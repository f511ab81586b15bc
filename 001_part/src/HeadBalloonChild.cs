/*
 * Spawns reward icons that pop out of a point, wait, then fly to a fixed slot in the top bar and
 * credit the player. showAllOutput makes one icon per positive output field through showOneRes,
 * which loads the prefab and calls setData to pick the sprite and the target. On Start each icon
 * drops with a bounce. Update then advances its state and pulses its tint, and a tap or a timeout
 * calls onClick, which launches flyToGlobal. When the flight's vertical tween ends, flyToComplete
 * adds the amount to the nation's basic info, saves, and destroys the icon.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class HeadBalloonChild : MonoBehaviour
{
    /// On Ground-->OnGoundPrompt-(triggered/time up)->Flying->Over
    [System.Serializable]
    public enum STATE
    {
        ON_GROUND = 0,
        ON_GROUND_PROMPT = 1,
        FLYING = 2,
        OVER = 3,
    }

    public tk2dSprite icon;
    [HideInInspector]
    public string type;
    [HideInInspector]
    public float amount;
    [HideInInspector]
    public int index;
    bool DEBUG = false;
    /// <summary>
    /// Seconds an icon stays on the ground before pulsing. Start adds 0.3 s per index, so index 2
    /// waits 2.6 s and icons light up one after another.
    /// </summary>
    float T1 = 2;
    /// <summary>
    /// Seconds of pulsing before the icon flies off by itself.
    /// </summary>
    float T2 = 2;
    /// <summary>
    /// Taken from real time in Start, so both timers ignore Time.timeScale.
    /// </summary>
    float startTime;
    /// <summary>
    /// World position to fly to, set by setData. It stays Vector3.zero for a type setData does not
    /// handle.
    /// </summary>
    Vector3 targetPos;
    bool isTriggeredAuto;

    string resType = string.Empty;
    /// <summary>
    /// Reference layout size that setData's slot offsets are written against.
    /// </summary>
    int WIDTH = 1024;
    int HEIGHT = 768;
    /// <summary>
    /// Holds a STATE value as an int. Update and onClick act only on the two ground states.
    /// </summary>
    public int state = (int)STATE.ON_GROUND;


    /// <summary>
    /// Pulse endpoints: a mid grey tint and a white tint.
    /// </summary>
    static Color C0 = new Color(0.5f, 0.5f, 0.5f, 1);
    static Color C1 = new Color(1, 1, 1, 1);

    // Use this for initialization

    public virtual void Start()
    {
        startTime = Time.realtimeSinceStartup;
        // index must already be set here, because T1 and drop both read it. showOneRes assigns it
        // right after creating the object, before Start runs.
        T1 += 0.3f * index;
        T2 += 0;
        MyMoveEffect me = (MyMoveEffect)GetComponent("MyMoveEffect");
        drop();
    }

    // Update is called once per frame 
    public virtual void Update()
    {
        float ts = Time.realtimeSinceStartup - startTime;
        switch (state)
        {
            case (int)STATE.ON_GROUND:
                // Both ground phases count from startTime, so the prompt begins T1 seconds after
                // Start and the pulse phase starts at zero there.
                if (!(Time.realtimeSinceStartup - startTime < T1))
                {
                    state = (int)STATE.ON_GROUND_PROMPT;
                }
                break;
            case (int)STATE.ON_GROUND_PROMPT:
                {
                    // Phase is time since the prompt began, scaled by 8, so the tint pulse runs at
                    // 8 radians per second; the icon auto-flies after T2 seconds of pulsing.
                    ts = (ts - T1) * 8;
                    // 0.5 + sin/2 stays within 0..1, so the tint swings between C0 and C1 and
                    // starts halfway.
                    Color c = Color.Lerp(C0, C1, 0.5f + Mathf.Sin(ts) / 2);
                    icon.GetComponent<Renderer>().material.SetColor("_TintColor", c);
                    if (ts > T2 * 8)
                    {
                        SoundManager.getInstance().playEffect(SoundManager.Effects.TAP_CONE);
                        // onClick sets FLYING, so this auto-launch fires once and Update leaves
                        // the icon alone afterwards.
                        onClick();
                    }
                }
                break;
        }
    }

    public virtual void onClick()
    {
        Log.Debug("onClickNoRecursive");
        // Only ground states launch. Taps during or after flight are ignored, so a flight is never
        // restarted.
        switch (state)
        {
            case (int)STATE.ON_GROUND:
            case (int)STATE.ON_GROUND_PROMPT:
                {
                    flyToGlobal(targetPos);
                    state = (int)STATE.FLYING;
                }

                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Picks the sprite and the top-bar slot for a type. amount arrives as int, so showOneRes's
    /// cast truncates fractional amounts.
    /// </summary>
    public virtual void setData(string _type, int _amount)
    {
        type = _type;
        amount = _amount;
        // World units per screen pixel for the orthographic main camera. With orthographicSize 384
        // on a 768-pixel-high screen, k is 1.
        float k = Camera.main.orthographicSize * 2 / Screen.height;

        // Any other type leaves the sprite and targetPos unchanged.
        switch (type)
        {
            case "coin":
                icon.spriteId = icon.GetSpriteIdByName("headicon_coin");
                // Visible width beyond 1024 is split across both sides. coin, res0 and xp subtract
                // the margin while res1 to res3 add it, so the two groups hold opposite edges.
                // Example: 1280x768 with k 1 gives a margin of 128, putting coin at x -81 and res1
                // at x 653, both at y 713.
                targetPos = new Vector3(-(Screen.width * k - WIDTH) / 2 + 47, Screen.height * k - HEIGHT + 713, -2);
                break;
            case "res0":
                icon.spriteId = icon.GetSpriteIdByName("headicon_res0");
                targetPos = new Vector3(-(Screen.width * k - WIDTH) / 2 + 455, Screen.height * k - HEIGHT + 713, -2);
                break;
            case "res1":
                targetPos = new Vector3((Screen.width * k - WIDTH) / 2 + 525, Screen.height * k - HEIGHT + 713, -2);
                icon.spriteId = icon.GetSpriteIdByName("headicon_res1");
                break;
            case "res2":
                targetPos = new Vector3((Screen.width * k - WIDTH) / 2 + 705, Screen.height * k - HEIGHT + 713, -2);
                icon.spriteId = icon.GetSpriteIdByName("headicon_res2");
                break;
            case "res3":
                targetPos = new Vector3((Screen.width * k - WIDTH) / 2 + 894, Screen.height * k - HEIGHT + 713, -2);
                icon.spriteId = icon.GetSpriteIdByName("headicon_res3");
                break;
            case "xp":
                targetPos = new Vector3(-(Screen.width * k - WIDTH) / 2 + 151, Screen.height * k - HEIGHT + 649, -2);

                icon.spriteId = icon.GetSpriteIdByName("headicon_xp");
                break;
        }
    }
    public virtual void flyToCompleteCallback()
    {
        // With DEBUG set, the icon still flies and is destroyed, but nothing is credited.
        if (DEBUG)
            return;
        BasicInfo info = Game.instance.myNation.s_basicInfo;
        // Adds the truncated amount under the type key, then saves.
        info.add(type, (int)amount);
        Game.instance.save(true, "INFO", false);
    }
    public virtual void drop()
    {
        // Starts at a fifth of full size and grows back to 1 during the fall.
        transform.localScale = new Vector3(0.2f, 0.2f, 1);
        // Fall time is 0.6 times a random 0.5–0.8, so 0.3 to 0.48 s.
        float flytime = 0.6f * UnityEngine.Random.Range(0.5f, 0.8f);
        // Horizontal spread by index: index 0 moves +35, 1 moves -35, 2 moves -105.
        int d = 35 - 70 * index;
        // Negative, so the MoveBy below moves the icon down by 190 to 250 units.
        float heigth = UnityEngine.Random.Range(-190f, -250f);
        // Vertical and horizontal motion are separate tweens with different easing, so the path
        // curves. Only this vertical one calls oncompleteFunction on landing.
        iTween.MoveBy(gameObject,
                      new Hashtable() 
					{
			 				{ "amount",new Vector3(0,heigth,0)},
			 				{ "time",flytime},
							{"easeType","easeInBack"},
                            {"oncomplete","oncompleteFunction"},
                            {"oncompletetarget",gameObject}
						});
        iTween.MoveAdd(gameObject,
                      new Hashtable() 
					{
			 				{ "amount",new Vector3(d,0,-5)},
			 				{ "time",flytime},
							{"easeType","easeOutSine"},
						});

        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), flytime);

        // After landing the icon squashes to 0.7 height for 0.1 s. It then bounces back to full
        // height over 0.6 s, starting when the squash ends.
        iTween.ScaleTo(gameObject,
                     new Hashtable() 
					{
								{"delay",flytime},
			 				{ "scale",new Vector3(1,0.7f,1)},
			 				{ "time",0.1f},
							{"easeType","easeOutQuint"},
						});
        flytime += 0.1f;
        iTween.ScaleTo(gameObject,
                    new Hashtable() 
					{ 
								{"delay",flytime},
			 				{ "scale",new Vector3(1,1,1)},
			 				{ "time",0.6f},
							{"easeType","easeOutBounce"},
						});
        SoundManager.getInstance().playEffect(SoundManager.Effects.TAP_BADGE);
    }
    public virtual void oncompleteFunction()
    {
        // Only coins get a landing sound.
        if (type == "coin")
            SoundManager.getInstance().playEffect(SoundManager.Effects.COIN_TAILOR);
    }
    public virtual void flyToGlobal(Vector3 destGlobal)
    {
        float flytime = 0.6f;
        float delaytime = 0;
        Vector3 cur = transform.position;

        // Converted to an offset because MoveBy and MoveAdd take relative amounts.
        destGlobal = destGlobal - cur;

        // Only this tween carries onComplete, so flyToComplete runs once, after 0.6 s. The icon's
        // z also shifts by -4 during the flight.
        iTween.MoveBy(gameObject,
                     new Hashtable() 
					{ 
							{"delay",delaytime},
							{"amount",new Vector3(0,destGlobal.y,-4)},
			 				{ "time",flytime},
							{"easeType","easeOutQuart"},
							{ "onComplete", "flyToComplete" },
						});
        iTween.MoveAdd(gameObject,
                    new Hashtable() 
					{ 
							{"delay",delaytime+(0f)},
							{"amount",new Vector3(destGlobal.x,0,0)},
			 				{ "time",flytime},
							{"easeType","easeOutQuad"}
						});
        iTween.ScaleTo(gameObject,
                    new Hashtable() 
					{ 
							{"delay",delaytime+(0f)},
							{"scale",new Vector3(0.6f,0.6f,1)},
			 				{ "time",flytime},
							{"easeType","easeOutQuad"}
						});
        // The amount label appears at the launch point, not at the destination.
        HeadBalloonAmountLabel.show(type, amount, transform.position);
    }
    public virtual void flyToComplete()
    {
        flyToCompleteCallback();
        Destroy(gameObject);
    }
    public static void showAllOutput(CommonOutputDef output, Vector3 pos, float addition)
    {
        // Icons appear 150 units above the given point, at z -2.
        pos += new Vector3(0, 150, 0);
        pos.z = -2;

        Log.Debug("Building balloon clicked");

        int i = 0;
        // A null output shows nothing.
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(output, null))
            return;
        if (output.res0 > 0)
        {
            // i counts only the icons actually shown, so indices stay consecutive. z adds
            // pos.y/500 plus 0.1 per icon; with pos.y 350 the first two icons sit at z -1.3 and
            // -1.2. The bonus multiplies amounts: addition 0.1 turns 45 into 49.5, which
            // showOneRes truncates to 49.
            showOneRes("res0", output.res0 * (1 + addition), pos + new Vector3(0, 0, pos.y / 500 + i * 0.1f), i++);
        }
        if (output.res1 > 0)
        {
            showOneRes("res1", output.res1 * (1 + addition), pos + new Vector3(0, 0, pos.y / 500 + i * 0.1f), i++);
        }
        if (output.res2 > 0)
        {
            showOneRes("res2", output.res2 * (1 + addition), pos + new Vector3(0, 0, pos.y / 500 + i * 0.1f), i++);
        }
        if (output.res3 > 0)
        {
            showOneRes("res3", output.res3 * (1 + addition), pos + new Vector3(0, 0, pos.y / 500 + i * 0.1f), i++);
        }
        if (output.coin > 0)
        {
            showOneRes("coin", output.coin * (1 + addition), pos + new Vector3(0, 0, pos.y / 500 + i * 0.1f), i++);
        }
        if (output.xp > 0)
        {
            // XP is not scaled by addition.
            showOneRes("xp", output.xp, pos + new Vector3(0, 0, pos.y / 500 + i * 0.1f), i++);
        }
    }

    public static HeadBalloonChild showOneRes(string type, float amount, Vector3 pos, int index)
    {
        HeadBalloonChild hbc;
        // Loads the prefab by its Resources path on every call.
        GameObject obj = (GameObject)Resources.Load("headicon/HeadBalloonChild");
        hbc = (HeadBalloonChild)GameObject.Instantiate(obj).GetComponent("HeadBalloonChild");
        HeadBalloonChild info = (HeadBalloonChild)hbc.GetComponent("HeadBalloonChild");
        // Without a MapManager the icon stays at the scene root.
        if (MapManager.instance != null)
            hbc.transform.parent = MapManager.instance.transform;
        hbc.transform.position = pos;
        Global.InitZLayer(hbc.gameObject, Global.ZLayerType.FIRST_LAYER);
        hbc.setData(type, (int)amount);
        hbc.index = index;
        return hbc;
    }
}
