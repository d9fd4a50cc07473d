/*
 * A shot that slows by drag while flying and destroys itself when its shot completes.
 */
using UnityEngine;

/// <summary>
/// 斬撃の弾。飛びながら減速し、撃ち終わると消える
/// </summary>
public class GamePlayerSlash : GamePlayerBase
{
	/// <summary>飛んでいる間の減速</summary>
	private const float SLASH_DRAG = 1.5f;

	public override void Shot(Vector3 direction, GameObject receiver)
	{
		base.Shot(direction, receiver);
		rigidbody.drag = SLASH_DRAG;
	}

	public override void ShotComp()
	{
		// Only a non-kinematic slash runs the base completion and is destroyed.
		if (rigidbody.isKinematic)
		{
			return;
		}
		base.ShotComp();
		Destroy(gameObject);
	}
}
