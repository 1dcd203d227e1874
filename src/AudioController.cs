using UnityEngine;

/// <summary>
/// Plays the game's sounds, each on a game object of its own playing Resources/Sounds/name. Music
/// always plays, muted while Settings.music is off, and is kept across scenes; other sounds play when
/// Settings.sounds is on and go when they end.
/// </summary>
public class AudioController : MonoBehaviour {
	public static AudioController instance;

	void Awake() {
		instance = this;
	}

	public GameObject CreateAudio(string name, bool loop = false, bool isMusic = false) {
		GameObject audio = new GameObject("Audio" + name);
		AudioSource source = audio.AddComponent<AudioSource>();
		source.clip = ResourcesController.Load("Sounds/" + name) as AudioClip;
		source.loop = loop;
		source.mute = isMusic && !Settings.music;
		if (isMusic || Settings.sounds)
			source.Play();
		if (isMusic)
			DontDestroyOnLoad(audio);
		if (!loop)
			Destroy(audio, source.clip.length);
		return audio;
	}
	/// <summary>
	/// Mutes or unmutes the music there is (only music loops), so turning it on brings back what the
	/// screen plays and not what it paused.
	/// </summary>
	public void MuteMusic(bool mute) {
		foreach (AudioSource source in FindObjectsOfType<AudioSource>())
			if (source.loop)
				source.mute = mute;
	}
	public void PauseAudio(GameObject audio) {
		audio.GetComponent<AudioSource>().Pause();
	}
	public void RemoveAudio(GameObject audio) {
		Destroy(audio);
	}
}
