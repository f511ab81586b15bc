// Stands in for the PPA (pay-per-action) ad network's manager: there is no network here, so completed actions are only logged.
using UnityEngine;

public static class PPAManager
{
	public static void ActionComplete(string action, int loginDays)
	{
		Debug.Log("PPA action " + action + " (login days " + loginDays + "): no ad network");
	}
}
