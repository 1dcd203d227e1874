/*
 * Delegate types shared by the game's handlers, timers and per-frame updates.
 */
namespace Actions {
	public delegate void VoidVoid();
	public delegate bool BoolVoid();
	public delegate void VoidFloat(float f);
	public delegate float FloatFloat(float f);
	public delegate void VoidVector2(UnityEngine.Vector2 v);
}
