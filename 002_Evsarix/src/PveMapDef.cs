/*
 * Holds the PvE campaign definitions in one shared instance built from XML. instance stays null
 * until CreateInstance deserializes text into it. The campaign list maps to a list element whose
 * items are CampainDef elements, and getDefsBySeason filters that list by season number. dump
 * writes the object back as indented XML, without a declaration or namespaces, to the debug log.
 */
using plyCommon;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class PveMapDef
{
    static PveMapDef _instance;
    public static PveMapDef instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// _instance is assigned only after Deserialize returns, so a parse exception reaches the
    /// caller and leaves the previous instance in place.
    /// </summary>
    public static PveMapDef CreateInstance(String text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        Stream ms = new MemoryStream(bytes);
        XmlSerializer xs = new XmlSerializer(typeof(PveMapDef));
        _instance = (PveMapDef)xs.Deserialize(ms);
        ms.Close();
        return PveMapDef._instance;
    }

    private void dump()
    {
        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces(new XmlQualifiedName[] { XmlQualifiedName.Empty });
        XmlSerializer xs = new XmlSerializer(typeof(PveMapDef));
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.OmitXmlDeclaration = true;
        StringWriter sw = new StringWriter();
        XmlWriter wr = XmlWriter.Create(sw, settings);
        xs.Serialize(wr, this, namespaces);
        String xml = sw.ToString();
        Log.Debug(xml);
    }

    [XmlArray("list")]
    [XmlArrayItem("CampainDef")]
    public List<CampainDef> campainDefList = new List<CampainDef>();

    /// <summary>
    /// Returns a new list that keeps list order. An unknown season gives an empty list, not null.
    /// </summary>
    public List<CampainDef> getDefsBySeason(int se)
    {
        List<CampainDef> ret = new List<CampainDef>();
        foreach (var item in campainDefList)
        {
            if (item.se == se)
            {
                ret.Add(item);
            }
        }
        return ret;
    }
}
