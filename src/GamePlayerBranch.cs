/*
 * A player copy that is fanned out by ShadowAngle, launched after a delay along the main player's
 * horizontal velocity, and optionally explodes on hit. Its line effect is picked by rank and
 * current attribute, and when it stops it reinitialises instead of ending the shot.
 */
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// プレイヤーの分身(枝)。本体と一緒に撃ち出される
/// </summary>
public class GamePlayerBranch : GamePlayerBase
{
	private static readonly string[] LINE_RANKS = { "D", "C", "B", "A" };

	private float _explosionRange;

	/// <summary>撃ち出し前に扇状に並ぶ角度</summary>
	public float ShadowAngle { private get; set; }

	/// <summary>扇状に並べて出現させる</summary>
	public void ShowShadow()
	{
		// Rotates around the vertical axis on top of the current rotation, so repeated calls add
		// up.
		transform.localRotation = Quaternion.AngleAxis(ShadowAngle, Vector3.up) * transform.localRotation;
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	/// <summary>本体の進行方向へ遅れて撃ち出す</summary>
	public void ShotDelay(float delay)
	{
		// Direction is read when ShotDelay is called, not when the delayed shot fires; vertical
		// speed is dropped so the copy travels flat.
		Vector3 velo = GameCommonReference.Player.rigidbody.velocity;
		velo.y = 0f;
		Vector3 shotDirection = velo.normalized;
		// A zero horizontal velocity normalises to a zero direction.
		Delayed.Execute(() => Shot(shotDirection, null), delay);
	}

	/// <summary>当たった時に爆発する半径をセットする</summary>
	public void SetExplosion(float range)
	{
		_explosionRange = range;
	}

	/// <summary>敵に当たった時の爆発</summary>
	public void Explosion()
	{
		// A radius of zero, the default, means no explosion.
		if (_explosionRange <= 0f)
		{
			return;
		}
		GameAttack.BranchExplosion explosion = gameObject.AddComponent<GameAttack.BranchExplosion>();
		explosion.Init(_explosionRange, GameInGameDataManager.GetPlayerSTR(), this);
		explosion.LastExe();
	}

	/// <summary>軌道の線を表示する(1〜4)</summary>
	public void BranchLine(int rankNo)
	{
		// Rank 1 to 4 maps to D, C, B, A; e.g. rank 3 uses "FxLine_B_" plus the attribute. Other
		// ranks fall outside the table.
		string path = GameCommonReference.FxRootPath + GameCommonReference.FxPlayerPath + "FxLine_" + LINE_RANKS[rankNo - 1] + "_" + GameCommonReference.NowAttributeType;
		InGameUtility.InstantiateAddChild(gameObject, Resources.Load(path) as GameObject, transform.position, transform.rotation);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>止まったら分身は待機に戻るだけ（ショットの終了は本体が通知する）</summary>
	public override void ShotComp()
	{
		// Kinematic bodies are skipped; only a moving copy is put back by Init.
		if (rigidbody.isKinematic)
		{
			return;
		}
		Init(gamePlayerData);
	}
}
