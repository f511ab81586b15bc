using System.Xml.Serialization;

/// <summary>
/// The &lt;info&gt; of a nation: &lt;owner&gt; and &lt;basic&gt;.
/// </summary>
public class PGroup1
{
    [XmlElement("owner")]
    public Player s_owner;

    [XmlElement("basic")]
    public BasicInfo s_basicInfo;
}
