// Stand-in for UnityEngine (the Unity engine): Animation, AnimationState and AnimationClip - which clip plays and for how long, nothing drawn. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode {
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationClip : Object {
		// Seconds the clip lasts (a blank clip: one second).
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState {
		internal Animation m_Animation;
		internal AnimationClip m_Clip;

		public string name { get; internal set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return m_Clip.length; } }

		internal AnimationState() {
			speed = 1f;
		}

		internal WrapMode EffectiveWrap {
			get {
				if (wrapMode != WrapMode.Default)
					return wrapMode;
				if (m_Clip.wrapMode != WrapMode.Default)
					return m_Clip.wrapMode;
				return m_Animation.wrapMode;
			}
		}
	}

	public sealed class Animation : Behaviour, IEngineTick, IEnumerable {
		AnimationClip m_Clip;
		WrapMode m_WrapMode;
		[NonSerialized] Dictionary<string, AnimationState> m_States;

		// The default clip, played when the object wakes.
		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		Dictionary<string, AnimationState> States {
			get {
				if (m_States == null)
					m_States = new Dictionary<string, AnimationState>();
				return m_States;
			}
		}

		// The state of the clip of that name; a name with no clip behind it gets a blank one-second clip.
		AnimationState State(string name) {
			if (name == null)
				return null;
			AnimationState s;
			if (!States.TryGetValue(name, out s)) {
				AnimationClip found = m_Clip != null && m_Clip.name == name ? m_Clip : null;
				if (found == null) {
					found = new AnimationClip();
					found.name = name;
				}
				s = new AnimationState();
				s.m_Animation = this;
				s.m_Clip = found;
				s.name = name;
				States[name] = s;
			}
			return s;
		}

		public AnimationState this[string name] {
			get { return State(name); }
		}

		// Its states, as `foreach (AnimationState s in animation)` walks them.
		public IEnumerator GetEnumerator() {
			return new List<AnimationState>(States.Values).GetEnumerator();
		}

		public bool IsPlaying(string name) {
			AnimationState s;
			return name != null && States.TryGetValue(name, out s) && s.enabled;
		}

		// Stops the others; a clip that is already playing goes on without rewinding.
		public bool Play(string animation) {
			AnimationState target = State(animation);
			if (target == null)
				return false;
			foreach (AnimationState s in States.Values)
				if (s != target)
					StopState(s);
			target.enabled = true;
			return true;
		}

		// No blending here: the clip takes over at once.
		public void CrossFade(string animation) {
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength) {
			Play(animation);
		}

		public void Stop() {
			foreach (AnimationState s in States.Values)
				StopState(s);
		}

		static void StopState(AnimationState s) {
			s.enabled = false;
			s.time = 0f;
		}

		internal override void OnEngineAwake() {
			if (m_Clip != null && enabled)
				Play(m_Clip.name);
		}

		void IEngineTick.Tick(float deltaTime) {
			if (m_States == null)
				return;
			foreach (AnimationState s in new List<AnimationState>(m_States.Values)) {
				if (!s.enabled)
					continue;
				s.time += deltaTime * s.speed;
				WrapMode wrap = s.EffectiveWrap;
				if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong || wrap == WrapMode.ClampForever)
					continue;
				if ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f))
					StopState(s);
			}
		}
	}
}
