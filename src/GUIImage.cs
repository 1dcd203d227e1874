/*
 * A plain textured quad, placed in metres or by distances from the screen's edges; it registers no
 * handlers, and Mirror flips its texture.
 */
using UnityEngine;

public class GUIImage : GUIObject {
	public GUIImage(bool make = true) : base(make) {
	}
	public GUIImage(string texturePath, float layer, Vector2 positionInMeters, Vector2 sizeInMeters, bool useScale = false) : base(true) {
		Place(texturePath, layer, positionInMeters, sizeInMeters, useScale);
	}
	public GUIImage(string texturePath, float? left, float? top, float? right, float? bottom, float widthInPixels, float heightInPixels, float layer, bool useScale = false) : base(true) {
		Place(texturePath, left, top, right, bottom, new Vector2(widthInPixels, heightInPixels), layer, useScale);
	}

	public void Mirror(bool horizontal, bool vertical) {
		Material material = gameObject.GetComponent<Renderer>().material;
		// Scale -1 with offset 1 maps each coordinate u to 1 - u, flipping that axis; false on an
		// axis restores it.
		material.mainTextureScale = new Vector2(horizontal ? -1 : 1, vertical ? -1 : 1);
		material.mainTextureOffset = new Vector2(horizontal ? 1 : 0, vertical ? 1 : 0);
	}
}
