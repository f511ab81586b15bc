using System.Xml.Serialization;

// Which sale activity the player has seen, and whether its "new" marker was tapped (saved with the nation).
public class ActivityData
{
	[XmlAttribute("content")]
	public string content;
	[XmlAttribute("isClick")]
	public bool isClick;
}
