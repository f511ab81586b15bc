/*
 * Static helpers for web calls: hex MD5 digests, Unix-second timestamps, single-tag lookups in
 * parsed XML, serialization of objects or collections to key-named .xml files under
 * Utility.basePath, and time-based IDs. Tag lookups return null both when a tag is missing and
 * when it repeats, so the result alone does not tell these cases apart.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;


public class WebUtils
{
	
	/// <summary>
	/// Counter shared by all genID calls; its last three digits fill the low part of each ID.
	/// </summary>
	static int sn=0;
	static public string md5(string plain){
		var asciiBytes = Encoding.UTF8.GetBytes(plain);
		var md5 = MD5.Create();
		var hashedBytes = md5.ComputeHash(asciiBytes);
		var sb = new StringBuilder();
		
		// Each byte becomes two lowercase hex digits, so the 16-byte digest gives a 32-character
		// string.
		for (var i = 0; i < hashedBytes.Length; i++)
			sb.Append(hashedBytes[i].ToString("x2"));
		
		return sb.ToString();	
	}
	
	static public int utctime()
	{
		DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);  
		// Seconds since the Unix epoch, truncated to int.
		int timpstamp = (int)(DateTime.UtcNow - origin).TotalSeconds;
		return timpstamp;
		
	}
	
	
	//for web call
	static public string getFieldFromXML(string xmlstring, string tag)
	{
		XmlDocument doc= parseDoc(xmlstring);
		return getFieldFromXML(doc,tag);
	}
	
	static public XmlDocument parseDoc(string xmlstring)
	{
		var doc = new XmlDocument();
		// A null resolver keeps LoadXml from fetching external DTDs or entities.
		doc.XmlResolver = null;
        doc.LoadXml(xmlstring);
        return doc;
	}
	
	static public string getFieldFromXML(XmlDocument doc, string tag)
	{
		
		// GetElementsByTagName searches all descendants, not only direct children, so a nested
		// element with the same name counts as a duplicate.
		XmlNodeList TheNode = doc.DocumentElement.GetElementsByTagName(tag);
		if (TheNode.Count == 0)
		{
			
			return null;
		}
		if (TheNode.Count > 1)
		{
			
			Log.DebugError("Duplicated tag:" + tag);
			return null;
		}
		XmlElement Data = (XmlElement)TheNode[0];
		// InnerXml keeps child markup and escapes, so "a&amp;b" stays as written.
		return Data.InnerXml;
	}
	
	static public XmlElement getTagFromElement(XmlElement parentElement, string tag)
	{
		
		XmlNodeList TheNode = parentElement.GetElementsByTagName(tag);
		if (TheNode.Count == 0)
		{
			
			return null;
		}
		if (TheNode.Count > 1)
		{
			
			Log.DebugError("Duplicated tag:" + tag);
			return null;
		}
		XmlElement Data = (XmlElement)TheNode[0];
		return Data;
	}
	
	static public Stream GenerateStreamFromString(string s)
	{
		MemoryStream stream = new MemoryStream();
		StreamWriter writer = new StreamWriter(stream);
		writer.Write(s);
		writer.Flush();
		// Rewinds so the caller reads from the start of what was written.
		stream.Position = 0;
		return stream;
	}
	
	static public string serializeAField(System.Object o, string key)
	{
		
		var namespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
		
		var serializerP = new XmlSerializer(o.GetType());
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.OmitXmlDeclaration = true;
		
		// set output stream
		StringWriter writer = new StringWriter();
		XmlWriter xmlWriter = XmlWriter.Create(writer, settings);
		
		// The empty namespace set drops the default xsi and xsd declarations from the root
		// element.
		serializerP.Serialize(xmlWriter, o,namespaces);
		String s = writer.ToString();
		writer.Close();
		
		var path = Utility.basePath + "/" + key+ ".xml";	
		using (StreamWriter outFile = new StreamWriter(path))
		{
			outFile.Write(s);
			
			outFile.Close();
		}	
		
		return s;
	}
	
	static public string serializeAFieldFromCollection(ICollection o, string key)
	{
		
		var namespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
		
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.OmitXmlDeclaration = true;
		
		// set output stream
		StringWriter writer = new StringWriter();
		
		
		foreach (var t in o)
		{
			
			
			// A serializer is built from each element's runtime type, so elements of different
			// types can be written.
			var serializerP = new XmlSerializer(t.GetType());
			
			XmlWriter xmlWriter = XmlWriter.Create(writer, settings);
			
			serializerP.Serialize(xmlWriter, t,namespaces);
			
		}
		writer.Close();
		String s = writer.ToString();
		var path = Utility.basePath + "/" + key+  ".xml";	
		using (StreamWriter outFile = new StreamWriter(path))
		{
			outFile.Write(s);
			
			outFile.Close();
		}	
		
		return s;
	}
	
	static public void saveFile(string s, string key)
	{
		
		var path = Utility.basePath + "/" + key+  ".xml";	
		// StreamWriter on a path replaces any existing file for the same key.
		using (StreamWriter outFile = new StreamWriter(path))
		{
			outFile.Write(s);
			
			outFile.Close();
		}	
	}
	
	static public string genID()
	{
		var timestamp = (long)(DateTime.UtcNow-(new DateTime(2012,9,1))).TotalSeconds;
		// With 5000000 elapsed seconds and sn at 1234, the ID is 5000000 * 1000 + 234 =
		// 5000000234; IDs made within one second stay distinct only while fewer than 1000 are
		// generated.
		timestamp= timestamp*1000+sn++%1000;
		
		return string.Empty+timestamp;
	}
}
