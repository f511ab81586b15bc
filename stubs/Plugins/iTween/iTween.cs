// Stands in for iTween: each tween is a component on its target that runs over frames and calls its callbacks by SendMessage; delayCall is the project's own.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;
    string kind;
    float time, delay, elapsed;
    bool started, reverse, done;
    object from, to;
    Func<float, float> ease;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        // An odd trailing argument is dropped here, whereas iTween's Hash logs an error and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value");
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "moveto");
    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "moveby");
    public static void MoveBy(GameObject target, Vector3 amount, float time) => MoveBy(target, Hash("amount", amount, "time", time));
    public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, args, "moveby");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scaleto");
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
    public static void ScaleBy(GameObject target, Hashtable args) => Launch(target, args, "scaleby");
    public static void delayCall(GameObject target, float delay, string method) => Launch(target, Hash("time", delay, "oncomplete", method), "call");

    public static void Stop(GameObject target)
    {
        foreach (var t in On(target)) { t.done = true; Destroy(t); }
    }

    static iTween[] On(GameObject g) => g.GetComponentsInChildren<iTween>(true).Where(t => t.gameObject == g).ToArray();

    static void Launch(GameObject target, Hashtable raw, string kind)
    {
        var a = new Hashtable();
        foreach (DictionaryEntry e in raw) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        foreach (var t in On(target))
            if (t.started && !t.done && t.kind[0] == kind[0] && (kind[0] == 'm' || kind[0] == 's')) { t.done = true; Destroy(t); }
        var tw = target.AddComponent<iTween>();
        tw.args = a;
        tw.kind = kind;
        // Duration comes only from time here and a speed argument is ignored, whereas iTween works
        // the duration out from distance and speed when speed is given.
        tw.time = a.Contains("time") ? Convert.ToSingle(a["time"]) : 1f;
        tw.delay = a.Contains("delay") ? Convert.ToSingle(a["delay"]) : 0f;
        tw.ease = Ease(a.Contains("easetype") ? a["easetype"].ToString() : kind == "call" ? "linear" : "easeOutExpo");
    }

    static Func<float, float> Ease(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "linear": return t => t;
            case "easeinquad": return t => t * t;
            case "easeoutquad": return t => t * (2 - t);
            case "easeinoutquad": return t => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            case "easeincubic": return t => t * t * t;
            case "easeoutcubic": return t => 1 - (1 - t) * (1 - t) * (1 - t);
            case "easeinquart": return t => t * t * t * t;
            case "easeoutquart": return t => 1 - (float)Math.Pow(1 - t, 4);
            case "easeoutquint": return t => 1 - (float)Math.Pow(1 - t, 5);
            case "easeoutsine": return t => (float)Math.Sin(t * Math.PI / 2);
            case "easeinback": return t => t * t * (2.70158f * t - 1.70158f);
            case "easeoutback": return t => { t -= 1; return 1 + t * t * (2.70158f * t + 1.70158f); };
            case "easeoutbounce": return Bounce;
            // Any ease name not listed, including ones iTween has such as spring and
            // easeInOutCubic, gets this easeOutExpo curve here.
            default: return t => t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
        }
    }

    static float Bounce(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    bool Local => args.Contains("islocal") && (bool)args["islocal"];
    Vector3 Position { get => Local ? transform.localPosition : transform.position; set { if (Local) transform.localPosition = value; else transform.position = value; } }

    Vector3 Target(Vector3 start, string key, bool add, bool mul)
    {
        if (args.Contains(key)) { var v = (Vector3)args[key]; return add ? start + v : mul ? Vector3.Scale(start, v) : v; }
        float F(string k, float s) => !args.Contains(k) ? s : add ? s + Convert.ToSingle(args[k]) : mul ? s * Convert.ToSingle(args[k]) : Convert.ToSingle(args[k]);
        return new Vector3(F("x", start.x), F("y", start.y), F("z", start.z));
    }

    void Begin()
    {
        switch (kind)
        {
            case "value": from = Num(args["from"]); to = Num(args["to"]); break;
            case "moveto": from = Position; to = Target(Position, "position", false, false); break;
            case "moveby": from = Position; to = Target(Position, "amount", true, false); break;
            case "scaleto": from = transform.localScale; to = Target(transform.localScale, "scale", false, false); break;
            case "scaleby": from = transform.localScale; to = Target(transform.localScale, "amount", false, true); break;
        }
        Callback("onstart", args["onstartparams"]);
    }

    static object Num(object v) => v is int || v is double || v is long ? Convert.ToSingle(v) : v;

    static object Lerp(object a, object b, float t)
    {
        float L(float x, float y) => x + (y - x) * t;
        switch (a)
        {
            case float f: return L(f, Convert.ToSingle(b));
            case Vector2 v: { var w = (Vector2)b; return new Vector2(L(v.x, w.x), L(v.y, w.y)); }
            case Vector3 v: { var w = (Vector3)b; return new Vector3(L(v.x, w.x), L(v.y, w.y), L(v.z, w.z)); }
            case Color c: { var d = (Color)b; return new Color(L(c.r, d.r), L(c.g, d.g), L(c.b, d.b), L(c.a, d.a)); }
        }
        return b;
    }

    void Apply(float p)
    {
        if (kind == "call") return;
        var v = Lerp(from, to, ease(p));
        if (kind == "value") { Callback("onupdate", v); return; }
        if (kind[0] == 'm') Position = (Vector3)v; else transform.localScale = (Vector3)v;
        Callback("onupdate", args["onupdateparams"]);
    }

    void Callback(string key, object param)
    {
        if (!args.Contains(key)) return;
        var target = args[key + "target"] as GameObject ?? gameObject;
        target.SendMessage(args[key].ToString(), param, SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        if (done) return;
        if (delay > 0) { delay -= Time.deltaTime; return; }
        if (!started) { started = true; Begin(); }
        // Time here is always the scaled Time.deltaTime, so iTween's ignoretimescale argument has
        // no effect.
        elapsed += Time.deltaTime;
        float p = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        Apply(reverse ? 1 - p : p);
        if (p < 1 || done) return;
        string loop = args.Contains("looptype") ? args["looptype"].ToString().ToLowerInvariant() : "none";
        if (loop == "pingpong") { reverse = !reverse; elapsed = 0; return; }
        if (loop == "loop") { elapsed = 0; return; }
        done = true;
        Callback("oncomplete", args["oncompleteparams"]);
        Destroy(this);
    }
}
