/*
 * IAPManager finds a pack by either type id and grants its cash.
 */
using System.Xml;

public class SuperCarrotDef : ModelBase
{
    public int cash;
    public string money, typeID_evsarix, typeID_common;

    public SuperCarrotDef(XmlElement e) : base(e) { }
}
