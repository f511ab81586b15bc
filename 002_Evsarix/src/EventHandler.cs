/*
 * JSON helpers over MiniJSON, plus a Unity component that outlives scene changes and turns
 * purchase results into analytics events and IAPManager calls. Each result arrives by method name
 * as a string carrying the item name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public static class MiniJsonExtensions
{
    public static string toJson(this Hashtable obj)
    {
        return MiniJSON.jsonEncode(obj);
    }
    
    public static string toJson(this Dictionary<string,string> obj)
    {
        return MiniJSON.jsonEncode(obj);
    }
    
    public static ArrayList arrayListFromJson(this string json)
    {
        // The `as` cast gives null when the text decodes to something other than an array, so
        // callers must check for null.
        return MiniJSON.jsonDecode(json) as ArrayList;
    }
    
    public static Hashtable hashtableFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as Hashtable;
    }
}

public class EventHandler : MonoBehaviour
{
    void Start()
    {
       // Keeps this object alive across scene loads, so purchase results still reach these
       // handlers after a scene change.
       DontDestroyOnLoad(this);
    }
   
    void onPurchaseSucceeded(string itemName)
    {
        AnalyticsReporter.reportEvent("iab_success", "productId", itemName);  
        Log.Debug("**Robin : onPurchaseSucceeded " + itemName);       
        IAPManager.instance.IAPDone(itemName);
   }
   
    void onPurchaseFailed(string itemName)
    {
        IAPManager.instance.IAPError( itemName);
   }
   void onPurchaseCancelled(string itemName)
    {
        AnalyticsReporter.reportEvent("iab_cancled", "productId", itemName);
        IAPManager.instance.IAPCancelled(itemName);
   }
}
