using UnityEngine;

/// <summary>
/// Sliding the camera with a finger. The area spans from -x.x to x.y across and from -y.x to y.y up;
/// a drag moves the camera by the pixels moved times frictionDelta, keeping the view inside the
/// area (a side smaller than the view stays centred on it). ReadOnly never moves the camera. Each
/// screen and pop-up makes its own, which becomes the instance.
/// </summary>
public class SlideController {
	public enum Mode {
		ReadOnly, Slide
	}
	public static SlideController instance;
	public static float frictionDelta;

	private Vector2 horizontal;
	private Vector2 vertical;
	private Mode mode;
	private bool isDragging;
	private Vector2 lastMousePosition;

	public SlideController(float width, float height, Mode _mode, int n) : this(new Vector2(width / 2, width / 2), new Vector2(height / 2, height / 2), _mode, n) {
	}
	public SlideController(Vector2 x, Vector2 y, Mode _mode, int n) {
		horizontal = x;
		vertical = y;
		mode = _mode;
		instance = this;
	}

	public void Update(float deltaTime) {
		if (mode == Mode.ReadOnly)
			return;
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if (Input.GetMouseButton(0)) {
			if (isDragging) {
				Vector2 position = CameraController.cameraPosition - (mousePosition - lastMousePosition) * frictionDelta;
				CameraController.cameraPosition = new Vector2(
					Inside(position.x, CameraController.widthInMeters, -horizontal.x, horizontal.y),
					Inside(position.y, CameraController.heightInMeters, -vertical.x, vertical.y));
			}
			isDragging = true;
			lastMousePosition = mousePosition;
		} else
			isDragging = false;
	}
	private static float Inside(float position, float view, float from, float to) {
		if (to - from <= view)
			return (from + to) / 2;
		return Mathf.Min(Mathf.Max(position, from + view / 2), to - view / 2);
	}
}
