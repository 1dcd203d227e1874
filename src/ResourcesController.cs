using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads each resource once and keeps it. A missing resource gives null and is reported in the log,
/// unless it is loaded with LoadIgnore or report false.
/// </summary>
public static class ResourcesController {
	private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

	public static Object Load(string path, bool report = true) {
		Object resource;
		if (!loaded.TryGetValue(path, out resource)) {
			resource = Resources.Load(path);
			loaded.Add(path, resource);
		}
		if (resource == null && report)
			Debug.Log("Missing resource " + path);
		return resource;
	}
	public static Object LoadIgnore(string path) {
		return Load(path, false);
	}
}
