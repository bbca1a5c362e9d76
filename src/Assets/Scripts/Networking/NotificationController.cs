/*
 * Wraps the Pushwoosh push-notification plugin in a lazily created singleton that persists across
 * scenes. The first read of Instance builds a GameObject, attaches this component and calls Init,
 * which sets the plugin's codes and subscribes three handlers to its events. The public action
 * methods then pass each call straight to Pushwoosh.Instance.
 */
using UnityEngine;
using UnityEngine.Networking;
using com.playGenesis.VkUnityPlugin;

public class NotificationController : MonoBehaviour
{
	private static NotificationController instance;

	public static NotificationController Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject gameObject = new GameObject("NotificationController");

				// Keeps the object, and with it the event subscriptions, alive across scene loads,
				// so later Instance reads reuse it.
				DontDestroyOnLoad(gameObject);

				instance = gameObject.AddComponent<NotificationController>();
				// Init runs only on the call that creates the instance, so each handler is
				// attached once.
				instance.Init();
			}

			return instance;
		}
	}

	private void Init()
	{
		// The static codes are assigned before this method first touches Pushwoosh.Instance.
		Pushwoosh.ApplicationCode = "YOUR_PUSHWOOSH_APP_CODE";
		Pushwoosh.GcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";

		Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
		Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
		Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
	}

	// events

	private void OnRegisteredForPushNotifications(string token)
	{
	}
	private void OnFailedToRegisteredForPushNotifications(string error)
	{
	}
	private void OnPushNotificationsReceived(string payload)
	{
	}

	// actions

	public void RegisterForPushNotifications()
	{
		Pushwoosh.Instance.RegisterForPushNotifications();
	}
	public void UnregisterForPushNotifications()
	{
		Pushwoosh.Instance.UnregisterForPushNotifications();
	}
	public void ClearLocalNotifications()
	{
		Pushwoosh.Instance.ClearLocalNotifications();
	}
	public void ScheduleLocalNotification(string message, int seconds)
	{
		Pushwoosh.Instance.ScheduleLocalNotification(message, seconds);
	}
}
