// Stand-in for the Pushwoosh push-notification plugin: registering answers with a token; pushes and local
// notifications are printed to Host.Output instead of being delivered.
using System;
using UnityEngine;

public class Pushwoosh
{
	public static string ApplicationCode;
	public static string GcmProjectNumber;

	public static Pushwoosh Instance = new Pushwoosh();

	public event Action<string> OnRegisteredForPushNotifications;
	public event Action<string> OnFailedToRegisteredForPushNotifications;
	public event Action<string> OnPushNotificationsReceived;

	public void RegisterForPushNotifications()
	{
		string token = "stand-in-push-token";
		Host.Output.WriteLine("push: registered " + token);

		if (OnRegisteredForPushNotifications != null)
			OnRegisteredForPushNotifications(token);
	}

	public void UnregisterForPushNotifications()
	{
	}

	public void ClearLocalNotifications()
	{
	}

	public void ScheduleLocalNotification(string message, int seconds)
	{
		Host.Output.WriteLine("push: in " + seconds + " s: " + message);
	}
}
