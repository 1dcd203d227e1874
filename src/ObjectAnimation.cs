using UnityEngine;

/// <summary>
/// A frame animation of one game object, run by AnimationController. No animation is played yet, so
/// one only keeps its target and the time it has run.
/// </summary>
public class ObjectAnimation {
	private GameObject target;
	private bool loop;
	private float time;

	public ObjectAnimation(GameObject _target, bool _loop) {
		target = _target;
		loop = _loop;
	}
	public void Update(float deltaTime) {
		time += deltaTime;
	}
	public void Destroy() {
		AnimationController.Remove(this);
	}
}
