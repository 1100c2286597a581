// Stand-in for UnityEngine (the Unity engine): coroutines and what they wait on (null: a frame; WaitForSeconds on scaled time; WaitForFixedUpdate; WWW; a nested routine or Coroutine). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// A running coroutine; yield it to wait until it ends.
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal Coroutine m_Parent; // a coroutine that waits on this one

		// What the routine waits for.
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_ResumeTime;

		internal Coroutine() { }

		internal void Stop() {
			m_Done = true;
		}

		internal enum Phase { Update, FixedUpdate }

		internal bool IsReady(Phase phase) {
			if (m_Done)
				return false;
			object w = m_Wait;
			if (w is WaitForFixedUpdate)
				return phase == Phase.FixedUpdate;
			if (phase != Phase.Update)
				return false;
			if (w is Coroutine)
				return ((Coroutine)w).m_Done;
			if (w is WWW)
				return ((WWW)w).isDone;
			if (w is WaitForSeconds)
				return Time.frameCount > m_WaitFrame && Time.time >= m_ResumeTime;
			return Time.frameCount > m_WaitFrame;
		}

		// Runs the routine up to its next yield.
		internal void Advance() {
			if (m_Done)
				return;
			if (IsNull(m_Owner) || (object)m_Owner.m_GameObject == null || !m_Owner.m_GameObject.activeInHierarchy) {
				m_Done = true;
				return;
			}
			bool more;
			try {
				more = m_Routine.MoveNext();
			} catch (Exception e) {
				m_Done = true;
				Debug.LogException(e);
				return;
			}
			if (!more || m_Done) {
				m_Done = true;
				Scheduler.ResumeWaiters(this);
				return;
			}
			object current = m_Routine.Current;
			m_WaitFrame = Time.frameCount;
			if (current is WaitForSeconds)
				m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
			if (current is IEnumerator) {
				// A nested routine runs as a coroutine of its own; this one waits on it.
				Coroutine child = Scheduler.Start(m_Owner, (IEnumerator)current, null);
				child.m_Parent = this;
				current = child;
			}
			m_Wait = current;
		}

		static bool IsNull(Object o) { return Object.IsNull(o); }
	}

	// Every running coroutine, resumed by Engine.Step.
	internal static class Scheduler {
		internal static List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Routine = routine;
			c.m_MethodName = methodName;
			s_Running.Add(c);
			c.Advance(); // the first part runs at once
			return c;
		}

		internal static void Resume(Coroutine.Phase phase) {
			Coroutine[] snapshot = s_Running.ToArray();
			foreach (Coroutine c in snapshot)
				if (c.IsReady(phase))
					c.Advance();
			s_Running.RemoveAll(delegate(Coroutine c) { return c.m_Done; });
		}

		// A coroutine waiting on one that just ended goes on in the same frame.
		internal static void ResumeWaiters(Coroutine finished) {
			foreach (Coroutine c in s_Running.ToArray())
				if (!c.m_Done && ReferenceEquals(c.m_Wait, finished))
					c.Advance();
		}

		internal static void StopByName(MonoBehaviour owner, string methodName) {
			foreach (Coroutine c in s_Running)
				if (ReferenceEquals(c.m_Owner, owner) && c.m_MethodName == methodName)
					StopWithChildren(c);
		}

		internal static void StopAll(MonoBehaviour owner) {
			foreach (Coroutine c in s_Running)
				if (ReferenceEquals(c.m_Owner, owner))
					c.Stop();
		}

		static void StopWithChildren(Coroutine c) {
			c.Stop();
			foreach (Coroutine other in s_Running)
				if (ReferenceEquals(other.m_Parent, c))
					StopWithChildren(other);
		}

		internal static void Clear() {
			s_Running.Clear();
		}
	}
}
