/// <summary>
/// Tap callbacks for an object that also exposes its Unity GameObject.
/// </summary>
public interface ITapableObject
{
	void OnTap();
	void OnTapDown();
	void OnTapUp();
	UnityEngine.GameObject gameObject { get; }
}
