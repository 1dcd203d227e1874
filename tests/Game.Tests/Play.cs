using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does (stubs/Player/Program.cs) and drives it with frames, taps and
/// drags on screen pixels; finds what the screen shows by texture or text.
/// </summary>
static class Play {
	public static readonly string prefsPath = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs-" + Environment.ProcessId + ".txt");
	const float frame = 1f / 60;
	const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public static void Start(bool clearPrefs = true) {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineLoop.Reset();
		PlayerPrefs.path = prefsPath;
		if (clearPrefs)
			PlayerPrefs.DeleteAll();
		// A new process has no pop-up open and nothing queued, but the game's statics outlive a test.
		foreach (Type type in typeof(GameController).Assembly.GetTypes())
			if (type.GetField("instance", BindingFlags.Public | BindingFlags.Static) is FieldInfo f && f.FieldType == type)
				f.SetValue(null, null);
		Set(typeof(MenusController), "queue", new Queue<Actions.VoidVoid>());
		Set(typeof(MenusController), "isShowing", false);
		WordsController.instance = null;
		UnityEngine.Random.InitState(1);
		new GameObject("UpdateController").AddComponent<UpdateController>();
		EngineLoop.Frame(frame);
	}

	public static void Wait(float seconds) {
		for (int i = Math.Max(1, (int)MathF.Round(seconds * 60)); i > 0; i--)
			EngineLoop.Frame(frame);
	}
	/// <summary>Runs frames until done holds, for at most seconds; says whether it held.</summary>
	public static bool Until(Func<bool> done, float seconds) {
		for (int i = (int)(seconds * 60); i > 0 && !done(); i--)
			EngineLoop.Frame(frame);
		return done();
	}
	/// <summary>
	/// Closing options loads the words on a thread of their own when the language changed or none are
	/// loaded yet: waits for it in real time, then for the loading overlay to close.
	/// </summary>
	public static void WaitWords() {
		Assert.True(SpinWait.SpinUntil(() => WordsController.isLoaded, 10000));
		Wait(1);
	}
	public static void Mouse(Vector2 pixel, bool held) {
		Input.SetMouse(new Vector3(pixel.x, pixel.y, 0), held);
		EngineLoop.Frame(frame);
	}
	public static void Tap(Vector2 pixel) {
		Mouse(pixel, true);
		Mouse(pixel, false);
	}
	public static void Tap(GameObject go) {
		Assert.NotNull(go);
		Tap(ToScreen(go.transform.position));
	}
	public static void Drag(params Vector2[] pixels) {
		foreach (Vector2 pixel in pixels)
			Mouse(pixel, true);
		Mouse(pixels[^1], false);
	}
	public static void Key(KeyCode key) {
		Input.PressKey(key);
		EngineLoop.Frame(frame);
	}

	/// <summary>The screen pixel showing world point (x, z) under the main camera.</summary>
	public static Vector2 ToScreen(Vector3 p) {
		Camera camera = Camera.main;
		float h = 2 * camera.orthographicSize, w = h * Screen.width / Screen.height;
		Vector3 c = camera.transform.position;
		return new Vector2((p.x - c.x) / w * Screen.width + Screen.width / 2f, (p.z - c.z) / h * Screen.height + Screen.height / 2f);
	}

	/// <summary>Active objects, top-most first.</summary>
	public static List<GameObject> Shown() =>
		UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.activeSelf).OrderByDescending(g => g.transform.position.y).ToList();
	public static List<GameObject> All(string texture) =>
		Shown().Where(g => g.GetComponent<Renderer>()?.material.mainTexture?.name == texture).ToList();
	public static GameObject Find(string texture) => All(texture).FirstOrDefault();
	public static GameObject Text(string text) => Shown().FirstOrDefault(g => g.GetComponent<TextMesh>()?.text == text);
	public static bool Playing(string sound) =>
		UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && !a.mute && a.clip?.name == "Sounds/" + sound);

	public static T Get<T>(object o, string field) => (T)(o as Type ?? o.GetType()).GetField(field, all).GetValue(o is Type ? null : o);
	public static void Set(object o, string field, object value) => (o as Type ?? o.GetType()).GetField(field, all).SetValue(o is Type ? null : o, value);
	public static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, all).Invoke(o, args);

	#region Screens
	public static void ToMap() {
		Tap(Text("Play"));
		Wait(1);
	}
	/// <summary>Taps a level's icon where Map.txt puts it and waits for its pop-up.</summary>
	public static void OpenLevel(int level) {
		string[] xz = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Map.txt"))[level].Split('&');
		Tap(ToScreen(new Vector3(float.Parse(xz[0], CultureInfo.InvariantCulture), 0, float.Parse(xz[1], CultureInfo.InvariantCulture))));
		Wait(1);
	}
	/// <summary>From the main menu into a level, after its target panel has gone.</summary>
	public static void StartLevel(int level) {
		ToMap();
		OpenLevel(level);
		Tap(Text("Play"));
		Wait(4.5f);
	}
	#endregion

	#region Board
	public static GameController Game => GameController.instance;
	public static int Points => Get<int>(Game, "points");
	/// <summary>Tiles removed so far, by target type.</summary>
	public static Dictionary<GameController.LevelTargets.LevelTarget, int> Removed => Get<Dictionary<GameController.LevelTargets.LevelTarget, int>>(Game, "score");
	/// <summary>The word being traced, as shown at the top.</summary>
	public static string TopText => Game.selectedStringText.gameObject.GetComponent<TextMesh>().text;
	public static GUILetter Tile(int i, int j) => Get<List<List<GUILetter>>>(Game, "objects")[i][j];
	public static GUILetter Tile(Vector2 c) => Tile((int)c.x, (int)c.y);
	/// <summary>Cell (i, j) sits at metres (-8.7 + 3.5i, 10.35 - 3.5j).</summary>
	public static Vector2 Cell(Vector2 c) => ToScreen(new Vector3(-8.7f + 3.5f * c.x, 0, 10.35f - 3.5f * c.y));
	public static void Trace(List<Vector2> cells) => Drag(cells.Select(Cell).ToArray());
	/// <summary>The letters of cells as the top line shows them (the wildcard as '?').</summary>
	public static string Spell(IEnumerable<Vector2> cells) => string.Concat(cells.Select(c => Tile(c).letter)).Replace("☺", "?");
	/// <summary>Sets a word's letters on cells, all plain tiles.</summary>
	public static void Put(string word, params Vector2[] cells) {
		for (int k = 0; k < cells.Length; k++) {
			Tile(cells[k]).letter = word[k].ToString();
			Tile(cells[k]).type = GUILetter.Type.Standart;
		}
	}

	/// <summary>A path of adjacent plain letters spelling a dictionary word, through cells ok allows.</summary>
	public static List<Vector2> FindWord(int length, Func<int, int, bool> ok = null) {
		for (int i = 0; i < 6; i++)
			for (int j = 0; j < 7; j++) {
				List<Vector2> path = Search(new List<Vector2>(), i, j, string.Empty, length, ok ?? ((x, y) => true));
				if (path != null)
					return path;
			}
		return null;
	}
	static List<Vector2> Search(List<Vector2> path, int i, int j, string word, int length, Func<int, int, bool> ok) {
		if (i < 0 || j < 0 || i >= 6 || j >= 7 || path.Contains(new Vector2(i, j)) || !ok(i, j))
			return null;
		string letter = Tile(i, j).letter;
		if (letter.Length != 1 || !char.IsLetter(letter[0]))
			return null;
		word += letter;
		int state = WordsController.instance.NextState(0, ' ');
		foreach (char c in word)
			state = state == -1 ? -1 : WordsController.instance.NextState(state, c);
		if (state == -1)
			return null;
		path.Add(new Vector2(i, j));
		if (word.Length == length ? WordsController.instance.Contains(word) : Enumerable.Range(0, 9).Any(d => Search(path, i + d / 3 - 1, j + d % 3 - 1, word, length, ok) != null))
			return path;
		path.RemoveAt(path.Count - 1);
		return null;
	}
	#endregion
}
