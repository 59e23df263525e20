using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays named sounds, each on its own channel (an AudioSource on this object) so it can be
/// checked and stopped by id. Clips given by name are loaded from Resources/Sounds/. The
/// controller lives across level loads; a level's sounds stop when the next level is loaded.
/// </summary>
public class AudioController : MonoBehaviour {
	public class Option {
		internal float? volume;
		internal bool? loop;
		internal bool? pauseable;
	}

	private class Channel {
		public AudioSource source;
		public bool pauseable;
		public bool paused;
	}

	private static AudioController instance;

	private Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

	public static AudioController get {
		get {
			if(instance == null) {
				instance = new GameObject("AudioController").AddComponent<AudioController>();
			}
			return instance;
		}
	}

	public static Option Volume(float volume) {
		Option option = new Option();
		option.volume = volume;
		return option;
	}

	public static Option Loop(bool loop) {
		Option option = new Option();
		option.loop = loop;
		return option;
	}

	public static Option Pauseable(bool pauseable) {
		Option option = new Option();
		option.pauseable = pauseable;
		return option;
	}

	public float masterVolume {
		get {
			return AudioListener.volume;
		}
		set {
			AudioListener.volume = value;
		}
	}

	public void PlaySound(string sound, params Option[] options) {
		PlaySound(sound, sound, options);
	}

	public void PlaySound(string id, string clipName, params Option[] options) {
		Play(id, LoadClip(clipName), options);
	}

	public void PlaySound(AudioClip clip) {
		if(clip != null) {
			PlaySound(clip.name, clip);
		}
	}

	public void PlaySound(string id, AudioClip clip) {
		Play(id, clip, new Option[0]);
	}

	public void StopSound(string id) {
		Channel channel;
		if(channels.TryGetValue(id, out channel)) {
			channel.source.Stop();
			channel.paused = false;
		}
	}

	public bool IsPlaying(string id) {
		Channel channel;
		return channels.TryGetValue(id, out channel) && (channel.source.isPlaying || channel.paused);
	}

	public bool HasSound(string clipName) {
		return LoadClip(clipName) != null;
	}

	private AudioClip LoadClip(string clipName) {
		return Resources.Load("Sounds/" + clipName, typeof(AudioClip)) as AudioClip;
	}

	private void Play(string id, AudioClip clip, Option[] options) {
		if(clip == null) {
			return;
		}

		Channel channel;
		if(!channels.TryGetValue(id, out channel)) {
			channel = new Channel();
			channel.source = gameObject.AddComponent<AudioSource>();
			channels.Add(id, channel);
		}

		// Every play starts from the defaults, so options of an earlier sound on the channel do
		// not carry over.
		float volume = 1f;
		bool loop = false;
		bool pauseable = false;
		foreach(Option option in options) {
			volume = option.volume ?? volume;
			loop = option.loop ?? loop;
			pauseable = option.pauseable ?? pauseable;
		}

		channel.source.clip = clip;
		channel.source.volume = volume;
		channel.source.loop = loop;
		channel.pauseable = pauseable;
		channel.paused = false;
		channel.source.Play();
	}

	private void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	private void Update() {
		// A paused channel still counts as playing; Play resumes it where it was paused.
		bool gamePaused = Time.timeScale == 0f;
		foreach(Channel channel in channels.Values) {
			if(channel.pauseable && gamePaused && channel.source.isPlaying) {
				channel.source.Pause();
				channel.paused = true;
			}
			else if(channel.paused && !gamePaused) {
				channel.source.Play();
				channel.paused = false;
			}
		}
	}

	private void OnLevelWasLoaded(int level) {
		foreach(string id in channels.Keys) {
			StopSound(id);
		}
	}
}
