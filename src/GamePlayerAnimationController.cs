/*
 * Drives the player's legacy Animation component by clip name, alongside HOTween motion, sound and
 * effect side effects. Init must run first: it caches the Animation and the player's resting local
 * position, and sets looping clips. Most calls go through _AnimationPlay, which records the
 * current clip name in GameCommonReference, clears any weakened-status effect, and then plays or
 * cross-fades the clip with per-name extras. AnimationIdle picks between the requested idle and
 * the weak idle from shared GameCommonStatus values, and the damage tween and the FlyAction
 * coroutine call back into these methods later.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;

public class GamePlayerAnimationController : MonoBehaviour
{
	Animation playerAnim;
	/// <summary>
	/// Resting local position captured in Init; the damage tween returns here when it finishes.
	/// </summary>
	Vector3 playerDefaultPosition;
	Sequence _damageSeq;
	/// <summary>
	/// Status-down effect spawned by WeakMotion; any later _AnimationPlay call destroys it.
	/// </summary>
	GameObject weakMotionObj = null;

	static Dictionary<string, int> bmr;
	static Dictionary<string, int> bms;


	void Update()
	{
	}

	/// <summary>
	/// Reads GameCommonReference, so those references must already be set when this runs.
	/// </summary>
	public void Init()
	{
		playerAnim = GameCommonReference.PlayerChildTransform.animation;
		playerDefaultPosition = GameCommonReference.Player.transform.localPosition;

		LoopMode();
	}

	/// <summary>
	/// Pushes the player to local z -1.5 (0.2s), then to z +1.5 (0.15s), then eases back to the
	/// resting position in 0.1s. After that it plays idle unless the game is over, and snaps to the
	/// resting position in case the tween stopped short.
	/// </summary>
	void Damaged(string animName)
	{
		SoundManager.PlaySE("Game", "player_damage_M",false);
		playerAnim.Play(animName);

		float shakeRange = 1.5f;

		GameCommonAnimation.Shake(GameCommonReference.PlayerTransform, 0.5f);

		_damageSeq = new Sequence(new SequenceParms()
			.OnComplete(delegate() {
				HOTween.To(GameCommonReference.PlayerTransform, 0.1f, new TweenParms()
				.Prop("localPosition", playerDefaultPosition)
				.Ease(EaseType.EaseOutQuart)
				.OnComplete(delegate(){
					if(GameCommonStatus.StageClearState != GameCommonStatus.GameStageClearState.GAME_OVER){
						AnimationIdle("idle");
					}
					GameCommonReference.PlayerTransform.localPosition = playerDefaultPosition;
				}))
					;
				})
		);
		_damageSeq.Append(HOTween.To(GameCommonReference.PlayerTransform, 0.2f, new TweenParms()
			.Prop("localPosition", new Vector3(0f, 0f, -shakeRange))
			.Ease(EaseType.EaseOutSine))
			);
		_damageSeq.Append(HOTween.To(GameCommonReference.PlayerTransform, 0.15f, new TweenParms()
			.Prop("localPosition", new Vector3(0f, 0f, shakeRange))
			.Ease(EaseType.EaseInQuad))
			);
		_damageSeq.Play();
	}

	void DamageMotion()
	{
	}
		
	/// <summary>
	/// Removes any earlier effect first, so at most one tracked effect exists; the new one sits at
	/// x -0.2, y 1.2 relative to this object.
	/// </summary>
	void WeakMotion()
	{
		WeakMotionDestroy();
		weakMotionObj = InGameUtility.InstantiateAddChild(gameObject, (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxCommonPath + "FxStatusDown"));

		Vector3 localpos = weakMotionObj.transform.localPosition;
		localpos.y = 1.2f;
		localpos.x = -0.2f;
		weakMotionObj.transform.localPosition = localpos;
	}
	void WeakMotionDestroy()
	{
		if(weakMotionObj != null){
			Destroy( weakMotionObj );
		}
	}

	void ShadowInit()
	{
		GameCommonReference.PlayerShadowTransform.localEulerAngles = Vector3.zero;
		GameCommonReference.PlayerShadowTransform.localPosition = Vector3.zero;
	}

	void LoopMode()
	{
		playerAnim["idle"].wrapMode =  WrapMode.Loop;
		playerAnim["idle_weak"].wrapMode =  WrapMode.Loop;
		playerAnim["fly"].wrapMode =  WrapMode.Loop;
		playerAnim["ready"].wrapMode =  WrapMode.Loop;

		// i runs 0 to 4, giving "run", "run2" to "run5"; absent variants are skipped.
		for (int i=0; i<5; ++i)
		{
			string an = "run" + (i==0 ? string.Empty : (i+1).ToString());
			if(playerAnim[an] != null){
				playerAnim[an].wrapMode =  WrapMode.Loop;
			}
		}

		playerAnim["rolling"].wrapMode =  WrapMode.Loop;
		playerAnim["slip"].wrapMode =  WrapMode.Loop;

		int cIdx = 1;
		playerAnim["clear" + cIdx.ToString()].wrapMode =  WrapMode.Loop;
	}

	/// <summary>
	/// Clearing the slip flag here is what lets _AnimationPlay start clips again after a slip.
	/// </summary>
	public void AnimationStop(string animName)
	{
		if(GameCommonStatus.IsPlayerSlip){
			GameCommonStatus.IsPlayerSlip = false;
		}
		playerAnim.Stop(animName);
	}

	public void AnimationStop()
	{
		if(GameCommonStatus.IsPlayerSlip){
			GameCommonStatus.IsPlayerSlip = false;
		}
		playerAnim.Stop();
	}
	public void AnimationStopRotation()
	{
		GameCommonReference.PlayerTransform.localRotation = Quaternion.identity;
		AnimationStop();
	}

	/// <summary>
	/// Unlike the other stop methods, this one leaves the slip flag set.
	/// </summary>
	public void AnimationStopRotation(string animName)
	{
		GameCommonReference.PlayerTransform.localRotation = Quaternion.identity;
		playerAnim.Stop(animName);
	}

	/// <summary>
	/// Keeps the current rotation, e.g. one set by PlayerAngle, while AnimationPlay resets it.
	/// </summary>
	public float AnimationPlayRotation(string animName)
	{
		return _AnimationPlay(animName);
	}

	public void PlayerAngle(Vector3 rot,float duration,float delay){
		HOTween.To(GameCommonReference.PlayerTransform
			, duration
			, new TweenParms()
				.Prop("localEulerAngles", rot)
				.Delay(delay)
				.Ease(EaseType.Linear)
			);
	}

	/// <summary>
	/// Random.Range(0, 5) yields 0 to 4: 0 keeps "run", 2 gives "run3", 4 gives "run5".
	/// </summary>
	public float AnimationPlay(string animName,bool randomEnable)
	{
		if(animName == "run" && randomEnable)
		{
			int animLoop = UnityEngine.Random.Range(0, 5);
			animName += (animLoop == 0 ? string.Empty : (animLoop+1).ToString());
		}
		return AnimationPlay(animName);
	}
		

	public float AnimationPlay(string animName)
	{	
		GameCommonReference.PlayerTransform.localRotation = Quaternion.identity;

		return _AnimationPlay(animName);
	}

	/// <summary>
	/// Clip length in seconds, or 0 when the clip does not exist.
	/// </summary>
	public float AnimationTime(string animName)
	{
		if(playerAnim[animName] != null){

			return playerAnim[animName].length;
		}
		return 0f;
	}

	/// <summary>
	/// Returns the requested clip's length, 0 if absent, with some cases substituting another
	/// clip's length. Names without a case still get recorded but play nothing.
	/// </summary>
	float _AnimationPlay(string animName)
	{	
		//-----モーションままとまり専用------------
		if(GameCommonStatus.IsPlayerSlip){
			return 0f;
		}
		//------------------------------------------

		float returnValue = 0f;

		WeakMotionDestroy();

		if(playerAnim[animName] != null){
			returnValue = playerAnim[animName].length;
		}

		// Recorded before the switch, so AnimationIdle sees this name even for names without a
		// case.
		GameCommonReference.SetNowPlayAnimName(animName);

		switch(animName)
		{
		//滑り専用
		case "slip":
			if (DataManager.GetTurnStatus () != null) {
				DataManager.GetTurnStatus ().bananaFlg = true;
			}
			// The Once setting stays on the clip for later plays; only LoopMode, run from Init,
			// sets Loop again.
			playerAnim["slip"].wrapMode = WrapMode.Once;
			//ループしない
			StopCoroutine("FlyAction");
			playerAnim.Play(animName);

			break;
		
		case "rolling":
			StopCoroutine("FlyAction");
			playerAnim.Play(animName);
			break;
		
		case "lose":
			StopCoroutine("FlyAction");
			playerAnim.Play(animName);
			break;
		
		case "fly":
			playerAnim.CrossFade(animName);
			break;

		case "ready":
			playerAnim.CrossFade(animName);
			break;

		case "backflip":
			playerAnim.CrossFade(animName);
			break;

		case "run":
		case "run1":
		case "run2":
		case "run3":
		case "run4":
		case "run5":
			// A missing variant, or any HP state other than NORMAL, falls back to plain "run".
			if(playerAnim[animName] != null && GameCommonStatus.PlayerHPBarState == GameCommonStatus.GamePlayerHPBarState.NORMAL)
			{
				playerAnim.CrossFade(animName);
			}
			else
			{
				playerAnim.CrossFade("run");
			}
			break;

		case "idle":
			playerAnim.CrossFade(animName);
			ShadowInit();
			break;
		
		// Restarts idle from its first frame instead of cross-fading into it.
		case "idle_play":
			returnValue = playerAnim["idle"].length;
			playerAnim.Stop();
			playerAnim.Play("idle");
			ShadowInit();
			break;
		
		// Also spawns the status-down effect after the cleanup earlier in this method, so it
		// survives this call.
		case "idle_weak":
			if (DataManager.GetTurnStatus () != null) {
				DataManager.GetTurnStatus ().dyingFlg = true;
			}
			playerAnim.CrossFade(animName);
			WeakMotion();
			ShadowInit();
			break;

		case "jump":
			GameCommonReference.Player.OnJump();
			playerAnim.CrossFade(animName);
			break;

		case "short_jump":
			returnValue = playerAnim["jump"].length;
			GameCommonReference.Player.OnJumpShort();
			playerAnim.CrossFade("jump");
			break;

		case "damaged":
			Damaged(animName);
			break;

		// r is 1 to 4: 1 plays "attack", 3 plays "attack3". The returned length is still the
		// "attack" clip's. FlyAction switches to "fly" 0.25s later unless a case that stops it
		// runs first.
		case "attack":
			int r = UnityEngine.Random.Range(1, 5);
			string playAnName = animName;
			if(r > 1) playAnName += r;
			playerAnim.Play(playAnName);
			StartCoroutine("FlyAction",0.25f);
			//停空飛行位置
			break;

		case "attack2":
				playerAnim.Play(animName);
			break;

		case "attack3":
				
				playerAnim.Play(animName);
			break;

		case "attack4":

				playerAnim.Play(animName);
			break;
		case "special_ready":
		case "special_shot":
		case "special_brionac":
		case "special2_ready":
		case "special3_ready":
		case "special4_ready":
		case "special5_ready":
		case "special_gigabreak":
			//はじめに蓄積流し
			playerAnim.CrossFade(animName);
			break;


		//------------追加分
		case "rolling_once":
				returnValue = playerAnim["rolling"].length;
				playerAnim["rolling"].wrapMode = WrapMode.Once;
				//ループしない
				playerAnim.CrossFade("rolling");
			break;


		case "appeal":
			//ストップしてから実行
			StopCoroutine("FlyAction");
			playerAnim.Play(animName);
			ShadowInit();
			break;


		case "appeal2":
			//ストップしてから実行
			StopCoroutine("FlyAction");
			playerAnim.Play(animName);
			ShadowInit();
			break;
				
		case "appeal_arms":
			playerAnim.CrossFade(animName);
				break;
				
		case "appeal_arms_none":
			playerAnim.CrossFade(animName);
				break;
				
		case "clear1":
				playerAnim.CrossFade(animName);
				GameCommonReference.PlayerTransform.FindChild("kaeru").localEulerAngles = new Vector3(-15f,0f,0f);
				ShadowInit();
				break;

		// Both names play "landing"; a zero-duration tween sets rotation (270, 180, 0) and the
		// shadow is offset. Idle and other cases that call ShadowInit put the shadow back.
		case "landing":
		case "landing_front":
			returnValue = playerAnim["landing"].length;
			playerAnim.Stop();
			playerAnim.Play("landing");
			
			PlayerAngle(new Vector3(270f,180f,00f),0f,0f);
			GameCommonReference.PlayerShadowTransform.localPosition = new Vector3(0f,0.34f,-1f);
			break;
		
		case "cannon_ready":
		case "cannon_shot":
			playerAnim.Play(animName);
			break;
		}
		
		return returnValue;
	}
	//基本停空
	IEnumerator FlyAction(float delay)
	{
		yield return new WaitForSeconds(delay);
		if(GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)yield break;
		AnimationPlay("fly");
		StopCoroutine("FlyAction");
	}

	/// <summary>
	/// Returns the played clip's length, or 0 when blocked.
	/// </summary>
	public float AnimationIdle(string idleName)
	{	
		float returnValue = 0f;

		if(GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER) return returnValue;

		// While damaged, the requested idle plays whatever the HP state.
		if (GameCommonStatus.PlayerActionState == GameCommonStatus.GamePlayerActionState.DAMAGE) {
			returnValue = AnimationPlay(idleName);
			return returnValue;
		}
		
		// A current "appeal" blocks idle; "appeal2" does not.
		switch(GameCommonReference.NowPlayAnimName)
		{
		//一部流し禁止
			case "appeal":
				return returnValue;
		}
		
			// ALERT, PALSY and POISON use the weak idle; NORMAL, PRE_ALERT and any other value use
			// the requested name.
			switch(GameCommonStatus.PlayerHPBarState)
			{
			case GameCommonStatus.GamePlayerHPBarState.NORMAL:
			default:
				returnValue = AnimationPlay(idleName);
				break;
			case GameCommonStatus.GamePlayerHPBarState.PRE_ALERT:
				returnValue = AnimationPlay(idleName);
				break;
			
			case GameCommonStatus.GamePlayerHPBarState.ALERT:
				returnValue = AnimationPlay("idle_weak");
				break;
			
			case GameCommonStatus.GamePlayerHPBarState.PALSY:
				returnValue = AnimationPlay("idle_weak");
				break;
			
			case GameCommonStatus.GamePlayerHPBarState.POISON:
				returnValue = AnimationPlay("idle_weak");
				break;
		}
		return returnValue;
	}
	/// <summary>
	/// Debug key mapping. The C and A checks form a separate chain, so one of them can fire in the
	/// same frame as a key from the first chain.
	/// </summary>
	void TestAnimation()
	{
		if (Input.GetKeyDown (KeyCode.D))
		{
			AnimationPlay("damaged");
		}
		else if (Input.GetKeyDown (KeyCode.I))
		{
			AnimationPlay("idle");
		}
		else if (Input.GetKeyDown (KeyCode.F))
		{
			AnimationPlay("fly");
		}
		else if (Input.GetKeyDown (KeyCode.R))
		{
			AnimationPlay("cannon_ready");
		}
		else if (Input.GetKeyDown (KeyCode.K))
		{
			AnimationPlay("cannon_shot");
		}
		else if(Input.GetKeyDown(KeyCode.L))
		{
			AnimationPlay("lose");
		}
		else if(Input.GetKeyDown(KeyCode.P))
		{
			AnimationPlay("appeal");
		}
		else if(Input.GetKeyDown(KeyCode.O))
		{
			AnimationPlay("appeal2");
		}

		if (Input.GetKeyDown (KeyCode.C)) 
		{
			AnimationPlay("cannon_shot");
		}
		else if (Input.GetKeyDown (KeyCode.A)) 
		{
			AnimationPlay("rolling");			
		}
	}
}
