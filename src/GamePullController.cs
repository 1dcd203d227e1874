using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of letter tiles: a letter that leaves the board is hidden and handed out again.
/// </summary>
public class GamePullController {
	private static List<GameObject> pull = new List<GameObject>();

	public GamePullController() {
		pull = new List<GameObject>();
	}

	/// <summary>
	/// A tile is a clickable quad showing one cell of an 8x8 letter atlas.
	/// </summary>
	public static GameObject CreateLetter() {
		if (pull.Count > 0) {
			GameObject pulled = pull[pull.Count - 1];
			pull.RemoveAt(pull.Count - 1);
			pulled.SetActive(true);
			return pulled;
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
		pull.Add(letter);
	}
	public static void Destroy() {
		foreach (GameObject letter in pull)
			Object.Destroy(letter);
		pull.Clear();
	}
}
