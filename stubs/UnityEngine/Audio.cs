// Stand-in for the Unity engine: audio (AudioClip, AudioSource, AudioListener, AudioReverbFilter, AudioSettings) and the per-frame software mixer.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class AudioSettings
	{
		public static int outputSampleRate
		{
			get { return AudioListener.OutputRate; }
		}
	}

	// Sample data held in memory: frames of interleaved channels, values -1..1.
	public class AudioClip : Object
	{
		internal float[] data;
		int _samples;
		int _channels;
		internal int frequency;

		public int samples { get { return _samples; } }
		public int channels { get { return _channels; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (lengthSamples < 0 || channels < 1 || frequency < 1)
				throw new ArgumentException("AudioClip.Create: bad length, channel count or frequency");
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip._samples = lengthSamples;
			clip._channels = channels;
			clip.frequency = frequency;
			clip.data = new float[lengthSamples * channels];
			return clip;
		}

		// Writes data (interleaved) from sample frame offsetSamples on; past the end it wraps to the start.
		public bool SetData(float[] data, int offsetSamples)
		{
			if (this.data.Length == 0)
				return false;
			int start = offsetSamples * _channels;
			for (int i = 0; i < data.Length; i++)
				this.data[Wrap(start + i)] = data[i];
			return true;
		}

		int Wrap(int i)
		{
			i %= data.Length;
			return i < 0 ? i + data.Length : i;
		}
	}

	public class AudioSource : Behaviour
	{
		// One sound in progress: position in sample frames of the clip.
		internal class Voice
		{
			public AudioClip clip;
			public double position;
		}

		internal List<Voice> voices = new List<Voice>();

		// Plays clip on top of whatever this source is already playing.
		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null)
				return;
			voices.Add(new Voice { clip = clip, position = 0 });
		}

		// Adds this source's voices into out (interleaved stereo, frames frames) and advances them.
		internal void MixInto(float[] output, int frames, int outputRate)
		{
			for (int vi = voices.Count - 1; vi >= 0; vi--)
			{
				Voice v = voices[vi];
				AudioClip c = v.clip;
				int ch = c.channels;
				double step = (double)c.frequency / outputRate;
				bool finished = c.samples == 0;
				for (int i = 0; i < frames && !finished; i++)
				{
					int frame = (int)v.position;
					if (frame >= c.samples)
					{
						finished = true;
						break;
					}
					// Linear interpolation between this frame and the next one.
					float t = (float)(v.position - frame);
					int next = frame + 1 < c.samples ? frame + 1 : frame;
					float left = c.data[frame * ch] + (c.data[next * ch] - c.data[frame * ch]) * t;
					float right = left;
					if (ch > 1)
						right = c.data[frame * ch + 1] + (c.data[next * ch + 1] - c.data[frame * ch + 1]) * t;
					output[i * 2] += left;
					output[i * 2 + 1] += right;
					v.position += step;
				}
				if (finished || v.position >= c.samples)
					voices.RemoveAt(vi);
			}
		}
	}

	public class AudioListener : Behaviour
	{
		internal const int OutputRate = 44100;
		internal const int OutputChannels = 2;

		static Dictionary<Type, MethodInfo> filterMethods = new Dictionary<Type, MethodInfo>();

		// Called by the frame loop once a frame: mixes round(deltaTime * 44100) stereo frames from every
		// playing AudioSource on an active object and hands them to OnAudioFilterRead(float[], int)
		// on the objects that hold an enabled AudioListener. There is no sound device: the listener
		// scripts (for example a recorder) are where the sound goes.
		internal static void MixFrame(float deltaTime)
		{
			int frames = (int)Math.Round(deltaTime * OutputRate);
			if (frames <= 0)
				return;
			float[] buffer = new float[frames * OutputChannels];
			List<GameObject> objects = new List<GameObject>(GameObject.all);
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component comp in go.components.ToArray())
				{
					AudioSource source = comp as AudioSource;
					if (source != null && source.enabled)
						source.MixInto(buffer, frames, OutputRate);
				}
			}
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy || !HasEnabledListener(go))
					continue;
				foreach (Component comp in go.components.ToArray())
				{
					Behaviour behaviour = comp as Behaviour;
					if (behaviour != null && !behaviour.enabled)
						continue;
					MethodInfo method = FindFilterMethod(comp.GetType());
					if (method != null)
						method.Invoke(comp, new object[] { buffer, OutputChannels });
				}
			}
		}

		static bool HasEnabledListener(GameObject go)
		{
			foreach (Component comp in go.components)
			{
				AudioListener listener = comp as AudioListener;
				if (listener != null && listener.enabled)
					return true;
			}
			return false;
		}

		// OnAudioFilterRead(float[] data, int channels), public or not, declared on the type or a base.
		static MethodInfo FindFilterMethod(Type type)
		{
			MethodInfo found;
			if (filterMethods.TryGetValue(type, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethod("OnAudioFilterRead", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, new Type[] { typeof(float[]), typeof(int) }, null);
			filterMethods[type] = found;
			return found;
		}
	}

	public class AudioReverbFilter : Behaviour
	{
	}
}
