using UnityEngine;

/// <summary>
/// The main camera looks down on the GUI plane; its view is widthInMeters wide and as tall as the
/// screen's ratio gives (21.6 m wide is 38.4 m tall on the 1080x1920 screen).
/// </summary>
public static class CameraController {
	private static float width = 21.6f;

	public static float widthInMeters {
		get { return width; }
	}
	public static float heightInMeters {
		get { return width * Screen.height / Screen.width; }
	}
	public static Vector2 cameraPosition {
		get { return new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.z); }
		set {
			Camera.main.transform.position = new Vector3(value.x, Camera.main.transform.position.y, value.y);
			GUIController.FollowCamera();
		}
	}

	/// <summary>
	/// toCentre puts the camera back over the origin.
	/// </summary>
	public static void ResizeCamera(float widthInMeters, bool toCentre = false) {
		width = widthInMeters;
		Camera.main.orthographicSize = heightInMeters / 2;
		cameraPosition = (toCentre ? new Vector2(0, 0) : cameraPosition);
	}
}
