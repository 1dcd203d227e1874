// Stand-in for the Unity player (the host program): creates the start object and runs frames from typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
const float frame = 1f / 60;

// Frames keep to real time within a command, as the Unity player's do, so the game's own threads
// (the words loading behind the loading overlay) get their time.
Stopwatch clock = new Stopwatch();
int frames = 0;

// Unity's player starts from the objects saved in the first scene; this player makes just one
// object, holding UpdateController.
new GameObject("UpdateController").AddComponent<UpdateController>();
Frame();

string line;
while ((line = Console.ReadLine()) != null) {
	line = line.TrimEnd('\r');
	if (line.Trim().Length == 0) continue;
	Console.WriteLine("> " + line);
	int hash = line.IndexOf('#');
	string[] w = (hash < 0 ? line : line.Substring(0, hash)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	try {
		clock.Restart();
		frames = 0;
		Run(w);
	} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
		Console.WriteLine("bad arguments");
	}
}
return 0;

void Run(string[] w) {
	float[] n = w[0] is not ("wait" or "tap" or "drag") ? null : w.Skip(1).Select(a => float.Parse(a)).ToArray();
	switch (w[0]) {
	case "wait":
		for (int i = Math.Max(1, (int)MathF.Round(n[0] * 60)); i > 0; i--) Frame();
		break;
	case "tap":
		Mouse(n[0], n[1], true);
		Mouse(n[0], n[1], false);
		break;
	case "drag":
		if (n.Length < 4 || n.Length % 2 != 0) throw new FormatException();
		for (int i = 0; i < n.Length; i += 2) Mouse(n[i], n[i + 1], true);
		Mouse(n[^2], n[^1], false);
		break;
	case "key":
		Input.PressKey(Enum.Parse<KeyCode>(w[1]));
		Frame();
		break;
	case "seed":
		UnityEngine.Random.InitState(int.Parse(w[1]));
		break;
	case "screen":
		PrintScreen();
		break;
	default:
		Console.WriteLine("unknown command");
		break;
	}
}

void Mouse(float x, float y, bool held) {
	Input.SetMouse(new Vector3(x, y, 0), held);
	Frame();
}

void Frame() {
	// Every frame advances exactly 1/60 s of game time however long it really took, and the sleep
	// only holds back frames that run ahead; Unity's player takes deltaTime from the real clock.
	EngineLoop.Frame(frame);
	int ahead = (int)(++frames * 1000 / 60 - clock.ElapsedMilliseconds);
	if (ahead > 0)
		Thread.Sleep(ahead);
}

// What the camera sees, top-most (highest y) first; texts are boxes of 8 * scale.y metres a line.
void PrintScreen() {
	Camera cam = Camera.main;
	if (!cam) return;
	float viewH = 2 * cam.orthographicSize, viewW = viewH * UnityEngine.Screen.width / UnityEngine.Screen.height;
	Vector3 c = cam.transform.position;
	foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>().OrderByDescending(g => g.transform.position.y)) {
		Renderer r = go.GetComponent<Renderer>();
		TextMesh t = go.GetComponent<TextMesh>();
		if (!go.activeSelf || (t == null ? r == null || !r.enabled : r != null && !r.enabled)) continue;
		Vector3 p = go.transform.position, s = go.transform.localScale;
		float x = p.x, z = p.z, w = MathF.Abs(s.x), h = MathF.Abs(s.y);
		string label = r?.material.mainTexture?.name ?? "(none)";
		if (t != null) {
			string[] lines = (t.text ?? "").Split('\n');
			float lh = 8 * s.y;
			w = 0.6f * lh * lines.Max(l => l.Length);
			h = lh * lines.Length;
			if (t.anchor == TextAnchor.UpperLeft) { x += w / 2; z -= h / 2; }
			label = "\"" + (t.text ?? "").Replace("\n", "\\n") + "\"";
		}
		float sx = (x - c.x) / viewW * UnityEngine.Screen.width + UnityEngine.Screen.width / 2f;
		float sy = (z - c.z) / viewH * UnityEngine.Screen.height + UnityEngine.Screen.height / 2f;
		float pw = w / viewW * UnityEngine.Screen.width, ph = h / viewH * UnityEngine.Screen.height;
		BoxCollider b = go.GetComponent<BoxCollider>();
		bool click = b != null && b.enabled;
		// A fully transparent object shows nothing; it is listed only where it takes taps.
		if (!click && (t == null ? r.material.color.a : t.color.a) <= 0) continue;
		if (pw <= 0 || ph <= 0 || sx + pw / 2 <= 0 || sx - pw / 2 >= UnityEngine.Screen.width || sy + ph / 2 <= 0 || sy - ph / 2 >= UnityEngine.Screen.height) continue;
		string text = $"{label} at {Px(sx)},{Px(sy)} size {Px(pw)}x{Px(ph)}";
		if (click) text += " click";
		Vector2 o = t == null ? r.material.mainTextureOffset : default;
		if (o != default(Vector2)) text += $" offset {o.x:F2},{o.y:F2}";
		Console.WriteLine(text);
	}
	foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		if (a.isPlaying && !a.mute && a.clip != null)
			Console.WriteLine("sound " + (a.clip.name.StartsWith("Sounds/") ? a.clip.name.Substring(7) : a.clip.name) + (a.loop ? " loop" : ""));
}

static int Px(float v) => (int)MathF.Round(v, MidpointRounding.AwayFromZero);
