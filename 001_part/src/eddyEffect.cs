/*
 * Moves a swirl icon along one of five fixed waypoint paths in an endless loop of iTween value
 * tweens. eddyAnimations picks a path at random and resets the running delay d. eddyAnimation then
 * queues a 15 s fade-in, one timed move per leg, a 15 s fade-out and a final tween whose
 * completion calls eddyAnimations again. All these tweens are queued at once and staggered only by
 * their delay values, so d acts as the shared schedule clock.
 */
using UnityScript.Lang;
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class eddyEffect : MonoBehaviour
{
    public tk2dSprite eddyIcon;

    public tk2dSprite ship1;

    public tk2dSprite ship2;

    public tk2dSprite bigbang;

    public Hashtable route1;

    public Hashtable route2;

    /// <summary>
    /// Counts seconds only after test has been called.
    /// </summary>
    private float timepass;

    private bool isClicked;

    private Vector3 lastMouse;

    private float upBound;

    private float downBound;

    private float rightBound;

    private float leftBound;

    private float d;

    public eddyEffect()
    {
        route1 = new Hashtable();
        route2 = new Hashtable();
        upBound = 192f;
        downBound = -192f;
        rightBound = 510f;
        leftBound = -510f;
    }

    public virtual new void Start()
    {
        timepass = 0f;
        float scale = 1024f / (float)Screen.width;
        Log.Debug(RuntimeServices.op_Addition("gameObject.transform.rotation.z=", ((Component)this).gameObject.transform.rotation.z));
        eddyAnimations();
    }

    /// <summary>
    /// Each path has five points with z fixed at 1, which gives four legs per route.
    /// </summary>
    public virtual void eddyAnimations()
    {
        Array positions1 = new Array(new object[]
        {
            new Vector3(-420f, -250f, 1f),
            new Vector3(-380f, -157f, 1f),
            new Vector3(-355f, -64f, 1f),
            new Vector3(-462f, 29f, 1f),
            new Vector3(-555f, 121f, 1f)
        });
        Array positions2 = new Array(new object[]
        {
            new Vector3(-580f, -150f, 1f),
            new Vector3(-450f, -100f, 1f),
            new Vector3(-520f, -60f, 1f),
            new Vector3(-462f, -160f, 1f),
            new Vector3(-360f, -80f, 1f)
        });
        Array positions3 = new Array(new object[]
        {
            new Vector3(-550f, -110f, 1f),
            new Vector3(-420f, 110f, 1f),
            new Vector3(-400f, 200f, 1f),
            new Vector3(-362f, 260f, 1f),
            new Vector3(-260f, 330f, 1f)
        });
        Array positions4 = new Array(new object[]
        {
            new Vector3(-370f, -60f, 1f),
            new Vector3(-400f, -160f, 1f),
            new Vector3(-410f, -250f, 1f),
            new Vector3(-400f, -360f, 1f),
            new Vector3(-460f, -350f, 1f)
        });
        Array positions5 = new Array(new object[]
        {
            new Vector3(65f, -260f, 1f),
            new Vector3(90f, -200f, 1f),
            new Vector3(186f, -126f, 1f),
            new Vector3(210f, -74f, 1f),
            new Vector3(290f, 0f, 1f)
        });
        int routeIndex = default(int);
        // Integer Range excludes 6, so routeIndex is 1 to 5 and one branch below always replaces
        // route1.
        routeIndex = UnityEngine.Random.Range(1, 6);
        int selected = routeIndex;
        // Resetting d makes the new cycle's tweens start at once instead of after the previous
        // schedule.
        d = 0f;
        if (selected == 1)
        {
            route1 = new Hash { { "positions", positions1 } };
        }
        else if (selected == 2)
        {
            route1 = new Hash { { "positions", positions2 } };
        }
        else if (selected == 3)
        {
            route1 = new Hash { { "positions", positions3 } };
        }
        else if (selected == 4)
        {
            route1 = new Hash { { "positions", positions4 } };
        }
        else if (selected == 5)
        {
            route1 = new Hash { { "positions", positions5 } };
        }
        eddyAnimation(route1);
    }

    /// <summary>
    /// Spins the icon 30 degrees per second about z, separately from its movement along the path.
    /// </summary>
    public virtual new void Update()
    {
        ((Component)eddyIcon).gameObject.transform.Rotate(0f, 0f, Time.deltaTime * 30f);

        if (isClicked)
        {
            timepass += Time.deltaTime;
        }
    }

    /// <summary>
    /// Replays the current route and starts the timepass counter that Update advances.
    /// </summary>
    public virtual void test()
    {
        eddyAnimation(route1);
        isClicked = true;
        Log.Debug(RuntimeServices.op_Addition("time pass = ", timepass));
    }

    public virtual void eddyAnimation(Hashtable table)
    {
        GameObject gameObject = ((Component)eddyIcon).gameObject;
        // The fade-in uses delay d, which is 0 on a fresh route, so it runs alongside the first
        // moves rather than before them.
        Hashtable hashtable = new Hash { { "from", 0.1f }, { "to", 0.9f }, { "time", 15 }, { "delay", d }, { "onupdate", "onChangeAlpha" }, { "onupdatetarget", ((Component)this).gameObject } };
        iTween.ValueTo(gameObject, hashtable);
        object value = table["positions"];
        if (!(value is Array))
        {
            value = RuntimeServices.Coerce(value, typeof(Array));
        }
        Array positions = (Array)value;
        // Legs move at a constant 8 units per second, so each duration is the leg length divided
        // by speed. On the first path, (-420,-250) to (-380,-157) is about 101.24 units, which
        // takes about 12.65 s and leaves d at about 13.15.
        int speed = 8;
        for (int i = 0; i < positions.length - 1; i++)
        {
            Vector3 from = (Vector3)(object)positions[i];
            Vector3 to = (Vector3)(object)positions[i + 1];
            float distance = Mathf.Sqrt((to.y - from.y) * (to.y - from.y) + (to.x - from.x) * (to.x - from.x));
            float duration = distance / (float)speed;
            movePosition(from, to, duration, d);
            // d accumulates across legs and is reset only when a new route is picked, so each call
            // schedules after everything already queued; the extra 0.5 second is a pause at each waypoint.
            d += duration + 0.5f;
        }
        GameObject gameObject2 = ((Component)eddyIcon).gameObject;
        hashtable = new Hash { { "from", 0.9f }, { "to", 0.1f }, { "time", 15 }, { "delay", d }, { "onupdate", "onChangeAlpha" }, { "onupdatetarget", ((Component)this).gameObject } };
        iTween.ValueTo(gameObject2, hashtable);
        d += 15f;
        GameObject gameObject3 = ((Component)this).gameObject;
        // This tween is delayed by d, so its oncomplete starts the next route only after the
        // fade-out has finished.
        hashtable = new Hash { { "from", 0.1f }, { "to", 0.1f }, { "delay", d }, { "oncomplete", "eddyAnimations" }, { "onupdatetarget", ((Component)this).gameObject }, { "onupdate", "onThis" } };
        iTween.ValueTo(gameObject3, hashtable);
    }

    public virtual void test11()
    {
    }

    /// <summary>
    /// Queues one linear leg from pos1 to pos2 lasting t seconds, starting after d seconds. The
    /// parameter d hides the field, so the caller passes the schedule value explicitly.
    /// </summary>
    public virtual void movePosition(Vector3 pos1, Vector3 pos2, float t, float d)
    {
        GameObject gameObject = ((Component)eddyIcon).gameObject;
        Hashtable hashtable = new Hash { { "from", pos1 }, { "to", pos2 }, { "delay", d }, { "time", t }, { "onupdate", "onChange" }, { "onupdatetarget", ((Component)this).gameObject }, { "easetype", "linear" } };
        iTween.ValueTo(gameObject, hashtable);
    }

    public virtual void onChangeX(Vector3 pos)
    {
        ((Component)eddyIcon).gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// Keeps the sprite's RGB and replaces only its alpha, which the fade tweens move between 0.1
    /// and 0.9.
    /// </summary>
    public virtual void onChangeAlpha(float a)
    {
        ((tk2dBaseSprite)eddyIcon).color = new Color(((tk2dBaseSprite)eddyIcon).color.r, ((tk2dBaseSprite)eddyIcon).color.g, ((tk2dBaseSprite)eddyIcon).color.b, a);
    }

    public virtual void Main()
    {
    }
}
