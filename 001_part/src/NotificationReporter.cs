using System.Collections;

// When the game goes to the background, the device is told when each building finishes building or producing.
// No notification service exists off the device, so each reminder goes to the log.
public static class NotificationReporter
{
	public static void reactivateNotification()
	{
		Nation nation = Game.instance.myNation;
		if (nation == null) return;
		foreach (Building b in nation.s_buildings)
			foreach (Hashtable info in new[] { b.s_buildState.getLocalNotificationInfo(), b.s_productionState.getLocalNotificationInfo() })
				if (info != null) Log.Debug("Local notification in " + info["seconds"] + "s: " + info["name"] + " is ready");
	}
}
