/*
 * Runs an all-enemy arrow skill as a HOTween sequence: a camera zoom, a charge animation lasting
 * the ready animation's length, then a camera turn. When the turn completes it spawns one arrow
 * effect, plays the SE, shakes the background and starts a checking coroutine with the effect's
 * particle system. The coroutine polls every 2.5 s, and once the particles stop it calls Hit,
 * destroys the effect, resets the princess container after 1 s and returns the player to the
 * appeal pose. Recovery heals the player by half of max HP, or by the fraction value2 when that is
 * positive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameSkillMadoka : GameSkillAllAttack
{

	#region === Animation ===
	// 個々で定義したい場合はoverride
	private string READY_ANIM = "special5_ready";
	private string SHOT_ANIM = "special_shot";
	#endregion

	#region === Parameter ===
	[SerializeField] private Vector3 magicPos = new Vector3(0, -4, 5);
	#endregion

	protected override void _OnInitialize()
	{
		// Skill回数の初期化
		skillAmountList = new List<SkillAmount<float>>();
		//MinMaxDamageLeverage
		skillAmountList.Add(new SkillAmount<float>(0, 1f));
		// Every entry has a count of 0, with amounts 1 to 5.
		skillAmountList.Add(new SkillAmount<float>(0, 2f));
		skillAmountList.Add(new SkillAmount<float>(0, 3f));
		skillAmountList.Add(new SkillAmount<float>(0, 4f));
		skillAmountList.Add(new SkillAmount<float>(0, 5f));

		MaxCapacity = skillAmountList.Count;

		DisableSkillInit();
	}



	protected override void AllAttack()
	{
		AttributeInit();
		string seName = "A";

		rare = "A";
		color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameDefine.AttributeType.LIGHT);

		float readyTime = GameCommonAnimation.GetPlayerAnimationTime( READY_ANIM );
		prefabName = "FxMadokaArrow1";

		GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);

		Sequence seq = new Sequence(
			new SequenceParms()
				.OnComplete(() =>
				{
					float timeBase = 0.1f;
					GameCommonAnimation.PlayerAngle(new Vector3(360, 0, 0), timeBase, 0);
					GameCommonAnimation.PlayerAngle(Vector3.zero, 0, timeBase);
				})
		);

		seq.AppendCallback(() =>
		{
			GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType( EaseType.EaseOutCubic );
			GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(
				GameCameraContainer.CameraMode.SKILL_ZOOM, 0.8f );
		});

        seq.AppendInterval( 0.5f );
		// チャージ開始
		seq.AppendCallback(() =>
		{
			GameCommonAnimation.PlayerAnimation(READY_ANIM, true);
			GameCommonAnimation.PlayerAngle(new Vector3(0, 0, 0), 0.6f, 0.6f);

		});




		// The turn starts readyTime plus 0.5 s after the charge begins; with a 1.2 s ready
		// animation that is 1.7 s.
		seq.AppendInterval( readyTime );
		// チャージ終わり
		seq.AppendInterval(0.5f);
		seq.AppendCallback(() =>
		{
			GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(
				GameCameraContainer.CameraMode.PLAYER_TURN, 0.6f, 0f, () => {

					// 攻撃後モーション
					GameCommonAnimation.PlayerAnimation(SHOT_ANIM, true);

					// エフェクト発生
					GameObject prefab = (GameObject)Resources.Load( GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + prefabName );
					// The arrow sits at offset (0, 15, 10) under the player's child transform, and
					// its particle system is handed to the coroutine.
					GameObject effectObj = InGameUtility.InstantiateAddChild( GameCommonReference.PlayerChildTransform.gameObject, prefab,
						new Vector3(0, 15, 10), transform.rotation );

					seName = "skill_all_hit_" + rare + "_" + color;

					//SE付与
					SoundManager.LoadSEGroup( "Game_" + seName );
					// The SE plays 1 s after its group is loaded.
					Delayed.Execute (() => {
						SoundManager.PlaySE( "Game_" + seName, seName );
					}, 1.0f);

					// エフェクトが終わったかを判定
					StartCoroutine("PlayingCheckExcalibur", effectObj.particleSystem );

					List<float> shakeList = new List<float>();
					shakeList.Add(0.5f);
					shakeList.Add(0.4f);
					shakeList.Add(0.3f);
					shakeList.Add(0.2f);
					shakeList.Add(0.1f);
					shakeList.Add(0.05f);

					GameCommonAnimation.ShakeBackgroundLoop( shakeList );

			});

		});

		seq.Play();

	}

	protected IEnumerator PlayingCheckExcalibur(ParticleSystem effect)
	{

		bool isChecking = true;
		while(isChecking)
		{
			// Because it sleeps before each check, Hit lands at least 2.5 s after the coroutine
			// starts and up to 2.5 s after the particles end.
			yield return new WaitForSeconds(2.5f);

			if (!effect.isPlaying) {
				// ダメージカウンター起動
				GameNGUIManager.GetEnemyParameterUIController().SetActive();
				// ヒット
				Hit ();
				// あとはお掃除タイム
				effect.Stop();
				Destroy( effect.gameObject );
				// ForcedReset on the princess container is queued for 1 s after the hit rather
				// than called at once.
				Delayed.Execute( GameNGUIManager.GetPrincessContainer().ForcedReset, 1.0f);
				// ポーズアニメ再開
				GameCommonAnimation.PlayerAnimationStop( SHOT_ANIM );
				GameCommonAnimation.PlayerAnimation( "appeal", true );

				// ループ抜け
				isChecking = false;
			}
		}
	}


	// Update is called once per frame
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (Input.GetKeyDown(KeyCode.E)) {
			TestAnimation();
		}
	}

	/// <summary>
	/// 魔法使い少女リヒールはこのクラス内にオーダしています。
	/// </summary>
	private void Recovery()
	{

		// With max HP 2000 this heals 1000; with value2 0.3 it heals 600 instead.
		float recoveryHp = GetMaxHP() * 0.5f;
		if(value2 > 0)
		{
			recoveryHp = GetMaxHP() * value2;
		}
		Debug.LogWarning(recoveryHp + " GetMaxHP " + GetMaxHP() + "  value2: " + value2);

		// The float amount is rounded before it is applied, then the HP bar is updated with the
		// new current and max values.
		GameInGameDataManager.PlayerHP( Mathf.RoundToInt( recoveryHp ) );
		GameNGUIManager.SetPlayerHP (GetHP (), GetMaxHP (), true);

		//値の設置
        GameNGUIManager.SetPlayerHPDelay(0f);

		Vector3 pos = GameCommonReference.PlayerTransform.position;
		// The heal effect plays 1 unit above the player.
		pos.y += 1;


		string attributeName = "A"; // grpの下に付いてるからあんまり意味ない進化位置？
		string effectName = "FxHeal_" + attributeName;

		GameCommonAnimation.GetEffectPool(effectName, GameCommonReference.FxSkillPath, GameCommonReference.PlayerTransform.gameObject)
			.PlayEffect( pos, 0, 0.1f );
		//SE付与
		SoundManager.PlaySE( "Game", "player_recover" );
		// 学者の杖
		DataManager.QuestGenericSave ();
	}

	protected int GetHP()
	{
		// 1 ～ MaxHPに設定済みなので直接指定
		return GameInGameDataManager.GetPlayerData().GetPlayerHp();
	}

	protected int GetMaxHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
	}

	private void TestAnimation()
	{
	}
}
