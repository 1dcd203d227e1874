using System.Collections.Generic;
using UnityEngine;
using Actions;

/// <summary>
/// The start of the game and its heartbeat. On start it sets up what the first scene holds (the main
/// camera, the audio, the scene passage and the stars particles, all kept across scenes) and opens
/// the main menu. Each frame it hands the mouse to GameController, fires the timers and runs the
/// screen's toUpdate; each fixed step it runs the keyed fixed updatables and toFixedUpdate.
/// </summary>
public class UpdateController : MonoBehaviour {
	public static UpdateController instance;
	public static VoidFloat toUpdate;
	public static VoidFloat toFixedUpdate;
	public static float timeSinceLevelLoad;

	public GameObject starsParticles;

	private static Dictionary<string, VoidFloat> fixedUpdatables = new Dictionary<string, VoidFloat>();
	private static List<KeyValuePair<float, VoidVoid>> timers = new List<KeyValuePair<float, VoidVoid>>();
	private static int timersStopped;

	void Start() {
		instance = this;
		DontDestroyOnLoad(gameObject);

		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.AddComponent<Camera>().orthographic = true;
		mainCamera.transform.position = new Vector3(0, GUIController.layer + 20, 0);
		mainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		DontDestroyOnLoad(mainCamera);
		DontDestroyOnLoad(new GameObject("AudioController").AddComponent<AudioController>());
		starsParticles = new GameObject("StarsParticles");
		DontDestroyOnLoad(starsParticles);

		new ScenePassageController();
		ScenePassageController.instance.LoadScene<MainMenuController>((a) => { a(); });
	}

	void Update() {
		timeSinceLevelLoad += Time.deltaTime;
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if (Input.GetMouseButtonDown(0))
			GameController.OnButtonDown(mousePosition);
		if (Input.GetMouseButton(0))
			GameController.OnOver(mousePosition);
		if (Input.GetMouseButtonUp(0)) {
			GameController.OnClick(mousePosition);
			GameController.OnButtonUp(mousePosition);
		}

		// Timers due now fire in the order they were set; one set meanwhile waits for the next frame.
		int stopped = timersStopped;
		List<KeyValuePair<float, VoidVoid>> due = timers.FindAll((timer) => timer.Key <= timeSinceLevelLoad);
		timers.RemoveAll((timer) => timer.Key <= timeSinceLevelLoad);
		foreach (KeyValuePair<float, VoidVoid> timer in due) {
			if (stopped != timersStopped)
				break;
			timer.Value();
		}

		if (toUpdate != null)
			toUpdate(Time.deltaTime);
	}

	void FixedUpdate() {
		// Updatables may add and remove others, themselves too, while the pass runs.
		foreach (string key in new List<string>(fixedUpdatables.Keys)) {
			VoidFloat onFixedUpdate;
			if (fixedUpdatables.TryGetValue(key, out onFixedUpdate))
				onFixedUpdate(Time.fixedDeltaTime);
		}
		if (toFixedUpdate != null)
			toFixedUpdate(Time.fixedDeltaTime);
	}

	public static void AddFixedUpdatable(string key, VoidFloat onFixedUpdate) {
		fixedUpdatables[key] = onFixedUpdate;
	}
	public static void RemoveFixedUpdatable(string key) {
		fixedUpdatables.Remove(key);
	}
	/// <summary>
	/// Runs action after delay seconds; 0 is the next frame.
	/// </summary>
	public static void Timer(float delay, VoidVoid action) {
		timers.Add(new KeyValuePair<float, VoidVoid>(timeSinceLevelLoad + delay, action));
	}
	public static void StopAllTimers() {
		timers.Clear();
		timersStopped++;
	}
	/// <summary>
	/// A new scene starts with no hooks, updatables or timers of the old one.
	/// </summary>
	public static void ClearScene() {
		toUpdate = null;
		toFixedUpdate = null;
		fixedUpdatables.Clear();
		StopAllTimers();
		timeSinceLevelLoad = 0;
	}
}
