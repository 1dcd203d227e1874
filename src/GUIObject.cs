using UnityEngine;

/// <summary>
/// One quad of the GUI plane. positionInMeters is the (x, z) of its transform and layer its height
/// above GUIController.layer, so a higher layer draws on top and takes taps first. A negative size
/// component is that multiple of the texture's own size (50 pixels a metre).
/// </summary>
public class GUIObject {
	public const float pixelsInMeter = 50f;

	public GameObject gameObject { get; set; }
	/// <summary>
	/// Pixel sizes follow the view's width instead of 50 pixels a metre.
	/// </summary>
	public bool useScale;

	private float _layer;
	private float _rotation;
	private Vector2 askedSize;
	private float? _left, _top, _right, _bottom;
	private Vector2 _sizeInPixels;
	private bool isInPixels;

	public GUIObject(bool make = true) {
		if (make)
			gameObject = Make();
	}
	protected virtual GameObject Make() {
		GameObject quad = new GameObject(GetType().Name);
		quad.transform.rotation = Quaternion.Euler(90, 0, 0);
		quad.AddComponent<Renderer>();
		quad.AddComponent<BoxCollider>().enabled = false;
		return quad;
	}
	protected void Place(string texturePath, float layer, Vector2 position, Vector2 size, bool useScale) {
		this.useScale = useScale;
		this.layer = layer;
		if (texturePath != null)
			textureName = texturePath;
		sizeInMeters = size;
		positionInMeters = position;
	}
	protected void Place(string texturePath, float? left, float? top, float? right, float? bottom, Vector2 sizeInPixels, float layer, bool useScale) {
		this.useScale = useScale;
		this.layer = layer;
		if (texturePath != null)
			textureName = texturePath;
		_left = left;
		_top = top;
		_right = right;
		_bottom = bottom;
		_sizeInPixels = sizeInPixels;
		PlaceInPixels();
	}

	public float layer {
		get { return _layer; }
		set {
			_layer = value;
			Vector3 position = gameObject.transform.position;
			gameObject.transform.position = new Vector3(position.x, GUIController.layer + _layer, position.z);
		}
	}
	public Vector2 positionInMeters {
		get { return new Vector2(gameObject.transform.position.x, gameObject.transform.position.z); }
		set { gameObject.transform.position = new Vector3(value.x, GUIController.layer + _layer, value.y); }
	}
	public Vector2 sizeInMeters {
		get { return new Vector2(gameObject.transform.localScale.x, gameObject.transform.localScale.y); }
		set {
			askedSize = value;
			Resize();
		}
	}
	private void Resize() {
		Renderer renderer = gameObject.GetComponent<Renderer>();
		Texture texture = (renderer == null ? null : renderer.material.mainTexture);
		Vector2 size = askedSize;
		if (size.x < 0)
			size.x *= -(texture == null ? 0 : texture.width) / pixelsInMeter;
		if (size.y < 0)
			size.y *= -(texture == null ? 0 : texture.height) / pixelsInMeter;
		gameObject.transform.localScale = new Vector3(size.x, size.y, 1);
	}
	/// <summary>
	/// Degrees, counterclockwise on the screen.
	/// </summary>
	public float rotation {
		get { return _rotation; }
		set {
			_rotation = value;
			gameObject.transform.rotation = Quaternion.Euler(90, -_rotation, 0);
		}
	}
	public Texture texture {
		set {
			gameObject.GetComponent<Renderer>().material.mainTexture = value;
			if (askedSize.x < 0 || askedSize.y < 0)
				Resize();
		}
	}
	public string textureName {
		set { texture = ResourcesController.Load(value) as Texture; }
	}
	public virtual Color color {
		set { gameObject.GetComponent<Renderer>().material.color = value; }
	}
	public bool isClickable {
		set { gameObject.GetComponent<BoxCollider>().enabled = value; }
	}
	public bool isStatic {
		set { gameObject.isStatic = value; }
	}

	#region Pixels
	// Distances of the centre from the screen's edges in reference pixels: such an object keeps its
	// place on the screen, GUIController moves it again whenever the camera moves.
	public float? left { set { _left = value; PlaceInPixels(); } }
	public float? top { set { _top = value; PlaceInPixels(); } }
	public float? right { set { _right = value; PlaceInPixels(); } }
	public float? bottom { set { _bottom = value; PlaceInPixels(); } }
	public Vector2 sizeInPixels { set { _sizeInPixels = value; PlaceInPixels(); } }

	public void PlaceInPixels() {
		if (!isInPixels) {
			isInPixels = true;
			GUIController.AddInPixels(this);
		}
		float metersInPixel = CameraController.widthInMeters / Screen.width;
		sizeInMeters = _sizeInPixels * (useScale ? metersInPixel : 1 / pixelsInMeter);
		Vector2 camera = CameraController.cameraPosition;
		float x = camera.x, y = camera.y;
		if (_left != null)
			x = camera.x - CameraController.widthInMeters / 2 + _left.Value * metersInPixel;
		else if (_right != null)
			x = camera.x + CameraController.widthInMeters / 2 - _right.Value * metersInPixel;
		if (_top != null)
			y = camera.y + CameraController.heightInMeters / 2 - _top.Value * metersInPixel;
		else if (_bottom != null)
			y = camera.y - CameraController.heightInMeters / 2 + _bottom.Value * metersInPixel;
		positionInMeters = new Vector2(x, y);
	}
	#endregion

	public virtual void Destroy() {
		GUIController.Remove(gameObject, this as GUIButton);
		Object.Destroy(gameObject);
	}
}
