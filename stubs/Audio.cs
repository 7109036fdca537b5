// Stand-in for the engine's audio: it plays nothing, and writes one line for each sound.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("Sound: " + clip.name); }
	}
}
