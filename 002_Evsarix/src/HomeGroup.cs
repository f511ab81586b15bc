/*
 * Holds a list of MyVector2 points that is serialized as XML under "expands".
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class HomeGroup
{


    [XmlArray("expands")]
    [XmlArrayItem("e")]
    public List<MyVector2> s_expands = new List<MyVector2>();

    public HomeGroup()
    {     

    }

}
