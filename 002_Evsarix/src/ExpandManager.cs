/*
 * A lazily created singleton that picks the next pair of expansion definitions from how many
 * expands the player's nation already owns.
 */
using System.Collections.Generic;

public class ExpandManager {

    private static ExpandManager _instance = null;

    public static ExpandManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ExpandManager();
            }
            return _instance;
        }
    }

    public int expandCount
    {
        get { return Game.instance.myNation.s_expands.Count; }
    }

    public List<ExpandDef> getCurrentExpands()
    {
        Log.Debug("expands = " +expandCount);
        List<ExpandDef> list = new List<ExpandDef>();
        // Two definitions are used per step after the sixth expand: with 7 expands, the entries at
        // indices 2 and 3 are returned. Fewer than 6 expands gives a negative index.
        ExpandDef def = Definations.instance.expandDefList[(expandCount - 6) * 2];
        list.Add(def);
        def = Definations.instance.expandDefList[(expandCount - 6) * 2 +1];
        list.Add(def);
        return list;
    }

}
