/*
 * Gives every definition its type id, name and description, plus static helpers that read child
 * elements and the secs attribute. The helpers accept a null element, so an optional child that is
 * absent yields null, an empty list or 0 instead of an exception.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Base of the static definitions: attributes fill the fields of the same name (ModelBase), child
/// elements are read by each definition.
/// </summary>
public class DefBase : ModelBase
{
    public string typeID, name, desc;
    public string _iconCount;

    public DefBase() { }
    public DefBase(XmlElement e) : base(e) { }

    public string _typeId { get { return typeID; } }
    public string _name { get { return name; } }
    public string _desc { get { return desc; } }

    /// <summary>
    /// Returns null unless a subclass overrides it, as BasicBonusDef does.
    /// </summary>
    public virtual CommonOutputDef GetOutput() { return null; }

    /// <summary>
    /// Returns the first direct child with the tag. Text and comment nodes are skipped, and a null
    /// element or no match gives null.
    /// </summary>
    public static XmlElement child(XmlElement e, string tag)
    {
        if (e != null)
            foreach (XmlNode n in e.ChildNodes)
                if (n is XmlElement && n.Name == tag) return (XmlElement)n;
        return null;
    }

    /// <summary>
    /// Collects every direct child with the tag in document order; a null element gives an empty
    /// list.
    /// </summary>
    public static List<XmlElement> children(XmlElement e, string tag)
    {
        List<XmlElement> list = new List<XmlElement>();
        if (e != null)
            foreach (XmlNode n in e.ChildNodes)
                if (n is XmlElement && n.Name == tag) list.Add((XmlElement)n);
        return list;
    }

    public static int secs(XmlElement e)
    {
        // secs="90" gives 90, and a null element or missing attribute gives 0; any other text
        // makes int.Parse throw.
        return e == null || e.GetAttribute("secs") == string.Empty ? 0 : int.Parse(e.GetAttribute("secs"));
    }
}
