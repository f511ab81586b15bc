using System.Xml;

/// <summary>
/// A production order: resources (RO*/GO*) or the training of a unit (FU*, same id as the unit).
/// </summary>
public class ResOrderDef : DefBase
{
    public CommonCostDef cost;
    public CommonOutputDef output;
    public CommonConditionDef condition;

    public ResOrderDef(XmlElement e) : base(e)
    {
        cost = new CommonCostDef(child(e, "cost"));
        output = new CommonOutputDef(child(e, "output"));
        condition = new CommonConditionDef(child(e, "condition"));
    }

    public CommonCostDef _cost { get { return cost; } }
    public CommonOutputDef _output { get { return output; } }

    /// <summary>
    /// The first resource the order yields: "res0".."res3", or null.
    /// </summary>
    public string getResType()
    {
        int[] r = { output.res0, output.res1, output.res2, output.res3 };
        for (int i = 0; i < r.Length; i++)
            if (r[i] > 0) return "res" + i;
        return null;
    }
}
