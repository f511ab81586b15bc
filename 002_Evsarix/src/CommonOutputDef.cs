/*
 * The coin, resources and xp something yields. The six-int constructor lets
 * BasicBonusDef.GetOutput build one without any XML.
 */
using System.Xml;

public class CommonOutputDef : DefBase
{
    public int coin, res0, res1, res2, res3, xp;

    public CommonOutputDef() { }
    public CommonOutputDef(XmlElement e) : base(e) { }

    public CommonOutputDef(int coin, int res0, int res1, int res2, int res3, int xp)
    {
        this.coin = coin; this.res0 = res0; this.res1 = res1; this.res2 = res2; this.res3 = res3; this.xp = xp;
    }
}
