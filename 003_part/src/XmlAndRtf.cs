/*
 * Exports text from two XML resources to a CSV file. Clicking the xmlToText button runs Load,
 * which opens output.txt under Utility.basePath and writes rows from _StaticDef2 and then
 * pvemapdef. Each loader parses its resource into the shared doc, writes a header row of type,
 * typeId, name and desc/summary, and then writes one row per element of each listed tag, with
 * attribute values quoted by Csv. Nested level and target elements add follow-up rows with an
 * empty type column.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;

public class XmlAndRtf : MonoBehaviour
{		
	/// <summary>
	/// With XmlResolver null, external resources referenced by a loaded document are not resolved.
	/// </summary>
	public XmlDocument doc = new XmlDocument { XmlResolver = null };
	
	public void OnGUI ()
	{
		if (GUI.Button (new Rect (0, 0, 100, 100), "xmlToText")) {		
			Load ();				
		}	
	}
	
	public void Load ()
	{
		// The file is opened with append set to false, so each run overwrites it. It goes to the
		// data folder.
		StreamWriter sw = new StreamWriter (Utility.basePath + "/output.txt", false);		
		// Both loaders share doc, each replacing its content, and write to the same writer in this
		// order.
		LoadStaticDef2 (sw);
		LoadPveMapDef (sw);			
		sw.Close ();	
	}
	
	private static string Csv (string value)
	{
		// Only values holding a comma, quote or line break are quoted, with inner quotes doubled:
		// x,y becomes "x,y" and a"b becomes "a""b". Plain values, including empty ones, pass
		// through unchanged.
		if (value.IndexOfAny (new char[] { ',', '"', '\n', '\r' }) < 0)
			return value;
		return "\"" + value.Replace ("\"", "\"\"") + "\"";
	}
	
	//_staticdef
	public void LoadStaticDef2 (StreamWriter sw)
	{
		TextAsset textAsset = (TextAsset)Resources.Load ("_StaticDef2", typeof(TextAsset));		
		doc.LoadXml (textAsset.text);		
		XmlNodeList nodeList;
		string context = string.Empty;
		// This header is written again by LoadPveMapDef, so the file holds two header rows.
		context = "type,typeId,name,desc/summary";
		sw.WriteLine (context);
		// GetElementsByTagName finds matching elements at any depth, in document order, with exact
		// case-sensitive names; a missing attribute gives an empty string.
		nodeList = doc.DocumentElement.GetElementsByTagName ("govfriend");
		foreach (XmlElement node in nodeList) {
			// govfriend rows carry only a name; typeId and desc are left empty.
			context = "govfriend";			
			context += ",";
			context += "," + Csv (node.GetAttribute ("name"));
			context += ",";
			sw.WriteLine (context);
		}	 
		nodeList = doc.DocumentElement.GetElementsByTagName ("MiliteryBuilding");		
		foreach (XmlElement node in nodeList) {			
			context = "MiliteryBuilding";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("desc"));
			sw.WriteLine (context);
		}
		
		nodeList = doc.DocumentElement.GetElementsByTagName ("GavenmentBuilding");		
		foreach (XmlElement node in nodeList) {			
			context = "GavenmentBuilding";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("desc"));
			sw.WriteLine (context);
		}
		
		nodeList = doc.DocumentElement.GetElementsByTagName ("ResBuilding");		
		foreach (XmlElement node in nodeList) {			
			context = "ResBuilding";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += ",";
			sw.WriteLine (context);
			//for ResBuilding desc
			XmlNodeList ls = node.GetElementsByTagName ("level");
			foreach (XmlElement l in ls) {	
				context = String.Empty;
				context += ",";
				context += ",-level";
				context += "," + Csv (l.GetAttribute ("desc"));
				sw.WriteLine (context);
			}						
		}
		
		nodeList = doc.DocumentElement.GetElementsByTagName ("ResOrder");		
		foreach (XmlElement node in nodeList) {			
			context = "ResOrder";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("desc"));
			sw.WriteLine (context);
		}
		
		nodeList = doc.DocumentElement.GetElementsByTagName ("OrnamentBuilding");		
		foreach (XmlElement node in nodeList) {			
			context = "OrnamentBuilding";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("desc"));
			sw.WriteLine (context);
		}
		nodeList = doc.DocumentElement.GetElementsByTagName ("PremiumItem");		
		foreach (XmlElement node in nodeList) {			
			context = "PremiumItem";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("desc"));
			sw.WriteLine (context);
		}
		
		nodeList = doc.DocumentElement.GetElementsByTagName ("SpecialItem");		
		foreach (XmlElement node in nodeList) {			
			context = "SpecialItem";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("desc"));
			sw.WriteLine (context);
		}
		
		nodeList = doc.DocumentElement.GetElementsByTagName ("Mission");		
		foreach (XmlElement node in nodeList) {			
			context = "Mission";
			context += "," + Csv (node.GetAttribute ("ID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("summary"));
			sw.WriteLine (context);
			
			// Target numbering restarts at 0 for each mission. ID M7 with two targets gives
			// typeIds M7_target0 and M7_target1, written without Csv quoting.
			int i = 0;
			XmlNodeList nodes = node.GetElementsByTagName ("target");		
			foreach (XmlElement n in nodes) {			
				context = String.Empty;
				context += "," + node.GetAttribute ("ID") + "_target" + (i++);
				context += ",";
				context += "," + Csv (n.GetAttribute ("summary"));
				sw.WriteLine (context);
			}
		}				

		nodeList = doc.DocumentElement.GetElementsByTagName ("fightUnit");		
		foreach (XmlElement node in nodeList) {			
			context = "fightUnit";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("desc"));
			sw.WriteLine (context);
		}
		
		nodeList = doc.DocumentElement.GetElementsByTagName ("RewardItem");		
		foreach (XmlElement node in nodeList) {			
			context = "RewardItem";
			context += "," + Csv (node.GetAttribute ("typeID"));
			context += "," + Csv (node.GetAttribute ("name"));
			context += "," + Csv (node.GetAttribute ("desc"));
			sw.WriteLine (context);
		}
	}
	
	//pvemapdef
	public void LoadPveMapDef (StreamWriter sw)
	{
		TextAsset textAsset = (TextAsset)Resources.Load ("pvemapdef", typeof(TextAsset));		
		// Replaces the static definitions that LoadStaticDef2 left in doc.
		doc.LoadXml (textAsset.text);		
		XmlNodeList nodeList;
		string context = string.Empty;
		context = "type,typeId,name,desc/summary";
		sw.WriteLine (context);				
		nodeList = doc.DocumentElement.GetElementsByTagName ("CampainDef");		
		foreach (XmlElement node in nodeList) {	
			// CampainDef elements whose bossName is missing or empty write no row.
			if (String.IsNullOrEmpty (node.GetAttribute ("bossName")))
				continue;			
			context = "CampainDef";			
			// The typeId joins se and ep: se 2 and ep 5 give 2_5_bossName.
			context += "," + node.GetAttribute ("se") + "_" + node.GetAttribute ("ep") + "_bossName";
			context += "," + Csv (node.GetAttribute ("bossName"));
			context += ",";
			sw.WriteLine (context);
		}	 
	}	
	
}
