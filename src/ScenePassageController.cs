using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Actions;

/// <summary>
/// Changes screens: the old screen cleans up and then calls on, the scene is loaded anew as Unity
/// does (its objects go, the kept ones stay), and a new T builds the next screen.
/// </summary>
public class ScenePassageController {
	public static ScenePassageController instance;

	public ScenePassageController() {
		instance = this;
	}

	public void LoadScene<T>(Action<VoidVoid> onUnload) where T : new() {
		onUnload(() => {
			SceneManager.LoadScene(typeof(T).Name);
			UpdateController.ClearScene();
			CameraController.cameraPosition = new Vector2(0, 0);
			new T();
		});
	}
}
