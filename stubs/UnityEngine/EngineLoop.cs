// Stand-in for the Unity engine (Unity is not rebuilt): the frame loop that calls the behaviours, driven by the player.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineLoop {
		const float fixedStep = 0.02f;
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static double fixedTime;

		public static void Frame(float deltaTime) {
			Time.time += deltaTime;
			behaviours.RemoveAll(b => !b);
			// Behaviours added during this frame first run in the next one.
			MonoBehaviour[] now = behaviours.ToArray();
			fixedTime += deltaTime;
			Time.fixedDeltaTime = fixedStep;
			Time.deltaTime = fixedStep;
			for (; fixedTime >= fixedStep - 1e-6; fixedTime -= fixedStep)
				foreach (MonoBehaviour b in now)
					if (b.started && Runs(b)) Call(b, "FixedUpdate");
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour b in now)
				if (!b.started && Runs(b)) {
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in now)
				if (b.started && Runs(b)) Call(b, "Update");
			foreach ((Object obj, float time) d in toDestroy.ToArray())
				if (d.time <= Time.time) {
					toDestroy.Remove(d);
					Object.Destroy(d.obj);
				}
			Input.EndFrame();
		}

		public static void Reset() {
			foreach (GameObject go in GameObject.scene.ToArray()) Object.Destroy(go);
			behaviours.Clear();
			toDestroy.Clear();
			Input.Reset();
			Time.time = Time.deltaTime = 0;
			fixedTime = 0;
		}

		internal static void Added(MonoBehaviour b) {
			behaviours.Add(b);
			Call(b, "Awake");
		}

		internal static void DestroyLater(Object obj, float delay) => toDestroy.Add((obj, Time.time + delay));

		static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeSelf;

		// Found by name, public or private, as Unity does; an exception is logged and the frame goes on.
		static void Call(MonoBehaviour b, string name) {
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				methods[(type, name)] = m;
			}
			try {
				m?.Invoke(b, null);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
		}
	}
}
