using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of letter tiles: a letter that leaves the board is hidden and handed out again.
/// </summary>
public class GamePullController {
	private static List<GameObject> pool = new List<GameObject>();

	public GamePullController() {
		pool = new List<GameObject>();
	}

	/// <summary>
	/// A tile is a clickable quad showing one cell of an 8x8 letter atlas.
	/// </summary>
	public static GameObject CreateLetter() {
		if (pool.Count > 0) {
			GameObject pooled = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			pooled.SetActive(true);
			return pooled;
		}
		GameObject letter = new GameObject("GUIButtonLetter");
		letter.transform.rotation = Quaternion.Euler(90, 0, 0);
		letter.AddComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(0.125f, 0.125f));
		letter.AddComponent<BoxCollider>();
		return letter;
	}
	public static void DestroyLetter(GameObject letter) {
		if (letter == null)
			return;
		letter.SetActive(false);
		pool.Add(letter);
	}
	public static void Destroy() {
		foreach (GameObject letter in pool)
			Object.Destroy(letter);
		pool.Clear();
	}
}
