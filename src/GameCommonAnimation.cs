using UnityEngine;
using TalsaRa;
using Holoville.HOTween;
using System;
using System.Collections.Generic;
/// <summary>
/// ゲーム上のアニメーションを担うクラス
/// </summary>
public class GameCommonAnimation : MonoBehaviourExtendSingleton<GameCommonAnimation>
{
	/// <summary>
	/// Looked up through the player controller singleton on every access rather than cached, so it
	/// always reflects that controller's current animation controller.
	/// </summary>
	private GamePlayerAnimationController playerAnimController {get{return MonoBehaviourExtendSingleton<GamePlayerController>.Instance.GetAnimationController();}}

	//背景トランスフォーム
	private Transform backGroundTransform;

	//カメラ
	private Transform mainCameraTransform;

	//エフェクトオブジェクト用
	private Transform effectTransform;

	//カバーフレームオブジェクト用
	private GameObject coverObject;

	//アニメーションプール用辞書
	private Dictionary<string,InGameEffectPool> effectPool; 

	//背景のスクロールに使用
	private GameBGContainer bgContainer;
	
	//アンナアニメーション
	private Animation annaAnim;
	
    // ボスなどの被弾時のアニメ
    private Sequence ShakeBgSequence;
	
    // 背景が揺れているかの最終フラグ
    private bool isShake;
	
    /// <summary> プール作成、カメラ、背景 を取得 </summary>
	protected override void OnAwake () {
		// Objects tagged "BackGround" and "EffectContainer" and a main camera must exist when this
		// awakes, otherwise the .transform accesses fail.
		backGroundTransform = GameObject.FindWithTag("BackGround").transform;
		bgContainer = backGroundTransform.GetComponent<GameBGContainer>();
		isShake = false;
		
		mainCameraTransform = UnityEngine.Camera.main.transform;
		effectTransform = GameObject.FindWithTag("EffectContainer").transform;
		// Starts empty; pools are added by GenerateEffectPool, AddEffectPool or lazily by
		// GetEffectPool, and are always keyed by effect name.
		effectPool = new Dictionary<string, InGameEffectPool>();
	}

    private GameCameraContainer GetQuestCamera() {
        return GameCommonReference.QuestUnitManager.CameraContainer;
    }

	/// <summary>
	/// エフェクトプール生成
	/// </summary>
	public static void GenerateEffectPool()
	{
		// Clearing first lets this run again without Dictionary.Add throwing on the four fixed
		// keys below.
		Instance.effectPool.Clear();
		// The four fixed pools are existing children of the effect container, looked up by child
		// name; the dictionary key and the child name differ for three of them.
		Instance.effectPool.Add("FxBreakableObj1",Instance.effectTransform.FindChild("FxBreakableObjects").GetComponent<InGameEffectPool>());
		Instance.effectPool.Add("FxHit_Obstacle",Instance.effectTransform.FindChild("FxHit_Obstacles").GetComponent<InGameEffectPool>());
		Instance.effectPool.Add("FxCoins",Instance.effectTransform.FindChild("FxCoins").GetComponent<InGameEffectPool>());
        Instance.effectPool.Add("FxSmoke", Instance.effectTransform.FindChild("FxSmokes").GetComponent<InGameEffectPool>());

        // Generates every pool in the dictionary, including any already added through
        // AddEffectPool.
        EffectPoolGenerate();
	}

    /// <summary>
    /// エフェクトプール追加（指定された後の生成Pool）
    /// </summary>
    /// <param name="effectName">エフェクト名</param>
    /// <param name="path">エフェクト格納フォルダ</param>
    /// <param name="maxCnt">プールする数</param>
    public static void AddEffectPool(string effectName, string path, int maxCnt = 3) {
        // Only the first request for a name creates a pool; later calls with the same name do
        // nothing, even if path or maxCnt differ.
        if (!Instance.effectPool.ContainsKey(effectName))
        {
            // The pieces are joined with no separator added, so path must end where effectName
            // begins.
            string path1 = GameCommonReference.FxRootPath + path + effectName;
            Instance.effectPool.Add(effectName,Instance.GetEmptyEffectPool(Instance.effectTransform.gameObject,
                effectName));
            // Unlike GetEffectPool, this sets the pool size and calls AddEffects instead of
            // Generate.
            Instance.effectPool[effectName].maxCount = maxCnt;
            Instance.effectPool[effectName].prefabObject = (GameObject)Resources.Load(path1);
            Instance.effectPool[effectName].AddEffects();
        }
    }
    /// <summary>
    /// エフェクトプール全生成
    /// </summary>
    public static void EffectPoolGenerate() {
        foreach (var e in Instance.effectPool.Values)
        {
            e.Generate();
        }
    }

    /// <summary>
    /// エフェクトプール全座標コーディネート
    /// </summary>
    public static void CoordinateImages()
    {
        foreach (var e in Instance.effectPool.Values)
        {
            if (e.gameObject == null) {
                continue;
            }
            e.CoordinateImages();
        }
    }
    /// <summary>
    /// プールから取得
    /// </summary>
    /// <param name="effectName">エフェクト名</param>
    /// <param name="path">エフェクトのあるフォルダ</param>
    /// <returns></returns>
    public static InGameEffectPool GetEffectPool(string effectName, string path) {
        // Pools created through this overload are parented under the shared effect container.
        return GetEffectPool(effectName, path, Instance.effectTransform.gameObject);
    }
    /// <summary>
    /// プールから取得
    /// </summary>
    /// <param name="effectName">エフェクト名</param>
    /// <param name="path">エフェクトのあるフォルダ</param>
    /// <param name="parent">親</param>
    /// <returns></returns>
    public static InGameEffectPool GetEffectPool(string effectName,string path, GameObject parent) {
        // Lazily creates the pool on first use with the pool's default maxCount; later calls reuse
        // it and ignore path and parent.
        if (!Instance.effectPool.ContainsKey(effectName))
        {
            string path1 = GameCommonReference.FxRootPath + path + effectName;
            Instance.effectPool.Add(effectName,Instance.GetEmptyEffectPool(parent,
                effectName));
            Instance.effectPool[effectName].prefabObject = (GameObject)Resources.Load(path1);
            Instance.effectPool[effectName].Generate();
        }
        // Hands back whatever the pool's GetEffects returns, which is typed as a pool rather than
        // a single effect.
        return Instance.effectPool[effectName].GetEffects();
    }
    /// <summary>
    /// プールの親取得
    /// </summary>
    /// <param name="parentContainer"></param>
    /// <param name="efName"></param>
    /// <returns></returns>
    private InGameEffectPool GetEmptyEffectPool(GameObject parentContainer, string efName)
	{
		// Every pool starts from the same empty container prefab, which must carry an
		// InGameEffectPool component.
		var path = GameCommonReference.FxRootPath + "FxEmptyContainer";
		var copyPrefab = (GameObject)Resources.Load(path);

		var go = InGameUtility.InstantiateAddChild(parentContainer,copyPrefab);
		// Renaming the instance to the effect name lets the container's children be told apart.
		go.transform.name = efName;

		return go.GetComponent<InGameEffectPool>();
	}

	//固定プールでない他の生成方法
	//主にプレイヤーからのエフェクト
	public static GameObject PlayerEffect(string effectPath, GameObject parent){
		// Spawned at the parent's position and rotation and never destroyed here, so its lifetime
		// is up to the caller or the effect itself.
		GameObject ef = InGameUtility.InstantiateAddChild(parent,(GameObject)Resources.Load(GameCommonReference.FxRootPath + effectPath),parent.transform.position,parent.transform.rotation);
		return ef;
	}
	public static GameObject PlayerEffect(string effectPath, GameObject parent, Vector3 movePos, float duration = 0.3f, float delay = 0f){
		var go = InGameUtility.InstantiateAddChild(parent,(GameObject)Resources.Load(GameCommonReference.FxRootPath + effectPath),parent.transform.position,parent.transform.rotation);

		// Moves the world position to movePos after delay seconds and destroys the object once it
		// arrives, e.g. with the defaults it is gone 0.3 s after spawning.
		HOTween.To(
		    target: go.transform,
		    time: duration,
		    parms: new TweenParms().Prop("position",movePos).Delay(delay).OnComplete(()=>
            {
                Destroy(go);
            })
		);
		return go;
	}
    public static GameObject PlayerEffect(string effectPath, GameObject parent, Vector3 pos, Vector3 movePos, float duration = 0.3f, float delay = 0f) {
        // Same as the overload above but starts from pos instead of the parent's position.
        var go = InGameUtility.InstantiateAddChild(parent, (GameObject)Resources.Load(GameCommonReference.FxRootPath + effectPath), pos, parent.transform.rotation);

        HOTween.To(
            target: go.transform,
            time: duration,
            parms: new TweenParms().Prop("position", movePos).Delay(delay).OnComplete(() => {
                Destroy(go);
            })
        );
        return go;
    }

    /// <summary>
    /// プレイヤーが被弾した時のモーション再生＆エフェクト
    /// </summary>
    /// <param name="frameMotion">フレームエフェクトを再生するか</param>
	public static void PlayerDamageMotion(bool frameMotion = true){
        // Passing true routes the shake through the isShake guard, so repeated hits while a shake
        // is running do not stack.
        ShakeBackground(null, true);
        PlayerAnimation("damaged");
        if (frameMotion) {
            // フレームエフェクト再生
            GameNGUIManager.GetFooterPanel().GetDamageFrame().DamageFrameMotion(GameCommonReference.NowEnemyAttackAttributeType);
        }
	}
    /// <summary>
    /// プレイヤーのダメージカバーモーション再生
    /// </summary>
	public static void PlayerDamageCoverMotion(){
        // The cover effect is created once and kept; later calls only restart its particles if
        // they have stopped.
        if (Instance.coverObject == null) {
            string effectName = "FxCover";

            GameObject playerObj = GameCommonReference.PlayerTransform.gameObject;
            Vector3 pos = playerObj.transform.localPosition;
            // On first creation the player is raised to local y 0.75 and the cover placed at local
            // y 0.5 under it; these heights are not restored when the cover stops.
            pos.y = 0.75f;

            playerObj.transform.localPosition = pos;
            Instance.coverObject = PlayerEffect(GameCommonReference.FxPlayerPath + effectName,playerObj);
            Vector3 coverPos = Instance.coverObject.transform.localPosition;
            coverPos.y = 0.5f;

            Instance.coverObject.transform.localPosition = coverPos;
        }else{
            // Restarting only stopped particles avoids resetting a cover that is still playing.
            if(Instance.coverObject.particleSystem.isStopped){
                Instance.coverObject.particleSystem.Play();
            }
        }
	}

	/// <summary>
	/// プレイヤーのダメージカバーモーション停止
	/// </summary>
	public static void StopPlayerDamageCoverMotion(){
        if (Instance.coverObject != null) {
            // Stops emission but keeps the object so PlayerDamageCoverMotion can replay it.
            Instance.coverObject.particleSystem.Stop();
        }
	}

    /// <summary>
    /// プレイヤーPT防御UI表示
    /// </summary>
    public static void PlayerPTBarrier() {
        // A positive guard max HP means the party barrier is active; otherwise only the cover
        // effect is stopped and the barrier UI is left as is.
        if (GameInGameDataManager.GetTempQuestStatus().guardMaxHp > 0)
        {
            PlayerDamageCoverMotion();
            GameNGUIManager.GetBarrierLife().Show();
        }
        else {
            StopPlayerDamageCoverMotion();
        }
    }
    /// <summary>
    /// プレイヤーPT防御UI非表示
    /// </summary>
    public static void ClosePlayerPTBarrier() {
        // When guard max HP is already zero or less nothing is stopped or hidden here.
        if(GameInGameDataManager.GetTempQuestStatus().guardMaxHp <= 0) {
            return;
        }
        StopPlayerDamageCoverMotion();
        GameNGUIManager.GetBarrierLife().Hide();
    }
    /// <summary>
    /// プレイヤーの追加モーション停止処理
    /// </summary>
    public static void StopPlayerMotion() {
        StopPlayerDamageCoverMotion();
    }

    /// <summary>
    /// ボス登場の背景演出
    /// </summary>
    public static void BossBackground(float speed = 1.5f)
	{
        // Delegates the boss entrance scroll to the background container's scroll animation with
        // the given speed.
        Instance.bgContainer.GetBGScrollAnim().ShowBoss(speed);
	}
    /// <summary>
    /// 背景揺れ
    /// </summary>
    /// <param name="shakeAmount">揺れ幅</param>
    /// <param name="duration">揺れ持続時間</param>
    /// <param name="callBack"></param>
    /// <param name="isNotSequence"></param>
    public static void ShakeBackground(float shakeAmount, float duration, Action callBack = null, bool isNotSequence = true)
	{
        // Only guarded calls check and set isShake; unguarded calls always shake but still clear
        // the flag when they finish.
        if (isNotSequence) {
            if (Instance.isShake) {
                return;
            }
            Instance.isShake = true;
        }
		// The offset is applied relative to the main camera's local position on x and y only, so
		// the whole view shakes rather than the background object.
		Vector3 shakePos = new Vector3(shakeAmount,shakeAmount,0);
		HOTween.Shake(
			target: Instance.mainCameraTransform,
			time: 0.35f,
			parms: new TweenParms().Prop("localPosition",shakePos,true).OnComplete(()=>
            {
                // Cleared by every finishing shake, guarded or not, before the callback runs.
                Instance.isShake = false;
				if(callBack != null){
					callBack();
				}
			}),
			randomness: 0.1f,		//Shakeの比率
			vibration: 0.12f		//バイブレーション値?
		);
	}
    /// <summary>
    /// 背景揺れ
    /// </summary>
    /// <param name="callBack">コールバック</param>
    /// <param name="isNotSequence">連続発生にするか（シーケンスじゃないとは反しているが…逆方向の名前にしても分かりにくい）</param>
    public static void ShakeBackground(Action callBack = null, bool isNotSequence = false)
	{
        // The default overload's isNotSequence is false, so unguarded unless the caller passes
        // true, as PlayerDamageMotion does.
        float shakeAmount = 2.0f;
        float duration = 0.35f;
        ShakeBackground(shakeAmount, duration, callBack, isNotSequence);
    }

    /// <summary>
    /// 指定された秒数ごとに一定間隔でシェイクする
    /// </summary>
    /// <param name="waitSeconds">List.<float> 指定した秒数ごとにシェイク</param>
    /// <param name="loop">繰り返し回数</param>
    public static void ShakeBackgroundLoop(List<float> waitSeconds, int loop = 0)
    {
        // A positive loop count repeats the sequence that many times in Yoyo mode; zero or less
        // plays it once.
        if (loop > 0)
        {
            Instance.ShakeBgSequence = new Sequence(new SequenceParms().Loops(loop, LoopType.Yoyo));
        }
        else {
            Instance.ShakeBgSequence = new Sequence();
        }

        // 指定秒数ごとにシェイク
        for (int i = 0; i < waitSeconds.Count; i++)
        {
            // Each entry is the wait before one shake, so [0.5, 1.0] shakes at 0.5 s and again at
            // 1.5 s; an empty list yields an empty sequence.
            Instance.ShakeBgSequence.AppendInterval(waitSeconds[i]);
            Instance.ShakeBgSequence.AppendCallback(() =>
            {
                // Unguarded so every scheduled shake fires even if the previous one is still
                // running.
                ShakeBackground(isNotSequence: false);
            });
        }

        Instance.ShakeBgSequence.Play();
    }

    /// <summary>
    /// お化け屋敷用　ランダムな時間で一定時間揺らす
    /// </summary>
    /// <param name="duration">揺らす時間</param>
    public static void ShakeBackgroundLoop(float duration)
    {
        float addTime = 0.3f;

        // The shake count comes from the nominal 0.3 s step, e.g. duration 1.5 gives 5 shakes,
        // while duration 0.1 rounds to 0 and nothing shakes.
        int loopCount = Mathf.RoundToInt(duration / addTime);

        Instance.ShakeBgSequence = new Sequence();
        for (int i = 0; i < loopCount; i++) {
            // Each gap is random between 0.2 and 0.4 s, so the actual total time only approximates
            // duration.
            float addTime2 = UnityEngine.Random.Range(0.2f, 0.4f);
            
            Instance.ShakeBgSequence.AppendInterval(addTime2);
            Instance.ShakeBgSequence.AppendCallback(() =>
            {
                ShakeBackground(isNotSequence: false);
            });
        }

        Instance.ShakeBgSequence.Play();
    }
    


    /// <summary>
    /// トランスフォーム揺れ
    /// 主に敵被弾時のエフェクト
    /// </summary>
    /// <param name="tr">Tr_Sha.</param>
    /// <param name="coefficient">Destination or Coefficient.</param>
    /// <param name="duration">Duration.</param>
    /// <param name="callBack">Call back.</param>
    public static void Shake(Transform tr, float coefficient, float duration, System.Action callBack = null){
		//スケール用のベクトル作成
		Vector3 shakeScale = Vector3.one * coefficient;
		//振動しているなら振動ストップ
		if(HOTween.IsTweening (tr)) {
			// Completing any running tween on tr first keeps a new shake from starting on top of
			// an unfinished one.
			HOTween.Complete(tr);
		}
		//振動開始
		HOTween.Shake(
			target: tr,
			time: duration,
			parms: new TweenParms().Prop("localPosition",shakeScale,true).OnComplete(() =>
			{
				if (callBack != null) {
					callBack();
				}
			}),
            randomness: 0.1f,		//Shakeの比率
            vibration: 0.12f		//バイブレーション値?
		);
	}
	/// <summary>
	/// トランスフォーム揺れオーバーロード
	/// </summary>
	/// <param name="tr">Tr Sha</param>
	/// <param name="coefficient">Des.</param>
	/// <param name="callBack">Call back.</param>
	public static void Shake(Transform tr, float coefficient, System.Action callBack = null){
		// Fixes the shake length at 0.2 seconds.
		Shake(tr,coefficient,0.2f,callBack);
	}

    #region Player animation

    public static float PlayerAnimation(string animName,bool randomEnable = true){
		// Returns whatever the animation controller's AnimationPlay returns for this animation.
		return Instance.playerAnimController.AnimationPlay(animName,randomEnable);
	}

	public static float GetPlayerAnimationTime(string animName){
		return Instance.playerAnimController.AnimationTime(animName);
	}

	public static void PlayerAnimationStop(string animName){
		Instance.playerAnimController.AnimationStop(animName);
	}

	/// <summary>
	/// アイドル状態の実行
	/// </summary>
	/// <param name="animName">Animator の AnimStateName</param>
	/// <returns>再生したモーションまでの所要時間</returns>
	public static float PlayerIdleAnimation(string animName)
	{
		// Idle playback is delegated entirely to the player animation controller.
		return Instance.playerAnimController.AnimationIdle(animName);
	}

	public static void PlayerAngle(Vector3 angle,float duration,float delay)
	{
	    // Rotation toward angle, with its duration and delay, is handled by the player animation
	    // controller.
	    Instance.playerAnimController.PlayerAngle(angle,duration,delay);
            
	}

	#endregion

	#region
	/// <summary>
	/// 魔法陣を出す
	/// </summary>
	public static void MagicCircle(Transform target, Vector3 pos, float length = 0)
	{
		string effectName = "FxSpecialMagicCircle";
		string linkPath = GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + effectName;
			GameObject loadObj = (GameObject)Resources.Load(linkPath);
			// Parented to the player child transform at pos, taking only its rotation from target.
			var go = InGameUtility.InstantiateAddChild(GameCommonReference.PlayerChildTransform.gameObject,loadObj,pos,target.rotation);

		// Lifetime defaults to the particle system's duration; a positive length overrides it, and
		// 0.1 s is added either way, e.g. length 2 destroys it at 2.1 s.
		var duration = go.particleSystem.duration;
		if(length > 0){
			duration = length;
		}

		Destroy(go,duration + 0.1f);
	}
	#endregion


	#region anna
	/// <summary>
	/// アンナのアニメーションをさせる
	/// </summary>
	/// <param name="animName">Animator の AnimStateName</param>
	public static void AnnaAnimation(string animName)
	{
	    // Anna is activated before the tween so the move and the animation are visible.
	    GameCommonReference.AnnaTransform.gameObject.SetActive(true);
        Vector3 pos = GameCommonReference.AnnaTransform.localPosition;
        // For any animation other than "run" Anna is brought to local z 1; for "run" her current z
        // is kept.
        if (animName != "run") {
            pos.z = 1;
        }

        HOTween.To(
            target: GameCommonReference.AnnaTransform,
            time: 0.2f,
            parms: new TweenParms().Prop("localPosition", pos)
                .Prop("localScale", Vector3.one)
                .Ease (EaseType.EaseOutCirc).OnComplete (() => {
                    // The animation starts only after the 0.2 s move and scale tween completes.
                    Instance.GetAnnaAnim ().CrossFade(animName);               
                })
            );
	}

	private Animation GetAnnaAnim() {
        if (annaAnim == null) {
            // Assumes the Animation component sits on Anna's first child; it is cached after the
            // first successful lookup.
            annaAnim = GameCommonReference.AnnaTransform.GetChild(0).animation;
        }
        return annaAnim;
	}

	#endregion

    #region TEST

    void Update() {
    }

    private void TestAnimation() {
        float ranX = UnityEngine.Random.Range(-6.0f, 6.0f);
        float ranY = UnityEngine.Random.Range(0.0f, 10.0f);
        // コイン描画
        if (Input.GetKeyDown(KeyCode.C))
        {
            GetEffectPool("FxCoins",GameCommonReference.FxRewardPath).PlayEffect(new Vector3(ranX, 0.0f, ranY));
            GetEffectPool(GameDefine.ItemVisualType.C1.ToString(), GameCommonReference.FxRewardPath).PlayEffect(new Vector3(ranX, 2.0f, ranY), 1.5f, 1.0f, 0.0f, 1);
        }
    }
    #endregion
}
