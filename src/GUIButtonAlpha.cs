/// <summary>
/// A button drawn with its colour's alpha.
/// </summary>
public class GUIButtonAlpha : GUIButton {
	public GUIButtonAlpha() : base(true) {
	}
}
