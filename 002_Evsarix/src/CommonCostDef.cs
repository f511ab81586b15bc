/*
 * A cost in currencies, resources and population, with a duration taken from the element's secs
 * attribute (0 when absent).
 */
using System;
using System.Xml;

public class CommonCostDef : DefBase
{
    public int coin, cash, population, res0, res1, res2, res3, voucher, accelerate;
    public TimeSpan time;

    public CommonCostDef() { }
    public CommonCostDef(XmlElement e) : base(e) { time = TimeSpan.FromSeconds(secs(e)); }
}
