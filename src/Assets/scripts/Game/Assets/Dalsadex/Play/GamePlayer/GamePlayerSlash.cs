/// <summary>
/// 斬撃の弾。撃ち終わると消える
/// </summary>
public class GamePlayerSlash : GamePlayerBase
{
	public override void ShotComp()
	{
		if (rigidbody.isKinematic)
		{
			return;
		}
		base.ShotComp();
		Destroy(gameObject);
	}
}
