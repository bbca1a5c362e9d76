/*
 * Binds the sound, music and notification checkboxes to the stored Settings values. Start syncs
 * them once, and each button flips its setting and refreshes its box.
 */
using UnityEngine;

public class UiSettings : MonoBehaviour {
	[SerializeField]
	private UiCheckbox soundCheckbox;
	[SerializeField]
	private UiCheckbox musicCheckbox;
	[SerializeField]
	private UiCheckbox notificationCheckbox;

	private void Start() {
		Restart();
	}

	public void Restart() {
		soundCheckbox.IsChecked = Settings.Sound;
		musicCheckbox.IsChecked = Settings.Music;
		notificationCheckbox.IsChecked = Settings.Notification;
	}

	public void OnClickSoundButton() {
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);

		// Voice always follows the sound toggle.
		Settings.Sound = Settings.Voice = !Settings.Sound;
		soundCheckbox.IsChecked = Settings.Sound;
	}

	public void OnClickMusicButton() {
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);

		Settings.Music = !Settings.Music;
		musicCheckbox.IsChecked = Settings.Music;
	}

	public void OnClickNotificationButton() {
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);

		Settings.Notification = !Settings.Notification;
		notificationCheckbox.IsChecked = Settings.Notification;

		// Turning notifications on registers for push. Turning them off unregisters and also
		// clears any pending local notifications.
		if(Settings.Notification) {
			NotificationController.Instance.RegisterForPushNotifications();
		} else {
			NotificationController.Instance.UnregisterForPushNotifications();
			NotificationController.Instance.ClearLocalNotifications();
		}
	}
}
