/*
 * Test behaviour. On start it deserializes a fixed XML message literal into GameMsg using
 * XmlSerializer and a string-backed stream, then logs the result. Its GUI shows a "Name:" label
 * followed by the contents of sss. The other fields are inspector references.
 */
using System ;
using System.IO;
using System.Xml.Serialization;
using UnityEngine ;

[System.Serializable]
public class RogerOvenTest : MonoBehaviour
{
	public	BattleHpBar			bar;
	public HeadBalloon balloon ;
	public OccupierIcon occupierIcon;
	public int n;
	public string sss = string.Empty;
	
	
	public virtual void  Start(){
		string xml = @"<GameMsg type=""20"" senderId=""62"" senderName=""RRR3"" messageId=""29""><player name=""RRR3"" id=""62"" state=""occupied"" elite=""FU131"" xp=""999"" loots=""4"" time=""0"" C=""15"" P=""13"" N=""0"" OC=""0"" x=""110"" y=""96"" guid=""OCP_5049cabd21c651.72675167""/></GameMsg>";
		XmlSerializer xmlSer = new XmlSerializer(typeof(GameMsg));
		Stream stream = WebUtils.GenerateStreamFromString(xml);
		GameMsg msg = xmlSer.Deserialize(stream) as GameMsg;
		// The stream is closed only after deserialization has finished reading it.
		stream.Close();
		Log.Debug("msg="+msg);
	}
	
	public virtual void  Update(){
	}
	
	public virtual void OnGUI ()
	{
		// Draws the label every GUI pass at a fixed screen rectangle.
		GUI.Label(new Rect( 0,100,400,100),"Name:"+sss);
	}
	public virtual void Main (){}
}
