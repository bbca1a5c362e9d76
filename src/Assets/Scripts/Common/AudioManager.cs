/*
 * A single persistent audio player with three AudioSources (Sound, Music, Voice) on one
 * GameObject. It comes either from a scene object in Awake or from Instance, which creates one on
 * demand and keeps it across scene loads. Volumes and the mute flag are stored in PlayerPrefs and
 * copied onto the sources when Init runs. Sound effects use PlayOneShot so they overlap, while
 * Music and Voice swap the clip on their own source. String overloads load clips with
 * Resources.Load on every call.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	/// <summary>
	/// Each value indexes one AudioSource, and Count sizes the array. The value's name also forms
	/// the volume key, for example audio_control_volume_Music.
	/// </summary>
	public enum E_AudioChanel {
		Sound,
		Music,
		Voice,
		Count
	}

	private AudioSource[] audioSources;
	private Coroutine dampingMusicCoroutine;

	private static AudioManager instance;
	/// <summary>
	/// If no instance is registered yet, builds a GameObject, adds this component and initializes
	/// it. Callers such as chip objects can therefore play sounds with no manager placed in the
	/// scene.
	/// </summary>
	public static AudioManager Instance{
		get {
			if (instance == null) {
				GameObject go = new GameObject ("AudioManager");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<AudioManager> ();

				instance.Init ();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null) {
			instance = this;

			instance.Init ();
		}
	}


	#region Common
	/// <summary>
	/// Applies the saved volume (0.5 when unset) and the saved mute flag to each new source. Every
	/// playback method indexes audioSources, so they all need this to have run first.
	/// </summary>
	private void Init()
	{
		instance.audioSources = new AudioSource[(int)E_AudioChanel.Count];
		for (int i = 0; i < (int)E_AudioChanel.Count; i++) {
			instance.audioSources [i] = gameObject.AddComponent<AudioSource> ();
			instance.audioSources [i].volume = instance.GetVolume ((E_AudioChanel)i);
			instance.audioSources [i].mute = instance.Mute;
		}
	}

	/// <summary>
	/// Resets all three channels to 0.5 and unmutes, writing each change through to PlayerPrefs.
	/// </summary>
	public void Restart()
	{
		for (int i = 0; i < (int)E_AudioChanel.Count; i++) {
			SetVolume((E_AudioChanel)i, 0.5f);
		}
		Mute = false;
	}

	/// <summary>
	/// Stored as 1 or 0. The getter reads PlayerPrefs rather than the sources, and any stored value
	/// other than 0 counts as muted.
	/// </summary>
	public bool Mute {
		set {
			PlayerPrefs.SetInt ("audio_control_mute", value ? 1 : 0);
			for (int i = 0; i < (int)E_AudioChanel.Count; i++) {
				audioSources [i].mute = value;
			}
		}
		get {
			return PlayerPrefs.GetInt ("audio_control_mute", 0) != 0 ? true : false;
		}
	}

	/// <summary>
	/// Writes both the persisted value and the live source, so the change is heard at once and
	/// survives a restart.
	/// </summary>
	public void SetVolume(E_AudioChanel audioChanel, float volume)
	{
		PlayerPrefs.SetFloat ("audio_control_volume_" + audioChanel.ToString (), volume);
		audioSources [(int)audioChanel].volume = volume;
	}

	public float GetVolume(E_AudioChanel audioChanel)
	{
		return PlayerPrefs.GetFloat ("audio_control_volume_" + audioChanel.ToString (), 0.5f);
	}
	#endregion

	#region Sound
	/// <summary>
	/// Resources.Load returns null when nothing exists at the path.
	/// </summary>
	public void PlaySound(string path)
	{
		AudioClip clip = Resources.Load<AudioClip> (path);
		PlaySound (clip);
	}

	public void PlaySound(AudioClip audioClip)
	{
		audioSources [(int)E_AudioChanel.Sound].PlayOneShot (audioClip);
	}
	#endregion

	#region Voice
	public void PlayVoice(string path)
	{
		AudioClip clip = Resources.Load<AudioClip> (path);
		PlayVoice (clip);
	}

	/// <summary>
	/// Replaces the voice clip, so a new voice line cuts off the previous one; voice never loops.
	/// </summary>
	public void PlayVoice(AudioClip audioClip)
	{
		audioSources [(int)E_AudioChanel.Voice].clip = audioClip;
		audioSources [(int)E_AudioChanel.Voice].loop = false;
		audioSources [(int)E_AudioChanel.Voice].Play ();
	}

	public void StopVoice()
	{
		audioSources [(int)E_AudioChanel.Voice].Stop ();
	}

	public bool IsPlayVoice()
	{
		return audioSources [(int)E_AudioChanel.Voice].isPlaying;
	}
	#endregion

	#region Music
	public void PlayMusic(string path, bool loop, float offset = 0f)
	{
		AudioClip clip = Resources.Load<AudioClip> (path);
		PlayMusic (clip, loop, offset);
	}

	/// <summary>
	/// The offset sets the start position in seconds, so 12.5 starts the track 12.5 s in.
	/// GetMusicTime reads the same position back.
	/// </summary>
	public void PlayMusic(AudioClip audioClip, bool loop, float offset = 0f)
	{
		audioSources [(int)E_AudioChanel.Music].clip = audioClip;
		audioSources [(int)E_AudioChanel.Music].loop = loop;
		audioSources [(int)E_AudioChanel.Music].time = offset;
		audioSources [(int)E_AudioChanel.Music].Play ();
	}

	public bool IsPlayMusic()
	{
		return audioSources [(int)E_AudioChanel.Music].isPlaying;
	}

	public void StopMusic()
	{
		audioSources [(int)E_AudioChanel.Music].Stop ();
	}

	/// <summary>
	/// false resumes by calling Play on the music source.
	/// </summary>
	public void PauseMusic(bool pause)
	{
		if (pause == true) {
			audioSources [(int)E_AudioChanel.Music].Pause ();
		} else {
			audioSources [(int)E_AudioChanel.Music].Play ();
		}
	}

	public float GetMusicTime()
	{
		return audioSources [(int)E_AudioChanel.Music].time;
	}
	#endregion
}
