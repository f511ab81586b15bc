using System.Xml.Serialization;

/// <summary>
/// The &lt;battle&gt; of a nation: newbie gifts &lt;nb&gt;, &lt;activity&gt;, &lt;missions&gt; and
/// campaign progress &lt;pve&gt;.
/// </summary>
public class BattleGroup
{
    [XmlElement("nb")]
    public NewbieBonusData s_nbData = new NewbieBonusData();

    [XmlElement("activity")]
    public ActivityData s_activityData = new ActivityData();

    [XmlElement("missions")]
    public MissionData s_missionGroup;

    [XmlElement("pve")]
    public PveMap s_pveMap;
}
