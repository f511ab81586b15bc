/*
 * Provides a base for data models that fill themselves from an XML element by reflection. Each
 * attribute name is looked up as a public property and as a public field on the runtime type, and
 * its text is converted to that member's type using the invariant culture. Attributes that match
 * no member are silently ignored. ToString builds a debug dump of all public properties and fields
 * and expands nested ModelBase collections.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine;

public class ModelBase
{
    public ModelBase()
    {
    }

    public ModelBase(XmlElement element)
    {
        // A null element yields a model with all members at their defaults.
        if (element != null)
        {
            XmlAttributeCollection attrs = element.Attributes;
            for (int i = 0; i < attrs.Count; i++)
            {
                initAttribute(attrs[i].Name, attrs[i].Value);
            }
        }
    }

    protected void initAttribute(string name, string value)
    {
        Type myType = this.GetType();
        // Name matching is exact and case-sensitive, because GetProperty and GetField are called
        // without binding flags.
        PropertyInfo member = myType.GetProperty(name);
        if(member != null){
            if (member.PropertyType == typeof(Vector2))
            {
                // Vector2 properties expect "x*y", while Vector2 fields below expect "x,y"; both
                // parts go through Convert.ToInt16, so text like "3.5" throws.
                string[] xy = value.Split('*');
                Vector2 v = new Vector2(Convert.ToInt16(xy[0]), Convert.ToInt16(xy[1]));
                member.SetValue(this, v, null);
            }
            else
            {
                // Any other property type must be reachable by Convert.ChangeType from a string,
                // otherwise the conversion throws.
                member.SetValue(this, Convert.ChangeType(value, member.PropertyType, CultureInfo.InvariantCulture), null);
            }
        }
        FieldInfo field = myType.GetField(name);
        if(field != null){
            if (field.FieldType == typeof(Vector2)){
                // Vector2 fields use a comma separator, so "4,7" becomes (4, 7).
                string[] xy = value.Split(',');
                Vector2 v = new Vector2(Convert.ToInt16(xy[0]), Convert.ToInt16(xy[1]));
                field.SetValue(this, v);
            }
            else if (field.FieldType == typeof(string[]))
            {
                //comma str arry decode.
                string[] xy = value.Split(',');
                // The whole value is stored split on commas, so "a,b" becomes a two-element array.
                field.SetValue(this, xy);
            }
            else
            {
                field.SetValue(this, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }

    }
    
    public override string ToString()
    {
        //property
        Type myType = this.GetType();
        // Properties are listed first, and fields follow in the format that suits their type.
        string str = "{[" + myType.Name + "] ";
        PropertyInfo[] mems = myType.GetProperties();
        foreach (PropertyInfo member in mems)
        {
            str += "  " + member.Name + "=" + member.GetValue(this, null);
        }

        //field
        FieldInfo[] mems_field = myType.GetFields();
        foreach (FieldInfo member in mems_field)
        {
            if (member.FieldType == typeof(string[]))
            {
                // A null string array prints as "=null"; otherwise each element is printed with a
                // trailing comma.
                if (member.GetValue(this) == null)
                {
                    str += "  " + member.Name + "=null";

                }
                else
                {
                    str += "  " + member.Name + ":[";
                    foreach (string o in (string[])(member.GetValue(this)))
                        str += o + ",";
                    str += "]";
                }
            }
            else if (member.FieldType == typeof(ArrayList) && member.GetValue(this) != null)
            {
                str += "\n        " + member.Name + ":\n";
                // Every element of an ArrayList field is cast to ModelBase, so the list must hold
                // only ModelBase items, and each item prints through its own ToString on an
                // indented line.
                foreach (ModelBase obj in (ArrayList)(member.GetValue(this) ))
                    str += "              " + obj + "\n";
            }
            else if (member.FieldType.IsArray && member.FieldType.GetElementType().IsSubclassOf(typeof(ModelBase)) && member.GetValue(this) != null)
            {
                str += "\n        " + member.Name + ":\n";
                foreach (ModelBase obj in (ModelBase[])(member.GetValue(this)))
                    str += "              " + obj + "\n";
            }
            else
            {
                str += "  " + member.Name + "=" + member.GetValue(this);
            }

        }

        str += "}   ";
        return str;
    }
}
