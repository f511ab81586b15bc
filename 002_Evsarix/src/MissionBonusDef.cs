/*
 * A mission's reward: the currencies of the base bonus plus one ItemBatch per item child.
 */
using System.Collections;
using System.Xml;

public class MissionBonusDef : BasicBonusDef
{
    public string specialItem = string.Empty;
    public ItemBatch[] mdItems;

    public MissionBonusDef(XmlElement e) : base(e)
    {
        mdItems = children(e, "item").ConvertAll(i => new ItemBatch(i)).ToArray();
    }

    /// <summary>
    /// The non-zero currencies, by name.
    /// </summary>
    public Hashtable GetHashtable()
    {
        // Zero amounts are left out, so coin 50, xp 0, cash 5 gives a table with only coin and
        // cash.
        Hashtable t = new Hashtable();
        string[] keys = { "coin", "xp", "res0", "res1", "res2", "res3", "cash" };
        int[] values = { coin, xp, res0, res1, res2, res3, cash };
        for (int i = 0; i < keys.Length; i++)
            if (values[i] != 0) t.Add(keys[i], values[i]);
        return t;
    }
}
