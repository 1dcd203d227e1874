using UnityEngine;

/// <summary>
/// An image drawn with its colour's alpha, as the dimming overlays are; a clickable one is no button,
/// so it swallows the taps meant for what it covers.
/// </summary>
public class GUIImageAlpha : GUIImage {
	public GUIImageAlpha(bool useScale) : base(true) {
		this.useScale = useScale;
	}
	public GUIImageAlpha(string texturePath, float layer, Vector2 positionInMeters, Vector2 sizeInMeters, bool useScale = false, bool isClickable = false) : base(texturePath, layer, positionInMeters, sizeInMeters, useScale) {
		this.isClickable = isClickable;
	}
}
