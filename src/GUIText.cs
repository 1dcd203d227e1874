/*
 * Font, anchor and the translate flag are set before Place and the text, so the first text
 * assigned is already translated when asked; the pixel constructor always passes useScale as
 * false.
 */
using UnityEngine;

/// <summary>
/// A text (a TextMesh); its size is the size of a letter. When translate is set, every text given
/// goes through Settings.TranslateText in the chosen language.
/// </summary>
public class GUIText : GUIObject {
	/// <summary>
	/// Each name reaches the font through ToString, so renaming one changes the font asked for.
	/// </summary>
	public enum FontName {
		Font3, Font5, Font6
	}
	private bool translate;

	public GUIText(string text, float layer, Vector2 positionInMeters, Vector2 sizeInMeters, FontName font, bool useScale = false, TextAnchor anchor = TextAnchor.MiddleCenter, bool translate = false) : base(true) {
		SetFont(font.ToString(), anchor, translate);
		Place(null, layer, positionInMeters, sizeInMeters, useScale);
		this.text = text;
	}
	public GUIText(string text, float? left, float? top, float? right, float? bottom, Vector2 size, FontName font, float layer, TextAnchor anchor = TextAnchor.MiddleCenter, bool translate = false) : base(true) {
		SetFont(font.ToString(), anchor, translate);
		Place(null, left, top, right, bottom, size, layer, false);
		this.text = text;
	}
	/// <summary>
	/// A text carries a TextMesh instead of the quad's renderer and collider.
	/// </summary>
	protected override GameObject Make() {
		GameObject text = new GameObject(GetType().Name);
		text.transform.rotation = Quaternion.Euler(90, 0, 0);
		text.AddComponent<TextMesh>();
		return text;
	}
	protected void SetFont(string fontName, TextAnchor anchor, bool translate) {
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		textMesh.font = new Font(fontName);
		textMesh.anchor = anchor;
		this.translate = translate;
	}

	public string text {
		// Translation happens on each assignment; a text with no entry in the language shows
		// unchanged.
		set { gameObject.GetComponent<TextMesh>().text = translate ? Settings.TranslateText(value, true, Settings.language) : value; }
	}
	public override Color color {
		set { gameObject.GetComponent<TextMesh>().color = value; }
	}
}
