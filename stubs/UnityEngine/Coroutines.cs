// Stand-in for Unity's coroutine machinery: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine,
// CustomYieldInstruction, AsyncOperation, and the runner that resumes coroutines in the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
		internal bool m_Done;
		internal Coroutine() { }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// In this stub isDone is always true unless a subclass overrides it, so a coroutine that
		/// yields a plain AsyncOperation resumes at the next coroutine step; in Unity, isDone
		/// reports whether the underlying load or request has finished.
		/// </summary>
		public virtual bool isDone { get { return true; } }
	}

	internal static class Coroutines
	{
		enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine, Operation }

		sealed class State
		{
			public Coroutine coroutine;
			public Wait wait;
			public int frame;
			public double resumeAt;
			public Coroutine waitFor;
			public AsyncOperation operation;
		}

		static readonly List<State> s_Running = new List<State>();

		internal static void Clear() { s_Running.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null || owner.m_Destroyed) {
				return null;
			}
			if (!owner.m_GameObject.activeInHierarchy) {
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine { m_Owner = owner, m_Routine = routine };
			coroutine.m_Stack.Add(routine);
			var state = new State { coroutine = coroutine };
			s_Running.Add(state);
			Advance(state);
			return coroutine;
		}

		internal static void Stop(Coroutine coroutine)
		{
			if (coroutine != null) {
				coroutine.m_Done = true;
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (State s in s_Running) {
				if (ReferenceEquals(s.coroutine.m_Owner, owner) && ReferenceEquals(s.coroutine.m_Routine, routine)) {
					s.coroutine.m_Done = true;
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (State s in s_Running) {
				if (ReferenceEquals(s.coroutine.m_Owner, owner)) {
					s.coroutine.m_Done = true;
				}
			}
		}

		// Runs the coroutine until it waits for something or ends.
		static void Advance(State s)
		{
			Coroutine c = s.coroutine;
			while (!c.m_Done) {
				IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
				bool moved;
				try {
					moved = top.MoveNext();
				}
				catch (Exception e) {
					Engine.Report(e);
					c.m_Done = true;
					return;
				}
				if (c.m_Done) {
					return;
				}
				if (!moved) {
					c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
					if (c.m_Stack.Count == 0) {
						c.m_Done = true;
						ResumeWaiters(c);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator child) {
					c.m_Stack.Add(child);
					continue;
				}
				s.frame = Engine.FrameIndex;
				if (current is Coroutine other) {
					if (other.m_Done) {
						continue;
					}
					s.wait = Wait.Coroutine;
					s.waitFor = other;
				}
				else if (current is WaitForSeconds seconds) {
					s.wait = Wait.Seconds;
					s.resumeAt = Engine.Now + seconds.m_Seconds;
				}
				else if (current is WaitForEndOfFrame) {
					s.wait = Wait.EndOfFrame;
					s.frame = Engine.InFrame && !Engine.InEndOfFrame ? Engine.FrameIndex : Engine.FrameIndex + 1;
				}
				else if (current is AsyncOperation operation) {
					s.wait = Wait.Operation;
					s.operation = operation;
				}
				else {
					s.wait = Wait.NextFrame;
				}
				return;
			}
		}

		static void ResumeWaiters(Coroutine finished)
		{
			foreach (State s in s_Running.ToArray()) {
				if (!s.coroutine.m_Done && s.wait == Wait.Coroutine && ReferenceEquals(s.waitFor, finished)) {
					s.waitFor = null;
					Advance(s);
				}
			}
		}

		static bool Ready(State s)
		{
			switch (s.wait) {
				case Wait.NextFrame:
					return Engine.FrameIndex > s.frame;
				case Wait.Seconds:
					return Engine.FrameIndex > s.frame && Engine.Now >= s.resumeAt - 1e-5;
				case Wait.Coroutine:
					return s.waitFor == null || s.waitFor.m_Done;
				case Wait.Operation:
					return s.operation.isDone;
				default:
					return false;
			}
		}

		// The coroutine step of the frame (endOfFrame: the WaitForEndOfFrame step).
		internal static void RunPhase(bool endOfFrame)
		{
			s_Running.RemoveAll(s => s.coroutine.m_Done);
			foreach (State s in s_Running.ToArray()) {
				if (s.coroutine.m_Done) {
					continue;
				}
				bool ready = endOfFrame
					? s.wait == Wait.EndOfFrame && Engine.FrameIndex >= s.frame
					: s.wait != Wait.EndOfFrame && Ready(s);
				if (ready) {
					Advance(s);
				}
			}
		}

		// Deactivation or destruction: the behaviours' coroutines end.
		internal static void StopOwnedBy(GameObject go)
		{
			foreach (State s in s_Running) {
				if (ReferenceEquals(s.coroutine.m_Owner.m_GameObject, go)) {
					s.coroutine.m_Done = true;
				}
			}
		}
	}
}
