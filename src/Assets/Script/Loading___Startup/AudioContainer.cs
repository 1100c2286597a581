using UnityEngine;
using System.Collections.Generic;

// Audio clips and music by name. The game ships no audio: each name asked for gets a blank clip of that
// name, made once and kept.
public class AudioContainer
{
	static private Dictionary<string, AudioClip> _sounds = new Dictionary<string, AudioClip>();
	static private Dictionary<string, AudioClip> _music = new Dictionary<string, AudioClip>();

	static public AudioClip getAudioClip(string name)
	{
		return getClip(_sounds, name);
	}

	static public AudioClip getMusic(string name)
	{
		return getClip(_music, name);
	}

	static private AudioClip getClip(Dictionary<string, AudioClip> clips, string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}

		AudioClip clip;
		if (!clips.TryGetValue(name, out clip) || clip == null)
		{
			clip = AudioClip.Create(name, 1, 1, 44100, false);
			clips[name] = clip;
		}
		return clip;
	}
}
