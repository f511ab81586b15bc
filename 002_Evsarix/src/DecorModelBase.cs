using UnityEngine;
using System.Xml.Serialization;

// base model for those models than can be decorated in HomeScene, eg. buildings, obstacles
public class DecorModelBase : ModelBase {
    
    [XmlAttribute("x")]
    public int s_x;
    [XmlAttribute("y")]
    public int s_y;
    [XmlAttribute("f")]
    public int s_flip;
    
    public DecorModelBase() {
    }

    [XmlIgnore]
    public Vector2 pos {
        get { return new Vector2(s_x, s_y); }
        // Fractional coordinates are truncated toward zero when stored.
        set { s_x = (int)value.x; s_y = (int)value.y;  }
    }

    public virtual void updateStates() {

    }

    public virtual string getDebugStateInfo() {
        return "tobe override";
    }

    
}
