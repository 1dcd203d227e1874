using UnityEngine;

/// <summary>
/// Plays the game's sounds, each on a game object of its own playing Resources/Sounds/name. Music
/// plays when Settings.music is on and is kept across scenes; other sounds play when Settings.sounds
/// is on and go when they end.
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
		if (isMusic ? Settings.music : Settings.sounds)
			source.Play();
		if (isMusic)
			DontDestroyOnLoad(audio);
		if (!loop)
			Destroy(audio, source.clip.length);
		return audio;
	}
	public void PauseAudio(GameObject audio) {
		audio.GetComponent<AudioSource>().Pause();
	}
	public void RemoveAudio(GameObject audio) {
		Destroy(audio);
	}
}
