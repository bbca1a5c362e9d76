// Stand-in for Unity's UnityEngine.Animator: a clip is a state name, a length, an optional end event and timed
// events, as the scene builder sets them (host hooks AddClip/AddEvent). PlayInFixedTime(hash) plays the clip from its
// start while the Animator is enabled and its object active; events call SendMessage on the Animator's GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		[Serializable]
		sealed class Clip
		{
			public string state;
			public int hash;
			public float length;
			public string endEvent;
			public bool loop;
			public List<ClipEvent> events = new List<ClipEvent>();
		}

		[Serializable]
		sealed class ClipEvent
		{
			public float time;
			public string method;
		}

		List<Clip> m_Clips = new List<Clip>();
		[NonSerialized] Clip m_Playing;
		[NonSerialized] float m_Time;

		public static int StringToHash(string name)
		{
			unchecked {
				int hash = (int)2166136261;
				foreach (char ch in name) {
					hash = (hash ^ ch) * 16777619;
				}
				return hash;
			}
		}

		// Host hook: the clip of a state (length in seconds; endEvent: method called when a non-looping clip ends).
		public void AddClip(string stateName, float length, string endEvent = null, bool loop = false)
		{
			m_Clips.RemoveAll(c => c.state == stateName);
			m_Clips.Add(new Clip { state = stateName, hash = StringToHash(stateName), length = length, endEvent = endEvent, loop = loop });
		}

		// Host hook: an animation event at `time` seconds into the state's clip.
		public void AddEvent(string stateName, float time, string method)
		{
			m_Clips.Find(c => c.state == stateName).events.Add(new ClipEvent { time = time, method = method });
		}

		public void PlayInFixedTime(int stateNameHash)
		{
			Clip clip = m_Clips.Find(c => c.hash == stateNameHash);
			if (clip == null) {
				Console.Error.WriteLine("Animator.GotoStateInFixedTime: State could not be found (" + name + ")");
				return;
			}
			m_Playing = clip;
			m_Time = 0f;
		}

		void OnDisable()
		{
			m_Playing = null;
		}

		// Called by the frame loop.
		internal void Advance(float deltaTime)
		{
			Clip clip = m_Playing;
			if (clip == null || !isActiveAndEnabled) {
				return;
			}
			float from = m_Time;
			float to = from + deltaTime;
			m_Time = to;
			foreach (ClipEvent e in clip.events.ToArray()) {
				if ((e.time > from || (from == 0f && e.time == 0f)) && e.time <= to + 1e-5f && Still(clip)) {
					gameObject.SendMessage(e.method);
				}
			}
			if (to < clip.length - 1e-5f || !Still(clip)) {
				return;
			}
			if (clip.loop) {
				m_Time = clip.length > 0f ? to % clip.length : 0f;
			}
			else {
				m_Playing = null;
			}
			if (clip.endEvent != null) {
				gameObject.SendMessage(clip.endEvent);
			}
		}

		bool Still(Clip clip) { return ReferenceEquals(m_Playing, clip) && isActiveAndEnabled; }
	}
}
