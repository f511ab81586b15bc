using System.Xml.Serialization;

/// <summary>
/// The order a speed-up message refers to: &lt;order buildingId seq_id time/&gt;, time in Unix
/// seconds.
/// </summary>
public class OrderInMsg
{
    [XmlAttribute("buildingId")]
    public string building_uid;

    [XmlAttribute("seq_id")]
    public string seq_id;

    [XmlAttribute("time")]
    public long time;
}
