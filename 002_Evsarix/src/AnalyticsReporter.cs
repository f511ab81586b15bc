/*
 * Logs analytics events to the debug log as the event name followed by key:value pairs; the
 * purchase helper funnels into the one-pair overload.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsReporter
{
    private static bool inited = false;
    public static void initFlurry()
    {
        // Repeat calls return here, so the flag flips only once.
        if (inited) return;
        inited = true;
    }
	
    public static void reportPurchase(string type, string name, float price)
    {
        // Price becomes text by concatenation, so 1.5f gives "1.5"; type is the event name and
        // name the key.
        reportEvent(type, name, "" + price);
    }
	
    public static void reportEvent(string eventName)
    {
        Log.Debug("[FlurryEvent] event: " + eventName);
    }
    public static void reportEvent(string eventName, string e1, string v1)
    {
        Log.Debug("[FlurryEvent] event: " + eventName + " " + e1 + ":" + v1);
		
        Dictionary<string,string> parameters = new Dictionary<string,string>();
        parameters.Add(e1, v1);
    }
    public static void reportEvent(string eventName, string e1, string v1, string e2, string v2)
    {
        Log.Debug("[FlurryEvent] event: " + eventName + " " + e1 + ":" + v1 + " " + e2 + ":" + v2);
		
        Dictionary<string,string> parameters = new Dictionary<string,string>();
        parameters.Add(e1, v1);
        parameters.Add(e2, v2);
    }
}
