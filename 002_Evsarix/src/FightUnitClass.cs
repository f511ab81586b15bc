/*
 * A per-type record in the nation holding saved exploit and an unsaved home army count, shared by
 * every unit of that type.
 */
using System.Xml;
using System.Xml.Serialization;

public class FightUnitClass : ModelBase {

    [XmlAttribute("typeID")]
    public string s_typeID;
    
    [XmlAttribute("xp")]
    public int s_exploit;

    // the count of army in homecountry
    [XmlIgnore]
    public int count;  

    public FightUnitClass() {
    }
    
    public FightUnitClass(string typeID) {
        s_typeID = typeID;
    }
}
