using UnityEngine;

/// <summary>
/// A lightning image stretched from one point to another for a while.
/// </summary>
public static class LightningController {
	public static void Attack(Vector2 from, Vector2 to, float layer, float time) {
		GUIImage lightning = new GUIImage("Textures/Interface/Gameplay/Lightning", layer, (from + to) / 2, new Vector2(Vector2.Distance(from, to), -1));
		lightning.rotation = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
		UpdateController.Timer(time, lightning.Destroy);
	}
}
