// Stand-in for the Unity engine: audio sources, clips and animations that keep their state and report it by the clock (nothing is heard or moved), for running the game's scripts without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	/// <summary>Plays nothing; it reports playing from Play until the clip's length has passed (in real time) unless it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		[NonSerialized] float startedAt = -1;
		[NonSerialized] float pausedAt = -1;

		float now { get { return Time.realtimeSinceStartup; } }
		/// <summary>
		/// This time grows with the realtime clock times pitch and is never wrapped into the clip,
		/// so a looping source reports times past its length, unlike Unity, where time is the play
		/// position inside the clip.
		/// </summary>
		public float time
		{
			get { return startedAt < 0 ? 0 : ((pausedAt >= 0 ? pausedAt : now) - startedAt) * pitch; }
			set { startedAt = (pausedAt >= 0 ? pausedAt : now) - value / pitch; }
		}
		public bool isPlaying
		{
			get { return clip != null && startedAt >= 0 && pausedAt < 0 && (loop || time < clip.length); }
		}
		public void Play()
		{
			if(pausedAt >= 0 && startedAt >= 0)
				startedAt += now - pausedAt;
			else
				startedAt = now;
			pausedAt = -1;
		}
		public void Pause() { if(isPlaying) pausedAt = now; }
		public void Stop()
		{
			startedAt = -1;
			pausedAt = -1;
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public WrapMode wrapMode;
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
		public float length { get; private set; }
	}

	/// <summary>A clip's playing state; time runs with the game clock.</summary>
	public class AnimationState
	{
		float startTime;
		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public bool enabled;
		public float speed = 1;
		public float weight;
		public WrapMode wrapMode;
		public int layer;

		internal AnimationState(AnimationClip clip, string name, WrapMode wrapMode)
		{
			this.clip = clip;
			this.name = name;
			this.wrapMode = wrapMode;
		}
		public float length { get { return clip.length; } }
		/// <summary>
		/// This time is the elapsed game time multiplied by the current speed, so changing speed
		/// mid-play rescales time already played, whereas Unity applies speed only from then on.
		/// </summary>
		public float time
		{
			get { return enabled ? (Time.time - startTime) * speed : 0; }
			set { startTime = Time.time - value / (speed == 0 ? 1 : speed); }
		}
		internal bool playing
		{
			get { return enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		public WrapMode wrapMode;
		[NonSerialized] List<AnimationState> stateList;

		List<AnimationState> states
		{
			get
			{
				if(stateList == null)
				{
					stateList = clips.Where(c => c != null).Select(c => new AnimationState(c, c.name, c.wrapMode == WrapMode.Default ? wrapMode : c.wrapMode)).ToList();
					if(clip != null && !stateList.Any(s => s.clip == clip))
						stateList.Add(new AnimationState(clip, clip.name, wrapMode));
				}
				return stateList;
			}
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }


		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState state = this[name];
			if(state == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach(AnimationState s in states)
				if(s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
					s.enabled = false;
			state.enabled = true;
			state.weight = 1;
			state.time = 0;
			return true;
		}
		/// <summary>Switches to the named clip; one already playing keeps its time, as a fade into itself does.</summary>
		public void CrossFade(string name) { CrossFade(name, 0.3f); }
		public void CrossFade(string name, float fadeLength) { CrossFade(name, fadeLength, PlayMode.StopSameLayer); }
		/// <summary>
		/// fadeLength is ignored: the other states on the layer are disabled at once, where Unity
		/// fades their weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength, PlayMode mode)
		{
			AnimationState state = this[name];
			if(state != null && state.playing)
			{
				foreach(AnimationState s in states)
					if(s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
						s.enabled = false;
				return;
			}
			Play(name, mode);
		}
	}
}
