using UnityEngine;
using Actions;

/// <summary>
/// A quad that takes taps. GUIController runs its handlers: OnButtonDown on the press,
/// OnButtonDownOver when pressed and while a finger passes over it, OnClick when the press ends on it
/// and OnButtonUp when the press ends. A size left out is the texture's own.
/// </summary>
public class GUIButton : GUIObject {
	public VoidVoid OnClick;
	public VoidVoid OnButtonDown;
	public VoidVoid OnButtonUp;
	public VoidVoid OnButtonDownOver;
	public ObjectAnimation animation;

	public GUIButton(bool make = true) : base(make) {
		if (make)
			Register(null, null, null, null);
	}
	public GUIButton(string texturePath, float layer, Vector2 positionInMeters, Vector2 sizeInMeters = default(Vector2), bool useScale = false, VoidVoid onClick = null, VoidVoid onButtonDown = null, VoidVoid onButtonUp = null, VoidVoid onButtonDownOver = null) : base(true) {
		Place(texturePath, layer, positionInMeters, sizeInMeters == new Vector2(0, 0) ? new Vector2(-1, -1) : sizeInMeters, useScale);
		Register(onClick, onButtonDown, onButtonUp, onButtonDownOver);
	}
	public GUIButton(string texturePath, float? left, float? top, float? right, float? bottom, float widthInPixels, float heightInPixels, float layer = 0, bool useScale = false, VoidVoid onClick = null, VoidVoid onButtonDown = null, VoidVoid onButtonUp = null, VoidVoid onButtonDownOver = null) : base(true) {
		Place(texturePath, left, top, right, bottom, new Vector2(widthInPixels, heightInPixels), layer, useScale);
		Register(onClick, onButtonDown, onButtonUp, onButtonDownOver);
	}
	private void Register(VoidVoid onClick, VoidVoid onButtonDown, VoidVoid onButtonUp, VoidVoid onButtonDownOver) {
		OnClick = onClick;
		OnButtonDown = onButtonDown;
		OnButtonUp = onButtonUp;
		OnButtonDownOver = onButtonDownOver;
		isClickable = true;
		GUIController.Add(gameObject, this);
	}
}
