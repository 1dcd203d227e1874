/// <summary>
/// An object stepped forward by the time elapsed, passed as deltaTime.
/// </summary>
public interface IUpdatable {
	void Update(float deltaTime);
}
