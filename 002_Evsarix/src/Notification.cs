/*
 * Message passed through the notification center: a sender, a name, and optional data, which the
 * two-argument constructor leaves null.
 */
using UnityEngine;
using System.Collections;

public class Notification
{
    public Component sender;
    public string name;
    public Hashtable data;
    public Notification(Component aSender, string aName)
    {
        this.sender = aSender;
		this.name = aName;
		this.data = null;
    } 
	
	public Notification(Component aSender, string aName, Hashtable aData)
    {
		this.sender = aSender;
		this.name = aName;
		this.data = aData;
    }		
	
}
