/*
 * Exposes player settings as static flags. The sound, voice and music flags map to AudioManager
 * channel volumes: a channel is on when its volume is above zero, and switching it on sets 0.5.
 * The notification flag is a PlayerPrefs integer that defaults to on.
 */
using UnityEngine;

public static class Settings
{
	private const string KEY_NOTIFICATION = "settings_notification";

	private const float VOLUME_ON = 0.5f;

	public static bool Sound {
		get {
			return IsOn (AudioManager.E_AudioChanel.Sound);
		}
		set {
			SetOn (AudioManager.E_AudioChanel.Sound, value);
		}
	}

	public static bool Voice {
		get {
			return IsOn (AudioManager.E_AudioChanel.Voice);
		}
		set {
			SetOn (AudioManager.E_AudioChanel.Voice, value);
		}
	}

	public static bool Music {
		get {
			return IsOn (AudioManager.E_AudioChanel.Music);
		}
		set {
			SetOn (AudioManager.E_AudioChanel.Music, value);
		}
	}

	public static bool Notification {
		get {
			return PlayerPrefs.GetInt (KEY_NOTIFICATION, 1) != 0;
		}
		set {
			PlayerPrefs.SetInt (KEY_NOTIFICATION, value ? 1 : 0);
		}
	}

	private static bool IsOn(AudioManager.E_AudioChanel audioChanel)
	{
		// A channel set elsewhere to 0.2 still reads as on.
		return AudioManager.Instance.GetVolume (audioChanel) > 0f;
	}

	private static void SetOn(AudioManager.E_AudioChanel audioChanel, bool value)
	{
		AudioManager.Instance.SetVolume (audioChanel, value ? VOLUME_ON : 0f);
	}
}
