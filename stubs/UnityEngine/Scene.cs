// Stand-in for the Unity engine (Unity is not rebuilt): objects, components, camera, raycasts and scenes.
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public string name { get; set; }

		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		// Destroy is immediate here; Unity waits for the end of the frame.
		public static void Destroy(Object obj) {
			if (obj) obj.DestroyNow();
		}

		public static void Destroy(Object obj, float delay) => EngineLoop.DestroyLater(obj, delay);

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in GameObject.scene) {
				// Inactive game objects still come back when T is GameObject, though Unity's
				// FindObjectsOfType leaves them out; components are taken only from active ones.
				if (go is T t) found.Add(t);
				if (go.activeSelf)
					foreach (Component c in go.components)
						if (c is T ct) found.Add(ct);
			}
			return found.ToArray();
		}

		internal virtual void DestroyNow() => destroyed = true;
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			scene.Add(this);
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; }
		public bool isStatic { get; set; }
		public bool activeSelf { get; private set; } = true;

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.Added(mb);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T t) return t;
			return default;
		}

		internal override void DestroyNow() {
			destroyed = true;
			scene.Remove(this);
			foreach (Component c in components) c.destroyed = true;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal override void DestroyNow() {
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Transform : Component {
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.Euler(0, 0, 0);
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }

	public class Renderer : Component {
		Material m;

		/// <summary>
		/// A fresh blank material on first use, where Unity hands out a copy of the renderer's
		/// shared material.
		/// </summary>
		public Material material => m ??= new Material();
		public bool enabled { get; set; } = true;
	}

	public class Material : Object {
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			if (propertyName == "_MainTex") mainTextureOffset = offset;
		}

		public void SetTextureScale(string propertyName, Vector2 scale) {
			if (propertyName == "_MainTex") mainTextureScale = scale;
		}
	}

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public class TextMesh : Component {
		public string text { get; set; }
		public TextAnchor anchor { get; set; } = TextAnchor.MiddleCenter;
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public Font font { get; set; }
	}

	public class Font : Object {
		public Font(string name) { this.name = name; }
	}

	// Looks straight down (-y) over the x/z plane: screen x is world x, screen up is world z.
	public class Camera : Behaviour {
		static readonly List<Camera> cameras = new List<Camera>();

		public Camera() { cameras.Add(this); }

		/// <summary>
		/// Unity's Camera.main is the enabled camera tagged MainCamera; here it is simply the last
		/// camera made that is not destroyed.
		/// </summary>
		public static Camera main {
			get {
				cameras.RemoveAll(c => !c);
				return cameras.Count > 0 ? cameras[cameras.Count - 1] : null;
			}
		}

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;

		public Ray ScreenPointToRay(Vector3 p) {
			float h = 2 * orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y, c.z + (p.y / Screen.height - 0.5f) * h), new Vector3(0, -1, 0));
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Transform transform { get; internal set; }
		public Vector3 point { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics {
		// Vertical rays only: a box collider is its quad's footprint in the x/z plane (rotation ignored).
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			hit = default;
			Collider best = null;
			foreach (GameObject go in GameObject.scene) {
				if (!go.activeSelf) continue;
				BoxCollider c = go.GetComponent<BoxCollider>();
				if (c == null || !c.enabled) continue;
				Vector3 p = go.transform.position, s = go.transform.localScale;
				if (System.MathF.Abs(ray.origin.x - p.x) > System.MathF.Abs(s.x) / 2 || System.MathF.Abs(ray.origin.z - p.z) > System.MathF.Abs(s.y) / 2) continue;
				if (p.y > ray.origin.y || ray.origin.y - p.y > maxDistance) continue;
				if (best == null || p.y > best.transform.position.y) best = c;
			}
			if (best == null) return false;
			hit = new RaycastHit { transform = best.transform, collider = best, point = new Vector3(ray.origin.x, best.transform.position.y, ray.origin.z) };
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>
		/// Loads nothing and acts at once: the objects not marked by DontDestroyOnLoad are
		/// destroyed, while Unity swaps in the named scene during the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) {
			foreach (GameObject go in GameObject.scene.ToArray())
				if (!go.kept) Object.Destroy(go);
		}
	}
}
