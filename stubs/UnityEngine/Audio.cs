// Stand-in for Unity's AudioClip and AudioSource: nothing is heard; an AudioSource keeps its settings and plays a clip
// for its length of game time (Time.time), or until stopped while it loops. A null clip plays nothing.
// Host side: AudioClip.Create(name, length) makes a clip.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private AudioClip()
		{
		}

		public float length { get; private set; }

		public static AudioClip Create(string name, float length)
		{
			return new AudioClip { name = name, length = length };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private bool m_Mute;
		[SerializeField] private bool m_Loop;

		// Playback position `position` at game time `mark`; while playing it advances with Time.time.
		[System.NonSerialized] private bool playing;
		[System.NonSerialized] private float position;
		[System.NonSerialized] private float mark;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; playing = false; position = 0f; }
		}

		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

		public bool isPlaying
		{
			get { Refresh(); return playing; }
		}

		public float time
		{
			get
			{
				Refresh();
				if (!playing)
					return position;
				float t = position + (Time.time - mark);
				return m_Loop && m_Clip.length > 0f ? t % m_Clip.length : t;
			}
			set { position = value; mark = Time.time; }
		}

		public void Play()
		{
			if (m_Clip == null)
				return;
			Refresh();
			if (playing)
				position = 0f;
			playing = true;
			mark = Time.time;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			position = time;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			position = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		private void Refresh()
		{
			if (playing && !m_Loop && (m_Clip == null || position + (Time.time - mark) >= m_Clip.length))
			{
				playing = false;
				position = 0f;
			}
		}
	}
}
