/*
 * Reads and writes the player's quest state (HP, speed, attack time, combo count and hold-on
 * flags) and the shared bonus ratios, both fetched from GameInGameDataManager on every call. Most
 * per-princess getters take an index from GameNGUIManager, either the selected or the tapped
 * serial number, and use it into the quest status's hime list. The constructor needs the quest
 * status to exist, and seeds one tutorial princess when the list is empty. HimeRarelity must run
 * before SetupAttackTime, or the attack time stays at the 2.8 default. The class itself keeps only
 * the rarity rank, speed, countdown time, current-skill attribute and rarity, and two flag
 * properties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GamePlayerData
{
	/// <summary>プレイヤーの初速</summary>
	public const float ATTACK_CONSTANT_SPEED = 50;
	/// <summary>おひめちゃんのレア度ランク</summary>
	private int himeRarelityRank;
	/// <summary>プレイヤーの初速</summary>
	private float speed;
	/// <summary>おひめちゃんごとのスキルカウントタイム</summary>
	private float countDownTime;
	/// <summary>現在発動中のスキルのおひめちゃんの属性</summary>
	private GameDefine.AttributeType currentSkillPrincessAttribute;
	/// <summary>現在発動中のスキルのおひめちゃんのレア度</summary>
	private GameDefine.RarelityType currentSkillPrincessRarity;


	/// <summary>コンストラクタ</summary>
	public GamePlayerData ()
	{
		// データ記録
		if (this.GetTmpQuestStatus () == null) {
			// With no quest status the constructor stops here, leaving speed and countDownTime at
			// 0 and no attack time recorded.
			Debug.LogError ("TempQuestStatus is Null");
			return;
		}

		if (this.GetSelectedPrincessList () == null || this.GetSelectedPrincessList ().Count == 0) {
			
			// Tutorial princess: each current value (str, hp, skillGauge) is copied from its base
			// value so both start equal.
			HimeStatus hS = new HimeStatus ();
			hS.id = 40001;
			hS.level = 1;
			hS.love = 1;
			hS.loveMax = 1;
			hS.baseStr = 10;
			hS.baseHp = 50;
			hS.baseSkillGauge = 99;
			hS.str = hS.baseStr;
			hS.hp = hS.baseHp;
			hS.skillGauge = hS.baseSkillGauge;
			hS.cost = 1;

			TempHimeStatus tHS = new TempHimeStatus (0, 0, hS);
			tHS.serialNo = 0;
			tHS.orgId = 0;
			tHS.skillGauge = 99;

			// The quest status takes ownership of the seeded princess; the log below re-reads the
			// list to confirm it now has an entry.
			this.GetTmpQuestStatus ().InitTutorialData (tHS);
			Debug.Log ("...hime.Count: " + this.GetSelectedPrincessList ().Count);
		}

		this.speed = 1.0f;
		// 2.8 matches defaultCountDownTime in HimeRarelity, so a princess below love rank 125
		// keeps the same timer.
		this.countDownTime = 2.8f;
		//初期化時に更新
		this.SetPlayerBaseAttackTime (this.countDownTime);
		// The base time above is recorded unclamped, while SetPlayerAttackTime caps the current
		// time at PLAYER_MAX_TIME.
		this.SetPlayerAttackTime (this.countDownTime);

		this.IsHoldOnIfHp = false;

	}

	/// <summary>
	/// プリンセスのSTRを取得する
	/// </summary>
	public int GetTapPrincessSTR()
	{
		// Uses the tapped princess's serial number; GetCurrentPrincessSTR uses the selected one,
		// and the two can differ.
		int index = GameNGUIManager.GetPrincessTapSerialNumber( );
		return this.GetSelectedPrincess( index ).GetSTR();
	}

	/// <summary>
	/// プリンセスのSTRを取得する
	/// </summary>
	public int GetCurrentPrincessSTR()
	{
		int index = GameNGUIManager.GetPrincessSerialNumber( );
		return this.GetSelectedPrincess( index ).GetSTR();
	}
	
	/// <summary>
	/// プリンセスのSTRを取得する
	/// </summary>
	public int GetSelectedPrincessSTR(int index)
	{
		return this.GetSelectedPrincess( index ).GetSTR();
	}
	
	/// <summary>
	/// STR補正を消す
	/// </summary>
	public void ResetSTRLeverage()
	{
		// Clears only the shared skill STR ratio; each princess's own STR is reset by ResetSTR or
		// ResetAllSTR.
		DataRatio( ).ResetSTRSkillRatio( );
	}

	/// <summary>
	/// プレイヤーデータのSTRをリセットする
	/// </summary>	
	public void ResetSTR(){
		// Str補正値のみをリセットする
		int index = GameNGUIManager.GetPrincessSerialNumber( );
		// Resets only the selected princess; ResetAllSTR below walks the whole list.
		this.GetSelectedPrincessList( )[ index ].ResetSTR( );
		
		Debug.Log ("ResetCurrentSTR----- " + index);
	}
	
	/// <summary>
	/// プレイヤーデータのSTRをリセットする
	/// </summary>	
	public void ResetAllSTR(){
		foreach( ITempHimeStatus himeStatus in this.GetSelectedPrincessList( ) )
		{
			himeStatus.ResetSTR();
		}
	}


	/// <summary>
	/// おひめちゃんリストを取得する
	/// </summary>
	public List<TempHimeStatus> GetSelectedPrincessList(){

		ITempQuestStatus tmpQuest = this.GetTmpQuestStatus( );

		//データのチェック
		if( tmpQuest == null ) return null;

		// Null only when the quest status is missing; callers that iterate this list assume it is
		// not.
		return tmpQuest.hime;
	}

	/// <summary>
	/// プレイヤーの（キャンバスに）選択されたおヒメちゃん使用する
	/// </summary>
	/// <returns>The player hime.</returns>
	/// <param name="index">Index.</param>
	public ITempHimeStatus GetSelectedPrincess( int index ){

		// Goes straight to the hime list without the null check above, so index must lie within
		// that list.
		return this.GetTmpQuestStatus().hime[index];
	}
	
	/// <summary>
	/// スキルが効果中のプリンセスを返す
	/// </summary>
	public List<ITempHimeStatus> GetCurrentlySkillPrincessList( )
	{
		List<ITempHimeStatus> returnLst  = new List<ITempHimeStatus>();
		
		foreach( ITempHimeStatus tHS in this.GetSelectedPrincessList( ) ) {
			// Only a strictly positive remaining duration counts; a skill at exactly 0 is treated
			// as ended.
			if( tHS.GetSkillDuration( ) > 0 ){
				returnLst.Add( tHS );
			}
		}
		
		return returnLst;
	}

	
	/// <summary>
	/// おひめちゃんレアリティ
	/// </summary>
	public void HimeRarelity()
	{
		string stRarelity = this.GetHimeRarelity().ToString();
		// Drops the last character of the rarity enum name before matching. A name that matches no
		// case leaves himeRank at 0, the same as N, and an empty name would make Substring throw.
		string  stRarity	= stRarelity.Substring(0, stRarelity.Length - 1);
		// The love rank used below is the selected princess's loveMax, not her current love.
		int     addRank = this.GetHimeStatus().loveMax;
		
		//初期化
		float  defaultCountDownTime = 2.8f;
		float	  buryo				= 1.0f;
		int       himeRank      = 0;
		
		// レア度と恋愛ランクからプレイヤーの攻撃時間タイマーを計算する
		switch( stRarity )
		{
		case "N":
			himeRank = 0;
			break;
		case "R":
			himeRank = 1;
			break;
		case "HR":
			himeRank = 2;
			break;
		case "SR":
			himeRank = 3;
			break;
		}

		// The rank is only stored for GetRarelityRank; the timer below depends on love rank alone.
		this.himeRarelityRank = himeRank;


		//カウントダウン時間
		this.countDownTime = defaultCountDownTime ;
		//恋愛ランク
		if( addRank == 200 ) {
			this.countDownTime = defaultCountDownTime + ( buryo * 1.0f );
		} else
		if( addRank >= 175 ) {
			this.countDownTime = defaultCountDownTime + ( buryo * 0.75f );
		} else
		if( addRank >= 150 ) {
			this.countDownTime = defaultCountDownTime + ( buryo * 0.5f );
		} else
		if( addRank >= 125 ) {
			this.countDownTime = defaultCountDownTime + ( buryo * 0.25f );
		}
	}


	/// <summary>
	/// スピードをセットする
	/// </summary>
	public void SetupSpeed()
	{
		// 引っ張りガイドの距離によって決まるスピード
		this.SetPlayerSpeed( this.speed );
		//max記録
		this.GetTmpQuestStatus().PlayerMaxSpeed( this.speed ) ;
	}
	
	/// <summary>
	/// 攻撃できる時間ゲージのセット
	/// </summary>
	public void SetupAttackTime()
	{
		//レアリティと恋愛度によって決まる時間
		float atTime = Mathf.Min ( GameInGameDataRatio.PLAYER_MAX_TIME, this.countDownTime );

		// The clamped time is written as both current and base attack time, so the gauge starts
		// full.
		this.SetPlayerAttackTime( atTime );
		this.SetPlayerBaseAttackTime(  atTime );
		
		// Gauge scale is the time relative to the 2.8 default, kept within 1 to 3: 3.8 gives about
		// 1.36, and 2.8 or less gives 1.
		this.DataRatio().AttackTimeGaugeDist = Mathf.Min (3, Mathf.Max (1, atTime / 2.8f));
	}

	/// <summary>プレイヤーのHPの取得</summary>
	public int GetPlayerMaxHp()
	{
		//ダメージUPはここで足す
		int maxHp = GetTmpQuestStatus( ).maxHp + DataRatio( ).DefaultHPUp;
		return maxHp;
	}

	/// <summary>プレイヤーのHPの取得</summary>
	public int GetPlayerHp()
	{
		//実体データがおかしかったら補正
		int hp = GetTmpQuestStatus( ).hp;
		int maxHp = GetTmpQuestStatus( ).maxHp + DataRatio( ).DefaultHPUp;
		// Clamps a stored HP that is out of range to 0..maxHp without writing it back; for
		// example, hp 120 with maxHp 100 reads as 100.
		if (hp <= 0) {
			hp = 0;
		}
		if (hp > maxHp) {
			hp = maxHp;	
		}
		return hp;
	}

	/// <summary>プレイヤーの現在のhpを返す</summary>
	public int GetCurrentPrincessHp()
	{
		int index = GameNGUIManager.GetPrincessSerialNumber( );
		return this.GetSelectedPrincess( index ).hp;
	}
	
	/// <summary>プレイヤーのHPの取得</summary>
	public int GetSelectedPrincessHP(int index)
	{
		return this.GetSelectedPrincess( index ).hp;
	}

	/// <summary>プレイヤーのHPをリセット(アナの補正付)</summary>
	public void ResetHP(){
		// The HP bonus is passed along so the reset value includes it.
		int hp = DataRatio( ).DefaultHPUp;
		this.GetTmpQuestStatus().ResetHP( hp );
	}

	/// <summary>プレイヤーのHPの表示を更新</summary>
	public void RefreshHP(bool isRecover = false){
		// Sends the clamped HP and the bonus-adjusted max, so the display never shows HP outside
		// 0..max.
		GameNGUIManager.SetPlayerHP(this.GetPlayerHp(), this.GetPlayerMaxHp(), isRecover);
	}

	/// <summary>プレイヤーの攻撃するスピードを設定</summary>
	public float GetPlayerSpeed()
	{
		// Stored speed plus the bonus ratio, scaled by 50: 1.0 + 0.2 gives 60, and 1.5 + 0.4 gives
		// 95, which is capped at 90.
		float speed = ( this.GetTmpQuestStatus().speed + DataRatio( ).AddSpeedUpRatio ) * ATTACK_CONSTANT_SPEED;
		float 	maxSpeed = 90.0f;
		return Mathf.Min(speed, maxSpeed);

	}

	/// <summary>プレイヤーの攻撃するスピードを加算</summary>
	public void SetPlayerSpeed(float addSpeed) {
		// Writes only when the new value is at least the stored speed, so the stored speed never
		// decreases here; ResetSpeed is the way down.
		if (this.GetTmpQuestStatus().speed <= addSpeed) {
			this.GetTmpQuestStatus().PlayerSpeed( addSpeed );
		}
	}

	/// <summary>プレイヤーの初速をリセット </summary>
	public void ResetSpeed(){
		///最高初速初期化
		this.GetTmpQuestStatus( ).ResetSpeed( );
	}

	/// <summary>おヒメちゃんのレア度を返す</summary>
	public int GetRarelityRank()
	{
		return himeRarelityRank;
	}

	/// <summary>初期攻撃時間の最大を記録</summary>
	public void SetPlayerBaseAttackTime( float baseAT ){
		///初期時間の最大を記録
		this.GetTmpQuestStatus().BaseAttackTime( baseAT );
	}

	/// <summary>プレイヤーの攻撃時間を取得</summary>
	public float GetPlayerAttackTime()
	{
		return GetTmpQuestStatus().attackTime;
	}
	
	/// <summary>プレイヤーの攻撃時間を加算</summary>
	public void SetPlayerAttackTime(float atime) {
		float maxTime = Mathf.Min( GameInGameDataRatio.PLAYER_MAX_TIME, atime );
		this.GetTmpQuestStatus().AttackTime( maxTime );
	}

	///<summary>プレイヤーの攻撃時間をリセット </summary>
	public void ResetAttackTime(){
		this.GetTmpQuestStatus( ).ResetAttackTime();

	}
	
	/// <summary>おひめちゃんの属性を取得</summary>
	public GameDefine.AttributeType GetAttributeType()
	{
		// The princess's raw attribute goes through the in-game checker, which may map it to a
		// different value.
		return GameInGameDataManager.GetInGameChecker( ).GetAttribute( GetHimeInfo( ).attributeType );
	}
	
	/// <summary>おひめちゃんの属性を取得</summary>
	public GameDefine.AttributeType GetTapAttributeType()
	{
		int tapIndex = GameNGUIManager.GetPrincessTapSerialNumber( );
		return GameInGameDataManager.GetInGameChecker( ).GetAttribute( GetHimeInfo( tapIndex ).attributeType );
	}
	

	
	/// <summary>現在発動中のスキルのおひめちゃんの属性を取得</summary>
	public GameDefine.AttributeType GetCurrentSkillAttributeType()
	{
		return this.currentSkillPrincessAttribute;
	}

	/// <summary>おひめちゃんのレア度を取得</summary>
	public GameDefine.RarelityType GetHimeRarelity()
	{
		return GetHimeInfo( ).rare;
	}
	
	/// <summary>おひめちゃんのレア度を取得</summary>
	public GameDefine.RarelityType GetTapHimeRarelity()
	{
		int tapIndex = GameNGUIManager.GetPrincessTapSerialNumber( );
		return GetHimeInfo( tapIndex ).rare;
	}
	
	/// <summary>現在発動中のスキルのおひめちゃんのレア度を取得</summary>
	public GameDefine.RarelityType GetCurrentSkillHimeRarelity()
	{
		return this.currentSkillPrincessRarity;
	}

	///<summary>現在発動中のスキルのおひめちゃんの属性を設定</summary>
	public void SetCurrentSkillPrincessAttribute( GameDefine.AttributeType atType )
	{
		this.currentSkillPrincessAttribute = GameInGameDataManager.GetInGameChecker( ).GetAttribute( atType );
	}
	
	///<summary>現在発動中のスキルのおひめちゃんの属性をリセット(デフォルトでは現在選択中のプレイヤーの属性に設定)</summary>
	public void ResetCurrentSkillPrincessAttribute( )
	{
		// Falls back to the currently selected princess, so call this after the selection is
		// final.
		this.currentSkillPrincessAttribute = this.GetAttributeType();
	}

	///<summary>現在発動中のスキルのおひめちゃんのレア度を設定</summary>
	public void SetCurrentSkillPrincessRarity( GameDefine.RarelityType rType )
	{
		this.currentSkillPrincessRarity = rType;
	}
	
	///<summary>現在発動中のスキルのおひめちゃんのレア度をリセット(デフォルトでは現在選択中のプレイヤーのレア度に設定)</summary>
	public void ResetCurrentSkillPrincessRarity( )
	{
		this.currentSkillPrincessRarity = this.GetHimeRarelity();
	}

	/// <summary>コンボ数を取得</summary>
	public int GetComboCount()
	{
		return GetTmpQuestStatus().comboCount;
	}

	/// <summary>コンボ数を加算</summary>
	public void AddComboCount()
	{
		// A limit of 0 or less means no cap; otherwise counting stops at the limit. With a limit
		// of 5, a count of 5 is no longer incremented.
		if (this.LimitComboCount <= 0) {
			GetTmpQuestStatus ().ComboCount ();

		} else if (this.LimitComboCount > 0 && this.GetComboCount() < this.LimitComboCount) {

			GetTmpQuestStatus ().ComboCount ();
		}
	}

	/// <summary>コンボ数をリセット</summary>
	public void ResetComboCount()
	{
		//スキル効果終了時にリセット
		ResetLimitComboCount ();
		//コンボ数リセット
		GetTmpQuestStatus ().ResetComboCount ();
	}

	/// <summary>おひめちゃんのInfomationの取得 </summary>
	public IHimeInfo GetHimeInfo()
	{
		int index = GameNGUIManager.GetPrincessSerialNumber( );
		// The selected princess's id is looked up in DataManager, so the info follows the current
		// UI selection.
		int id = GetSelectedPrincessList( )[ index ].himeStatus.id;
		return DataManager.GetHimeInformation( id );
	}

	/// <summary>おひめちゃんのInfomationの取得：index -> 特定のインデックスのおひめちゃんの情報を取得したい場合 </summary>
	public IHimeInfo GetHimeInfo( int index )
	{
		int id = GetSelectedPrincessList( )[ index ].himeStatus.id;
		return DataManager.GetHimeInformation( id );
	}

	/// <summary>おひめちゃんのStatusの取得</summary>
	public HimeStatus GetHimeStatus()
	{
		int index = GameNGUIManager.GetPrincessSerialNumber( );
		return GetSelectedPrincessList( )[ index ].himeStatus;
	}
	/// <summary>おひめちゃんのStatusの取得：index -> 特定のインデックスのおひめちゃんの情報を取得したい場合 </summary>
	public HimeStatus GetHimeStatus( int index )
	{
		return GetSelectedPrincessList( )[ index ].himeStatus;
	}



	/// <summary>おひめちゃんのスキル効果終了時のコンボ数の上限値の取得</summary>
	public int LimitComboCount { 
		// Defaults to 0, meaning no cap; ResetComboCount restores 0 before clearing the combo.
		get;
		private set;
	}

	/// <summary>おひめちゃんのスキル効果終了時のコンボ数の上限値をセット</summary>
	public void SetLimitComboCount( int limitCount )
	{
		LimitComboCount = limitCount;
	}

	/// <summary>おひめちゃんのスキル効果終了時のコンボ数の上限をリセット</summary>
	public void ResetLimitComboCount()
	{
		LimitComboCount = 0;
	}

	/// <summary>GameInGameDataManagerの参照</summary>
	private ITempQuestStatus GetTmpQuestStatus()
	{
		// Every quest-state access goes through here, so all instances share the state held by
		// GameInGameDataManager.
		return GameInGameDataManager.GetTempQuestStatus();
	}



	//ホールドオン
	public bool
		IsHoldOnIfHp {
		// Starts false in the constructor and is changed only by the two methods below.
		get;
		private set;
	}

	public void CheckIsHoldOnIfHp( )//if構文で行うbool
	{
		IsHoldOnIfHp = true;
		Debug.Log(InGameLogUtility.UpdateValue("IsHoldOnIfHp :" +IsHoldOnIfHp));
	}

	public void ResetIsHoldOnIfHp( )//if構文で行うbool
	{
		IsHoldOnIfHp = false;
		Debug.Log(InGameLogUtility.UpdateValue("IsHoldOnIfHp :" +IsHoldOnIfHp));
	}


	/// <summary>
	/// HOLD ON　開始済みか
	/// </summary>
	public bool IsHoldOn{
		get {
			// The start flag is set by IsPlayerHoldOnTiming once HP would drop below 1.
			return this.GetTmpQuestStatus().isHoldOnStart;	//tmpstatus
		}
	}

	/// <summary>
	/// HOLD ON　終了済みか
	/// </summary>
	public bool IsHoldOnEnd{
		get {
			return this.GetTmpQuestStatus().isHoldOnEnd;	//tmpstatus
		}
	}

	/// <summary>
	/// HoldOnできる回数を取得
	/// </summary>
	public int GetHoldOnCount()
	{
		return this.GetTmpQuestStatus().holdOnCount;
	}

	/// <summary>HoldOnできる回数を設定</summary>
	public void SetHoldOnCount(int count)
	{
		this.GetTmpQuestStatus().SetHoldOnCount(count);
	}
	
	/// <summary>HoldOnできる回数を減らす</summary>
	public void SubHoldOnCount (int subCount = 1)
	{
		this.GetTmpQuestStatus().SubHoldOnCount( subCount );
	}
	
	
	/// <summary>
	/// プレイヤーがトドメのタイミング
	/// </summary>
	/// <returns>The player hold on timing.</returns>
	public bool IsPlayerHoldOnTiming( int damage )
	{
		
		//処理のスキップ
		if( this.GetTmpQuestStatus().isHoldOnEnd ) return false;
		
		bool hold = false;
		//処理のスキップ
		if( this.GetHoldOnCount() <= 0 ) return hold;
		
		// Checks run in order (end flag, remaining count, then HP), and the count is not reduced
		// here. Damage is added, so a hit of -30 on 30 HP gives 0 and starts hold-on.
		if( this.GetPlayerHp() + damage < 1)
		{
			hold = true;
			this.GetTmpQuestStatus().SetHoldOnStartFlag();
		}
		
		return hold;
	}

	/// <summary>GameInGameDataManagerの参照</summary>
	private GameInGameDataRatio DataRatio( )
	{
		// Shared ratio data with bonuses (HP up, speed up, STR skill ratio, gauge scale), read
		// fresh on each call.
		return GameInGameDataManager.GetInGameDataRatio();
	}
}
