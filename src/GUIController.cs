using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's registry of buttons. GameController's raycasts hand it the game object under the
/// finger, and it runs that button's handlers; the pressed button is remembered until the finger
/// goes up. It also moves the pixel-placed objects whenever the camera moves.
/// </summary>
public class GUIController {
	private static Dictionary<GameObject, GUIButton> buttons = new Dictionary<GameObject, GUIButton>();
	private static List<GUIObject> inPixels = new List<GUIObject>();
	private static GUIButton pressed;

	/// <summary>
	/// Height of the GUI plane; objects lie at this height plus their layer.
	/// </summary>
	public static float layer {
		get { return 0f; }
	}

	public GUIController() {
		buttons = new Dictionary<GameObject, GUIButton>();
		inPixels = new List<GUIObject>();
		pressed = null;
	}

	public static void Add(GameObject gameObject, GUIButton button) {
		buttons[gameObject] = button;
	}
	public static void Remove(GameObject gameObject, GUIButton button) {
		GUIButton registered;
		if (gameObject != null && buttons.TryGetValue(gameObject, out registered) && registered == button)
			buttons.Remove(gameObject);
	}
	public static void AddInPixels(GUIObject guiObject) {
		inPixels.Add(guiObject);
	}
	public static void FollowCamera() {
		foreach (GUIObject guiObject in inPixels)
			if (guiObject.gameObject)
				guiObject.PlaceInPixels();
	}

	public static void OnButtonDown(GameObject hit) {
		if (!buttons.TryGetValue(hit, out pressed))
			return;
		if (pressed.OnButtonDown != null)
			pressed.OnButtonDown();
		if (pressed.OnButtonDownOver != null)
			pressed.OnButtonDownOver();
	}
	public static void OnOver(GameObject hit) {
		GUIButton button;
		if (pressed != null && buttons.TryGetValue(hit, out button) && button.OnButtonDownOver != null)
			button.OnButtonDownOver();
	}
	public static void OnClick(GameObject hit) {
		GUIButton button;
		if (pressed != null && buttons.TryGetValue(hit, out button) && button == pressed && button.OnClick != null)
			button.OnClick();
	}
	public static void OnButtonUp() {
		GUIButton button = pressed;
		pressed = null;
		if (button != null && button.OnButtonUp != null)
			button.OnButtonUp();
	}
}
