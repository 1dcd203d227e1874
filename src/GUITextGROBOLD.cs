using UnityEngine;

/// <summary>
/// A text in the Grobold font.
/// </summary>
public class GUITextGROBOLD : GUIText {
	public GUITextGROBOLD(string text, float layer, Vector2 positionInMeters, Vector2 sizeInMeters, FontName font, bool useScale, TextAnchor anchor = TextAnchor.MiddleCenter) : base(text, layer, positionInMeters, sizeInMeters, font, useScale, anchor) {
		SetFont("GROBOLD", anchor, false);
	}
}
