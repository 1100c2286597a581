// Stand-in for UnityEngine (the Unity engine): AudioClip, AudioSource and AudioListener - their state only, no sound device. Not the real engine.
using System;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		// Seconds.
		public float length { get; internal set; }

		// A silent clip of lengthSamples samples a channel at frequency samples a second.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public sealed class AudioSource : Behaviour, IEngineTick {
		AudioClip m_Clip;
		float m_Volume = 1f;
		float m_Pitch = 1f;
		bool m_Loop;
		bool m_PlayOnAwake = true;
		[NonSerialized] bool m_IsPlaying;
		[NonSerialized] float m_Time;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get { return m_IsPlaying; } }

		public void Play() {
			if ((object)m_Clip == null)
				return;
			m_IsPlaying = true;
			m_Time = 0f;
		}

		public void Stop() {
			m_IsPlaying = false;
			m_Time = 0f;
		}

		// A clip played over the source's own: a sound and nothing else, which this player has no device for.
		public void PlayOneShot(AudioClip clip) { }

		internal override void OnEngineAwake() {
			if (m_PlayOnAwake && enabled)
				Play();
		}

		void IEngineTick.Tick(float deltaTime) {
			if (!m_IsPlaying || AudioListener.pause)
				return;
			m_Time += deltaTime * Math.Abs(m_Pitch);
			float length = (object)m_Clip != null ? m_Clip.length : 0f;
			if (m_Time >= length) {
				if (m_Loop && length > 0f)
					m_Time %= length;
				else if (!m_Loop)
					Stop();
			}
		}
	}

	public static class AudioListener {
		// Pauses every source (their time stands still).
		public static bool pause { get; set; }
	}
}
