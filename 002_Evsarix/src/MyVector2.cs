using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A map cell that XmlSerializer can write: &lt;e x y/&gt;.
/// </summary>
public class MyVector2
{
    [XmlAttribute("x")]
    public float x;

    [XmlAttribute("y")]
    public float y;

    public MyVector2() { }

    public MyVector2(Vector2 v)
    {
        x = v.x;
        y = v.y;
    }
}
