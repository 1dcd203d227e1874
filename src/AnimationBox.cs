using System.Collections.Generic;

/// <summary>
/// The animations' frames by name; each screen starts with none loaded.
/// </summary>
public static class AnimationBox {
	public static List<TextureList> animations = new List<TextureList>();

	public static void LoadAnimations() {
		animations = new List<TextureList>();
	}
}
