using System.Xml.Serialization;

/// <summary>
/// The &lt;info&gt; of a nation: &lt;owner&gt; and &lt;basic&gt;.
/// </summary>
public class InfoGroup
{
    [XmlElement("owner")]
    public Player s_owner;

    [XmlElement("basic")]
    public BasicInfo s_basicInfo;
}
