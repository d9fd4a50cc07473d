/*
 * Base MonoBehaviour for objects on the battle field. It turns player slashes that arrive as
 * collisions, triggers or weak-point callbacks into damage, HP changes, on-screen numbers,
 * effects, state changes and item drops. Unity's Awake, Start, Update and physics messages are
 * forwarded to virtual hooks that subclasses override. Generate must run before any member that
 * reads GetTempBattlePlaceStatus, because HP, turns and type all come from the data it stores. A
 * hit travels through _Attack, _AttackFunc, Hit, HitFunc, HPMeter and HitChangeState, sharing
 * playerTag, damageCount, damageCapacity and the princess attribute fields along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TalsaRa;

/// <summary>
/// Subclasses fill in the empty virtual hooks; this class keeps the shared hit, damage, UI and drop
/// logic.
/// </summary>
public class GameBattleObjectBase : MonoBehaviour
{
    /// <summary>
    /// ChangeActionPattern calls one hook for every value except NONE; NONE is the state OnAwake
    /// starts in and runs no hook.
    /// </summary>
    public enum ActionPattern {
        DISPLAY = 0,
        NORMAL,
        STOP,
        SLOW,
        PALSY,
        FREE,
        DAMAGE,
        DEATH,
        ATTACK,
        NONE,
        TURN
    }

    /// <summary>
    /// Each collision, trigger or weak-point hit overwrites this with the tag of the other object;
    /// "Player", "PlayerBranch" and "PlayerSlash" then decide which damage, combo and ability rules
    /// apply.
    /// </summary>
    protected string playerTag = "Player";
    protected List<WeakPointBase> weakPoints;
    protected ActionPattern actionState;

    protected GameObject parentObject;
    protected GameObject shadow;
    protected Vector3 defaultPosition;
    protected Vector3 defaultTargetPosition;
    protected float delayTime;
    protected float randomX;

    protected float defence;
    protected float specialDefence;

    /// <summary>
    /// Upper bound applied to receiveDamagePoint. Hit() and Hit(int) reset it to the normal limit;
    /// the four-argument Hit raises it to the all-attack limit for its own call and then sets it
    /// back.
    /// </summary>
    protected int damageCapacity = GameDefine.GAME_ATTACK_DAMAGE_LIMIT;

    protected bool isStop;
    protected bool isAttackPlayer;
    protected bool isCritical;
    protected bool isTriggerDefault;
    protected bool isConfuse;
    protected bool isPalsy;
    protected bool isSubTurn;
    protected bool isExplosion;

    protected SkillResistBase skillResist;

    protected float colliderSizeX;
    protected float colliderSizeY;
    protected float colliderSizeZ;
    protected float conditionPosX;
    protected float conditionPosZ;
    protected float conditionPosY;
    protected float conditionEffectPosX;
    protected float conditionEffectPosZ;
    protected float conditionEffectPosY;
    protected bool isJustFirstEffectFlg;
    protected bool isDropObject;

    /// <summary>
    /// Angle limits, in degrees, used by ChkAngleTrigger and ChkAngleCollision to sort hits into
    /// front and back.
    /// </summary>
    protected float frontAngleRange = 60f;
    protected float backAngleRange = 120f;
    /// <summary>
    /// Multipliers for the hit-effect offset in HitEffect; SetColliderSize replaces these defaults
    /// with values taken from the collider.
    /// </summary>
    protected float hitEffectZ = 1f;
    protected float hitEffectY = 1f;

    public SkillResistBase SkillResist {
      get {
        return this.skillResist;
      }
    }

    protected GameEnemyParameterUI paramUI;
    protected GameEnemyInfoIcon infoIcon;
    protected int receiveDamagePoint;       // 1回あたりに受けたダメージ数
    protected GameDefine.ItemVisualType itemVisualType;

    protected GameObject _3dUI;

    protected GameDefine.AttributeType princessAttribute;
    protected GameDefine.RarelityType princessRarelity;
    protected InGameTextPool.DamagePattern pattern;
    protected GameBattleObjectData battleData;

    /// <summary>
    /// Number of hit repetitions still to run in the _Attack loop. It is set from the floored
    /// plural-attack count and also passed to PlayerAttackDamage.
    /// </summary>
    protected int damageCount;
    protected int toPlayerDamage;

    public Transform target { get; protected set; }
    public bool FrontHit { get; protected set; }
    public bool BackHit { get; protected set; }
    public bool FixedDamageHit { get; set; }
    public GameObject missSwingLabelBase { get; set; }
    public GameObject missSwingLabel { get; set; }
    public bool IsAttack { get; protected set; }

    public void ResetAttackFlag(){
        IsAttack = false;
    }

    public void SetAttackFlag(bool isFlag){
        IsAttack = isFlag;
    }

    public bool IsAttackPlayer { get; protected set; }

    public void SetAttackPlayerFlag(bool isFlag){
        IsAttackPlayer = isFlag;
    }

    public void ResetAttackPlayerFlag(){
        IsAttackPlayer = false;
    }

    public int ToPlayerDamage { get; protected set; }

    public void SetToPlayerDamage(int damageValue){
        ToPlayerDamage = damageValue;
    }

    public void ResetToPlayerDamage(){
        ToPlayerDamage = 0;
    }

    public bool IsSuka { get; protected set; }

    public void SetSukaFlag(bool isFlag){
        IsSuka = isFlag;
    }

    public bool IsHit { get; protected set; }

    public virtual bool IsExplosion { get; protected set; }

    public void SetExplosionFlag(bool isFlag){
        IsExplosion = isFlag;
    }

    public bool IsPalsy { get; protected set; }

    /// <summary>
    /// Writes the isPalsy field; the IsPalsy auto-property above holds its own value and is not
    /// touched here.
    /// </summary>
    public void SetPalsyFlag(bool isFlag){
        isPalsy = isFlag;
    }

    public bool IsStatusFreeze { get; set; }

    protected float WeakPointRatio { get; set; }

    /// <summary>
    /// criticalColor is also the default numeral and attribute color, returned whenever the
    /// attribute rate is exactly 1.
    /// </summary>
    protected readonly static Color32 criticalColor      = new Color32(255, 230, 0, 255);
    protected readonly static Color32 FireHitColor       = new Color32(255, 0, 0, 255);
    protected readonly static Color32 FireRegistColor    = new Color32(128, 0, 0, 255);
    protected readonly static Color32 WaterHitColor      = new Color32(0, 0, 255, 255);
    protected readonly static Color32 WaterRegistedColor = new Color32(0, 0, 128, 255);
    protected readonly static Color32 WindHitColor       = new Color32(0, 255, 0, 255);
    protected readonly static Color32 WindRegistedColor  = new Color32(0, 128, 0, 255);
    protected readonly static Color32 DarkHitColor       = new Color32(255, 0, 255, 255);
    protected readonly static Color32 DarkRegistedColor  = new Color32(128, 0, 128, 255);
    protected readonly static Color32 LightHitColor      = new Color32(255, 255, 0, 255);
    protected readonly static Color32 LightRegistedColor = new Color32(128, 128, 0, 255);
    protected readonly static Color32 recoverColor = Color.green;
    protected readonly static Color32 giveDamageColor = Color.red;

    public bool isBlind { get; set; }

    public float blindValue { get; set; }

    public bool isDefenceDown { get; set; }

    public float defenceDownValue { get; set; }

    public bool isSTRDown { get; set; }

    public float STRDownValue { get; set; }

    public bool isFascinate { get; set; }

    public bool isLevitate { get; set; }

    public Color32 GetGiveDamageColor()
    {
        return giveDamageColor;
    }

    public void SetSubTurnFlag(bool isSub)
    {
        isSubTurn = isSub;
    }

    /// <summary>
    /// Sets isSubTurn to true, the same value OnAwake uses; while it is true, TurnChecker counts
    /// this object's turns down.
    /// </summary>
    public void ResetSubTurnFlag() {
        isSubTurn = true;
    }

    /// <summary>
    /// Reads the type from the battle data, so it throws if Generate has not stored data yet.
    /// </summary>
    public GameDefine.BattleObjType BattleObjType { get { return GetTempBattlePlaceStatus().type; } }

    public float DelayAttackTime { get { return delayTime; } set { delayTime = value; } }

    public float DurationAttackTime { get; set; }

    public int BattleObjectTurn { get { return GetTempBattlePlaceStatus().turn; } }

    public void AddBattleObjectTurn(int addPoint) {
        GetTempBattlePlaceStatus().AddTurn(addPoint);
    }

    /// <summary>
    /// Alive needs HP above zero and the Escape state off, so an escaped object with HP left still
    /// counts as not alive.
    /// </summary>
    public bool IsAlive {
        get { return (0 < GetTempBattlePlaceStatus().hp && GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape) == false); }
    }

    /// <summary>
    /// Hidden covers both no longer alive and already in the DEATH action pattern; _AttackFunc uses
    /// it to skip abilities on an object the hit has just killed.
    /// </summary>
    public bool IsHidden {
        get { return !IsAlive
                || GetActionPattern() == ActionPattern.DEATH; }
    }

    public bool IsMonster()
    {
        return (BattleObjType == GameDefine.BattleObjType.MONSTER || BattleObjType == GameDefine.BattleObjType.MID_BOSS);
    }

    public bool IsMidBoss()
    {
        return (BattleObjType == GameDefine.BattleObjType.MID_BOSS);
    }

    /// <summary>
    /// Boss status is asked of the in-game checker rather than read from BattleObjType, so MID_BOSS
    /// and boss are decided separately.
    /// </summary>
    public bool IsBoss()
    {
        return GameInGameDataManager.GetInGameChecker().IsBossObject(this);
    }

    /// <summary>
    /// The setting is copied to every weak point's collider, so turning the body off also stops its
    /// weak points from taking hits.
    /// </summary>
    public bool ColliderEnable {
        get { return this.collider.enabled; }
        set {
            this.collider.enabled = value;
            if (weakPoints != null) {
                weakPoints.ForEach(obj=>obj.collider.enabled = value);
            }
        }
    }

    /// <summary>
    /// Trigger mode lets the slash pass through instead of bouncing; TrajectoryTypeCheck and
    /// SetPenetration drive it, and the weak points follow the same setting.
    /// </summary>
    public bool ColliderIsTrigger {
        get { return this.collider.isTrigger; }
        set {
            this.collider.isTrigger = value;
            if (weakPoints != null) {
                weakPoints.ForEach(obj=>obj.collider.isTrigger = value);
            }
        }
    }

    public GameDefine.AttributeType EnemyAttribute { get; protected set; }

    protected GameInGameDataRatio GetInGameDataRatio()
    {
        return GameInGameDataManager.GetInGameDataRatio();
    }

    /// <summary>
    /// Default attack order and duration; subclasses override these, and the turn-execute pair
    /// below works the same way.
    /// </summary>
    public virtual int GetAttackOrder() {
        return 1;
    }

    public virtual float GetAttackTime() {
        return 0.17f;
    }

    public virtual bool IsTurnExecute()
    {
        return false;
    }

    public virtual int GetTurnExecuteOrder() {
        return 1;
    }

    public virtual float GetTurnExecuteTime() {
        return 0.17f;
    }
    //-------------------------------------------------------
    // 基底関数
    void Awake() {
        OnAwake();
    }

    void Start() {
        OnStart();
    }

    // Update is called once per frame
    void Update() {
        OnUpdate();
    }

    protected virtual void OnStart() {}
    protected virtual void OnUpdate() {}
    protected virtual void OnLateUpdate(){}

    /// <summary>
    /// Physics callbacks are forwarded so subclasses can change the battle reaction without
    /// redeclaring the Unity messages.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        OnBattleCollisionEnter(collision);
    }

    void OnTriggerEnter(Collider collider){
        OnBattleTriggerEnter(collider);
    }

    void OnTriggerStay(Collider collider) {
        OnBattleTriggerStay(collider);
    }

    void OnTriggerExit(Collider collider){
        OnBattleTriggerExit(collider);
    }

    /// <summary>
    /// Compares this object's facing with the player's. With the default 60 and 120, FrontHit is
    /// set only above 120° (for example 150°), BackHit only below 60°, and between them neither is
    /// set and the shared attack direction is left as it was.
    /// </summary>
    protected void ChkAngleTrigger(Transform t) {
        if (target == null) {
            return;
        }
        Vector3 targetForward = target.forward;
        Vector3 playerForward = t.forward;
        float angle = Vector3.Angle(targetForward, playerForward);
        FrontHit = angle > frontAngleRange && angle > backAngleRange;
        BackHit = angle < backAngleRange && angle < frontAngleRange;
        if (FrontHit) {
            GameCommonStatus.SetPlayerAttackDirection(GameCommonStatus.GamePlayerAttackDirection.FRONT);
        }
        if (BackHit) {
            GameCommonStatus.SetPlayerAttackDirection(GameCommonStatus.GamePlayerAttackDirection.BACK);
        }
    }

    /// <summary>
    /// Uses the direction from the contact point to t instead of t's facing. FrontHit holds only
    /// when the angle is at most both limits (60° or less by default), BackHit only when it is at
    /// least both (120° or more); in between, the shared direction is not changed.
    /// </summary>
    protected void ChkAngleCollision(Transform t, Vector3 point) {
        if (target == null) {
            return;
        }
        Vector3 targetForward = target.forward;
        Vector3 hitDirection = t.position - point;
        float angle = Vector3.Angle(targetForward, hitDirection);
        FrontHit = !(angle > frontAngleRange || angle > backAngleRange);
        BackHit = !(angle < backAngleRange || angle < frontAngleRange);
        if (FrontHit) {
            GameCommonStatus.SetPlayerAttackDirection(GameCommonStatus.GamePlayerAttackDirection.FRONT);
        }
        if (BackHit) {
            GameCommonStatus.SetPlayerAttackDirection(GameCommonStatus.GamePlayerAttackDirection.BACK);
        }
    }

    //-------------------------------------------------------
    // 初期化に関する関数
    protected virtual void OnAwake()
    {
        isStop = false;
        IsAttack = false;
        isCritical = false;
        isTriggerDefault = false;
        actionState = ActionPattern.NONE;
        damageCount = 1;
        toPlayerDamage = 0;
        WeakPointRatio = 1.0f;
        isSubTurn = true;
        isConfuse = false;
        isBlind = false;
        blindValue = 0.0f;
        isDefenceDown = false;
        defenceDownValue = 0.0f;
        isSTRDown = false;
        STRDownValue = 1.0f;
        isFascinate = false;
        isJustFirstEffectFlg = false;
        isLevitate = false;
        defence = 0.0f;
        pattern = InGameTextPool.DamagePattern.NORMAL;
        // Weak points are gathered here, before Generate moves them under the parent, so the list
        // still reaches them after they stop being children.
        weakPoints = new List<WeakPointBase>((GetComponentsInChildren<WeakPointBase>()));
        skillResist = GetComponent<SkillResistBase>();
        // Sizes must exist before anything reads the hit-effect or condition positions, so this
        // runs during Awake.
        SetColliderSize();
        // Template that ShowAttackMissSwing instantiates; it is loaded once per object.
        missSwingLabelBase = Resources.Load("Game/Prefabs/GUI/Draw/MissSwing") as GameObject;
    }

    /// <summary>
    /// Reads the collider's size into the size fields. For a box of size (2,4,6): hitEffectZ=3,
    /// hitEffectY=1, conditionPosY=3.5, conditionPosZ=1, conditionEffectPosY≈2.22,
    /// conditionEffectPosZ=-3. A capsule uses its radius for both X and Z, and a sphere uses its
    /// radius for every axis. With no matching collider the sizes stay 0.
    /// </summary>
    protected virtual void SetColliderSize()
    {
        var box = (this.collider as BoxCollider);
        var capside = (this.collider as CapsuleCollider);
        var sphere = (this.collider as SphereCollider);

        if (box != null) {
            colliderSizeX = box.size.x;
            colliderSizeZ = box.size.z;
            colliderSizeY = box.size.y;
            hitEffectZ = colliderSizeZ / 2.0f;
            hitEffectY = colliderSizeY / 4.0f;
        }

        if (capside != null) {
            colliderSizeX = capside.radius;
            colliderSizeZ = capside.radius;
            colliderSizeY = capside.height;
            hitEffectZ = colliderSizeZ;
            hitEffectY = colliderSizeY / 4.0f;
        }

        if (sphere != null) {
            hitEffectY = colliderSizeX = colliderSizeY = sphere.radius;
            hitEffectZ = colliderSizeZ = sphere.radius;
        }

        // The X offset mirrors a tenth of the local X; at localPosition.x = 5 the condition marker
        // sits at -0.5.
        conditionPosX = -transform.localPosition.x / 10.0f;
        conditionPosY = colliderSizeY / 2.0f + 1.5f;
        conditionPosZ = colliderSizeZ / 2.0f - 2.0f;

        conditionEffectPosX = -transform.localPosition.x / 10.0f;
        conditionEffectPosY = colliderSizeY / 1.8f;
        conditionEffectPosZ = -colliderSizeZ / 2.0f;
        
    }

    public virtual Vector3 GetConditionDisplayEffectPos()
    {
        return new Vector3(conditionEffectPosX, conditionEffectPosY, conditionEffectPosZ);
    }

    protected virtual Vector3 GetConditionDisplayPos()
    {
        return new Vector3(conditionPosX, conditionPosY, conditionPosZ);
    }

    //-------------------------------------------------------
    // 攻撃判定に関する関数
    protected virtual void OnBattleCollisionEnter(Collision collision) {
        //カノン状態では当たり判定を無効
        if (GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.CANNON)
        {
            return;
        }
        // The direction is only checked for a live object hit by "Player", but playerTag,
        // damageCount and the attack coroutine are updated for every tag.
        if (IsAlive && collision.gameObject.CompareTag("Player")) {
            ChkAngleCollision(GameCommonReference.PlayerChildTransform, collision.contacts[0].point);
        }
        playerTag = collision.gameObject.tag;
        // The plural attack count is floored, so 2.7 becomes 2 repetitions and anything below 1
        // becomes 0, which still gives one hit in _Attack.
        damageCount = Mathf.FloorToInt(GetInGameDataRatio().GetPluralAttackCount());
        if (playerTag == "PlayerBranch") {
            // A branch that touches this object is told to explode as soon as contact happens.
            GamePlayerBranch branch = collision.collider.GetComponent<GamePlayerBranch>();
            if(branch != null) branch.Explosion();
        }
        // Started even when not in the slash sequence; _Attack itself returns at once outside
        // PLAYER_SLASH or during slip.
        StartCoroutine(_Attack());
    }

    protected virtual void OnBattleTriggerEnter(Collider collider) {
        //カノン状態では当たり判定を無効
        if (GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.CANNON)
        {
            return;
        }
        if (IsAlive && collider.gameObject.CompareTag("Player")) {
            ChkAngleTrigger(GameCommonReference.PlayerChildTransform);
        }
        playerTag = collider.gameObject.tag;
        damageCount = Mathf.FloorToInt(GetInGameDataRatio().GetPluralAttackCount());
        if (playerTag == "PlayerBranch") {
            GamePlayerBranch branch = collider.GetComponent<GamePlayerBranch>();
            if(branch != null) branch.Explosion();
        }
        StartCoroutine(_Attack());
    }

    /// <summary>
    /// Weak points call this through the delegate set in Generate. The given ratio replaces
    /// WeakPointRatio and stays in effect for later hits; this class sets it back to 1 only in
    /// OnAwake.
    /// </summary>
    protected virtual void OnWeakPoint(GameObject hitObj, float damageRatio) {
        // カノン状態では弱点判定も無効
        if (!IsAlive || GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.CANNON) {
            return;
        }
        if (GameCommonStatus.IsPlayerSlip || GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_SLASH) {
            return;
        }
        WeakPointRatio = damageRatio;
        playerTag = hitObj.tag;
        damageCount = Mathf.FloorToInt(GetInGameDataRatio().GetPluralAttackCount());
        StartCoroutine(_Attack());
    }

    protected virtual void OnBattleTriggerExit(Collider collider) {}

    /// <summary>
    /// Runs on every physics step while overlapping. In cannon mode an overlap with "PlayerSlash"
    /// starts AttackCannon by name, which lets StopCoroutine("AttackCannon") find it.
    /// </summary>
    protected virtual void OnBattleTriggerStay(Collider collider) {
        //カノン状態では星以外に当たっているかを調べる (最初の位置での当たり判定を取得するため)
        if(GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.CANNON)
        {
            playerTag = collider.gameObject.tag;
            if(playerTag == "PlayerSlash")
            {
                float waitTime = 0.0f;
                StartCoroutine("AttackCannon", waitTime);
            }
        }
    }

    /// <summary>
    /// Turns the def percentage into a damage multiplier and caches it: def 20 gives 0.8. A value
    /// above 1 (def below 0, for example -50 giving 1.5) is returned from then on without being
    /// computed again; at 1 or below it is recalculated on each call.
    /// </summary>
    protected virtual float Defence() {
        if (defence > 1f) return defence;
        defence = 1.0f - GetBattleObjectData().BattlePlaceStatus.def * 0.01f;
        return defence;
    }

    /// <summary>
    /// Deals the first hit at once, then one more every 0.1 s while damageCount is positive. With
    /// damageCount 3 the hits land at 0, 0.1 and 0.2 s; with 0 or 1 there is only one hit. The slip
    /// and sequence check happens only at the start; later hits depend on Hit's own slip check.
    /// </summary>
    protected IEnumerator _Attack() {
        // スリップダメージ中、プレイヤー攻撃のシーケンスじゃないなら、攻撃判定を取らない
        if (GameCommonStatus.IsPlayerSlip || GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_SLASH) {
            yield break;
        }
        _AttackFunc();
        while (0 < damageCount) {
            yield return new WaitForSeconds(0.1f);
            _AttackFunc();
        }
    }

    /// <summary>
    /// Hit runs first so that IsHidden can see a kill and skip abilities on the dead object. The
    /// clamp keeps the counter from going below zero when it started at 0.
    /// </summary>
    private void _AttackFunc() {
        Hit();
        if (!IsHidden) {
            AttackAbility();
        }
        if (GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.NORMAL) {
            GameCommonAnimation.PlayerAnimation("attack", true);
        }
        --damageCount;
        damageCount = Mathf.Max(0, damageCount);
    }

    /// <summary>
    /// Applies on-hit effects only for direct "Player" hits on MONSTER or MID_BOSS objects: each
    /// running skill adds its status, then the ability list is handed to the status controller's
    /// lottery.
    /// </summary>
    private void AttackAbility() {
        if (GameCommonStatus.IsPlayerSlip || playerTag != "Player") {
            return;
        }
        if(!IsMonster())
        {
            return;
        }
        var skillController = TalsaRa.MonoBehaviourExtendSingleton<GamePlayerController>.Instance.GetSkillController();
        var skillList = skillController.GetRunningSkillList();
        foreach(var skill in skillList)
        {
           Debug.Log(skill.SkillType);
           skill.AddStatus(this);
        }
        var abilityList = GameInGameDataManager.GetAbilityData().GetAbilityStatusList();
        if (abilityList != null && abilityList.Count > 0) {
            GetStatusController().AddLotStatus(gameObject, abilityList, GameStatusController.TargetEnum.Enemy, this);
        }
    }

    //-------------------------------------------------------
    // ダメージに関する関数

    protected IEnumerator AttackCannon(float waitTime){
        // A boss with all attacks disabled shows the miss label and takes no damage; only the wait
        // runs.
        if (IsBoss() && GetTempBattlePlaceStatus().isDisableAllAttack)
        {
            GetBattleObjectController().BossObject.ShowAttackMissSwing();
            yield return new WaitForSeconds(waitTime);
        }
        else
        {
            yield return new WaitForSeconds(waitTime);
            var resist = SkillResist as SkillResistAllAttack;
            // With a no-damage resist, Hit(0) resolves to the single-int overload, which calls
            // HitFunc with isFixedDamage true and 0, giving 0 damage. FixedDamageHit is read and
            // cleared only by the four-argument Hit, so it stays set until that overload runs.
            if (resist != null && resist.noDamage) {
                FixedDamageHit = true;
                Hit(0);
            }
            else{
                Hit();
            }
            // Hit後にHPは0になっているかもしれないため
            StopCoroutine("AttackCannon");
        }
    }

    /// <summary>
    /// battleData is null until Generate, so every accessor that goes through it depends on
    /// Generate having run.
    /// </summary>
    public GameBattleObjectData GetBattleObjectData() {
        return battleData;
    }

    public ActionPattern GetActionPattern() {
        return actionState;
    }

    public ITempBattlePlaceStatus GetTempBattlePlaceStatus() {
        return GetBattleObjectData().BattlePlaceStatus;
    }

    protected GamePlayerData GetInGamePlayerData() {
        return GameInGameDataManager.GetPlayerData();
    }

    protected GameCameraContainer GetQuestCamera() {
        return GameCommonReference.QuestUnitManager.CameraContainer;
    }

    protected GameBattleObjectController GetBattleObjectController() {
        return GameCommonReference.BattleObjectController;
    }

    protected GameStatusController GetStatusController() {
        return MonoBehaviourExtendSingleton<GameStatusController>.Instance;
    }


    //-------------------------------------------------------
    // 削られる判定に関する関数
    public virtual void SetPenetration(bool isPenetration) {
        // PASS-trajectory objects keep trigger mode for good, so penetration requests are ignored
        // for them.
        if (isTriggerDefault) {
            return;
        }
        ColliderIsTrigger = isPenetration;
    }

    /// <summary>
    /// Predicts whether the next normal slash would kill this object; if it would, the collider
    /// becomes a trigger so the slash passes through, otherwise it stays solid. Global penetration
    /// mode always turns it into a trigger.
    /// </summary>
    public virtual void TriggerCheck() {
        if (isTriggerDefault) {
            return;
        }
        if (GameCommonStatus.IsPenetration) {
            SetPenetration(true);
            return;
        }

        float attributeRate = GameInGameDataManager.AttributeChecker(GameCommonReference.NowAttributeType, EnemyAttribute);
        float bonusRatio = GetInGameDataRatio().GetTopRatio(GetInGamePlayerData().GetCurrentPrincessSTR());
        // Example: bonusRatio 100, attributeRate 1.5, Defence 0.8, specialDefence 1 gives 120; an
        // object with 100 HP then satisfies 100 ≤ 120 and becomes penetrable.
        int attackDamage = Mathf.FloorToInt(bonusRatio * attributeRate * Defence() * specialDefence);

        if (GetTempBattlePlaceStatus().hp <= Mathf.FloorToInt(attackDamage)) {
            SetPenetration(true);
        }
        else {
            SetPenetration(false);
        }
    }

    public virtual void OnShotStart() {
    }

    public virtual void OnShotComp() {
    }

    public virtual void OnShotResult() {
    }

    public virtual void OnSkillLaunch() {
    }

    /// <summary>
    /// AddHp receives the negated value, so a negative damage heals; only damage of zero or more
    /// adds to the run's TotalDamage.
    /// </summary>
    protected virtual void HPMeter(int damage) {
        GetTempBattlePlaceStatus().AddHp(-damage);
        if(damage >= 0) {
            GetInGameDataRatio().TotalDamage += damage;
        }
        else {
        }
        HPDisplayUpdate();
    }

    /// <summary>
    /// Same HP update as HPMeter but without adding to TotalDamage; the max-HP kill in HitFunc()
    /// uses it.
    /// </summary>
    protected virtual void HPMeterDeath(int damage) {
        GetTempBattlePlaceStatus().AddHp(-damage);
        HPDisplayUpdate();
    }

    /// <summary>
    /// Creates the meter lazily. When none exists yet and the object has escaped or the stage is
    /// over, it returns null, so callers check for null.
    /// </summary>
    protected virtual GameEnemyParameterUI GetParamUI(){
        if (paramUI == null && GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape) == false
            && GameCommonStatus.StageClearState != GameCommonStatus.GameStageClearState.GAME_OVER) {
            paramUI = GameNGUIManager.CreateEnemyParameterUI(this, "EnemyParameter", false);
        }
        return paramUI;
    }

    /// <summary>
    /// Created lazily unless the object has escaped, in which case the existing field, possibly
    /// null, is returned.
    /// </summary>
    protected virtual GameEnemyInfoIcon GetIcon(){
        if (infoIcon == null && GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape) == false) {
            infoIcon = GameNGUIManager.CreateEnemyInfoIcon("EnemyInfoIcon", false);
        }
        return infoIcon;
    }

    /// <summary>
    /// The icon is placed 2 units left and 1 unit below the object's local position, the same
    /// offset AdjustMeter uses for the meter.
    /// </summary>
    public virtual void ShowIcon(GameEnemyInfoIcon.EnemyIconType type) {
        Vector3 pos = transform.localPosition;
        pos.x -= 2;
        pos.y -= 1;
        GetIcon().SetTargetPosition(Camera.main, pos);
        GetIcon().Set(this, type);
        GetIcon().Show();
    }

    public virtual void HideIcon() {
        if (infoIcon == null) {
            return;
        }
        infoIcon.Hide();
    }

    /// <summary>
    /// The UI's name works as its identity: asking again for the same prefab keeps the current
    /// instance, and a different name destroys it and builds the new one.
    /// </summary>
    public virtual void Show3DUI(string prefabName) {
        if (_3dUI != null)
        {
            if (_3dUI.name == prefabName)
            {
                return;
            }
            else {
                Destroy(_3dUI);
                GameObject prefab = Resources.Load("Game/Prefabs/GUI/Enemy/" + prefabName) as GameObject;
                // The UI is added under this object's parent, so copying localPosition puts it at
                // the object's spot without taking on the object's own scale.
                _3dUI = InGameUtility.InstantiateAddChild(transform.parent.gameObject, prefab);
                _3dUI.transform.localPosition = transform.localPosition;
                _3dUI.transform.localScale = Vector3.one;

                float height = 0.0f;
                BoxCollider box = this.collider as BoxCollider;
                CapsuleCollider capside = this.collider as CapsuleCollider;
                SphereCollider sphere = this.collider as SphereCollider;
                // Scales above 1 are enlarged by 1.2. Example: a box of height 4 at scale 2 gives
                // scale 2.4 and height 4.8, so the UI sits 6.8 above the object.
                float scale = transform.localScale.y > 1.0f ? transform.localScale.y * 1.2f:transform.localScale.y;
                if (box != null) {
                    height = box.size.y / 2.0f * scale;
                }

                if (capside != null) {
                    height = capside.height / 2.0f * scale;
                }

                if (sphere != null) {
                    height = sphere.radius * scale;
                }

                _3dUI.transform.localPosition = new Vector3(_3dUI.transform.localPosition.x, _3dUI.transform.localPosition.y + 2.0f + height, _3dUI.transform.localPosition.z);
                // The name is set after the position so that the next Show3DUI call can compare
                // against it.
                _3dUI.name = prefabName;
            }
        }
        else
        {
            GameObject prefab = Resources.Load("Game/Prefabs/GUI/Enemy/" + prefabName) as GameObject;
            _3dUI = InGameUtility.InstantiateAddChild(transform.parent.gameObject, prefab);
            _3dUI.transform.localPosition = transform.localPosition;
            _3dUI.transform.localScale = Vector3.one;

            float height = 0.0f;
            BoxCollider box = this.collider as BoxCollider;
            CapsuleCollider capside = this.collider as CapsuleCollider;
            SphereCollider sphere = this.collider as SphereCollider;
            float scale = transform.localScale.y > 1.0f ? transform.localScale.y * 1.2f:transform.localScale.y;
            if (box != null) {
                height = box.size.y / 2.0f * scale;
            }

            if (capside != null) {
                height = capside.height / 2.0f * scale;
            }

            if (sphere != null) {
                height = sphere.radius * scale;
            }
            _3dUI.transform.localPosition = new Vector3(_3dUI.transform.localPosition.x, _3dUI.transform.localPosition.y + 2.0f + height, _3dUI.transform.localPosition.z);
            _3dUI.name = prefabName;
        }
    }

    /// <summary>
    /// The reference is cleared so that the next Show3DUI takes the branch that creates a new UI.
    /// </summary>
    public virtual void Hide3DUI() {
        if (_3dUI != null) {
            Destroy(_3dUI);
            _3dUI = null;
        }
    }

    /// <summary>
    /// Needs Generate first. It resolves EnemyAttribute, which HitFunc and TriggerCheck later read
    /// for attribute rates.
    /// </summary>
    public virtual void InitParamUI() {
        IsAttack = false;
        EnemyAttribute = GameInGameDataManager.GetInGameChecker().GetEnemyAttribute(GetTempBattlePlaceStatus().attributeType);

        if (GetParamUI() != null) {
            GetParamUI().Turn = GetTempBattlePlaceStatus().turn;
            GetParamUI().SetAttribute(EnemyAttribute);
        }
        InitMeter();
    }

    /// <summary>
    /// Resets the stored turn, then copies it to the meter if one can be obtained.
    /// </summary>
    public virtual void ResetParamUI(int resetNum = 0) {
        GetTempBattlePlaceStatus().ResetTurn(resetNum);
        if (GetParamUI() != null) {
            GetParamUI().Turn = GetTempBattlePlaceStatus().turn;
        }
    }

    /// <summary>
    /// Subtracts the shared SubTurnCount from the turn. Example: turn 3 with SubTurnCount 1 gives
    /// 2, and once the result is 0 or less IsAttack is set. Dead, escaped or isSubTurn-false
    /// objects are skipped.
    /// </summary>
    public virtual void TurnChecker() {
        if (GetTempBattlePlaceStatus().hp <= 0 || !isSubTurn
            || GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape)) {
            return;
        }
        int subTurnCount = GetInGameDataRatio().SubTurnCount;

        GetTempBattlePlaceStatus().AddTurn(-subTurnCount);
        if (GetTempBattlePlaceStatus().turn <= 0) {
            IsAttack = true;
        }

        // Okawari is cleared on every counted turn, whether or not the object attacks.
        GetTempBattlePlaceStatus().SetStatus(TempBattlePlaceStatus.StateType.Okawari, false);
        TurnDisplayUpdate();
    }

    /// <summary>
    /// Destroy is deferred by Unity, so paramUI keeps its reference until the end of the frame;
    /// after that it compares equal to null and GetParamUI would create a new meter.
    /// </summary>
    public virtual void MeterClear() {
        if (paramUI == null) {
            return;
        }
        paramUI.CleanHotween();
        Destroy(paramUI.gameObject);
    }

    public virtual void AdjustMeter() {
        if (paramUI == null) {
            return;
        }
        // Same offset as ShowIcon, so the meter follows the object when it moves.
        Vector3 pos = transform.localPosition;
        pos.x -= 2;
        pos.y -= 1;
        GetParamUI().SetTargetPosition(Camera.main, pos);
    }
    protected virtual void InitMeter() {}

    public virtual void TurnDisplayUpdate() {
    }

    public virtual void HPDisplayUpdate() {
    }

    public virtual void ChangeTurnForce(int turnNum) {
        if (paramUI != null) {
            paramUI.ChangeTurnForce(turnNum);
        }
    }

    /// <summary>
    /// Sets the confuse flag and returns it, so callers always receive true.
    /// </summary>
    public virtual bool IsConfuse() {
        isConfuse = true;
        return isConfuse;
    }

    public virtual bool ResetConfuse() {
        isConfuse = false;
        return isConfuse;
    }

    /// <summary>
    /// Stores the data that every status accessor reads, finds the optional Shadow child and primes
    /// the Defence cache with specialDefence at 1.
    /// </summary>
    public virtual void Generate(GameBattleObjectData data) {
        battleData = data;
        if (transform.FindChild("Shadow") != null) {
            shadow = transform.FindChild("Shadow").gameObject;
        }
        else {
            shadow = null;
        }
        parentObject = transform.parent.gameObject;

        specialDefence = 1.0f;
        Defence();

        // Sets trigger mode from the trajectory type before any hit can arrive.
        TrajectoryTypeCheck();
        if (weakPoints != null) {
            foreach (var w in weakPoints) {
                w.onWeakPoint = this.OnWeakPoint;
                // Weak points are moved to this object's parent so that they become siblings; they
                // still receive OnWeakPoint and collider changes through the list.
                w.transform.parent = this.transform.parent;
            }
        }
    }

    /// <summary>
    /// PASS makes the collider a permanent trigger by setting isTriggerDefault, which
    /// SetPenetration and TriggerCheck respect. NO_PASS and CHANGE start solid, and any other type
    /// leaves the collider unchanged.
    /// </summary>
    protected void TrajectoryTypeCheck() {
        switch (battleData.BattlePlaceStatus.trajectoryType) {
        case GameDefine.TrajectoryType.PASS:
            ColliderIsTrigger = true;
            isTriggerDefault = true;
            break;
        case GameDefine.TrajectoryType.NO_PASS:
            ColliderIsTrigger = false;
            break;
        case GameDefine.TrajectoryType.CHANGE:
            ColliderIsTrigger = false;
            break;
        }
    }

    public virtual int EscapeCount(int plusTurn) {
        // A stopped object does not advance its escape counter; the current value is returned
        // unchanged.
        if (isStop) {
            return GetTempBattlePlaceStatus().escapeTurn;
    	}
        // Only in NORMAL mode. Example: escapeTurn 2, plusTurn 1, maxEscapeTurn 3 gives 3 ≥ 3,
        // which sets IsAttack and marks the battle result GOOD.
        if (GetTempBattlePlaceStatus().hp > 0 || 0 < GetTempBattlePlaceStatus().maxEscapeTurn) {
        	if (GameCommonStatus.ModeState == GameCommonStatus.GameModeState.NORMAL) {
        		GetTempBattlePlaceStatus().AddEscapeTurn(plusTurn);
				if (GetTempBattlePlaceStatus().escapeTurn >= GetTempBattlePlaceStatus().maxEscapeTurn) {
					IsAttack = true;
					GameCommonStatus.SetBattleResultState(GameCommonStatus.GameBattleResultState.GOOD);
				}
			}
		}
        return GetTempBattlePlaceStatus().escapeTurn;
    }

    protected virtual void Escape() {
    }

    public void ChangeActionPattern(ActionPattern action) {
        // The state is stored before the hook runs, so hooks and GetActionPattern already see the
        // new pattern.
        actionState = action;
        switch (actionState) {
        case ActionPattern.DISPLAY: ActionDisplay(); break;
        case ActionPattern.NORMAL:  ActionNormal();  break;
        case ActionPattern.STOP:    ActionStop();    break;
        case ActionPattern.SLOW:    ActionSlow();    break;
        case ActionPattern.PALSY:   ActionPalsy();   break;
        case ActionPattern.FREE:    ActionFree();    break;
        case ActionPattern.DAMAGE:  ActionDamage();  break;
        case ActionPattern.ATTACK:  ActionAttack();  break;
        case ActionPattern.DEATH:   ActionDeath();   break;
        case ActionPattern.TURN:    ActionTurn();    break;
        default: break;
        }
    }

    protected virtual void ActionDisplay(){}
    protected virtual void ActionNormal(){}
    protected virtual void ActionStop() {}
    protected virtual void ActionSlow() {}
    protected virtual void ActionPalsy(){}
    protected virtual void ActionFree() {}
    protected virtual void ActionDamage(){}
    protected virtual void ActionDeath(){}
    protected virtual void ActionAttack(){}
    protected virtual void ActionTurn() {}
    public virtual void DecideNextAttack(){}
    public virtual void InitHit() {}
    public virtual bool IsStopAbility() {return false;}

    /// <summary>
    /// Critical rolls apply only to direct "Player" hits in NORMAL_HIT. With CriticalRatio 0.15 the
    /// threshold is 15 and Range(0,100) returns 0–99, giving a 15% chance. Critical mode forces 100
    /// and is used up. The result is CriticalTimes on a critical and 1 otherwise.
    /// </summary>
    protected float CriticalHit() {
        isCritical = false;
        pattern = InGameTextPool.DamagePattern.NORMAL;
        float partsPower = 1.0f;
        if (playerTag == "Player" && GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.NORMAL_HIT) {
            int rndVal = UnityEngine.Random.Range(0, 100);
            int critical = Mathf.RoundToInt(GetInGameDataRatio().CriticalRatio * 100);
            if( GameCommonStatus.IsCriticalMode ) {
                critical = 100;
                GameCommonStatus.IsCriticalMode = false;
            }
            if (rndVal < critical) {
                Debug.Log(InGameLogUtility.UpdateValue("CriticalRatio : " + GetInGameDataRatio().CriticalRatio));
                isCritical = true;
                partsPower *= GetInGameDataRatio().CriticalTimes;
                pattern = InGameTextPool.DamagePattern.CRITICAL;
            }
        }
        return partsPower;
    }

    /// <summary>
    /// Builds the damage multiplier from attribute rate, critical factor and, for bosses,
    /// BossKillerRatio. An explicit or fixed damage uses the short PlayerAttackDamage form;
    /// otherwise the full form is used with tag, repeat count and weak-point ratio. The result is
    /// capped, then filtered, reflected, applied and shown.
    /// </summary>
    protected virtual void HitFunc(float criticalCoefficient, bool isFixedDamage = false, int damage = 0) {

        Color damageColor32 = Color.white;
        Color attributeColor32 = criticalColor;
        float receviAttributeRate = GameInGameDataManager.AttributeChecker(princessAttribute, EnemyAttribute);

        float attributeRate = receviAttributeRate;

        attributeColor32 = GetAttributeColor(princessAttribute, receviAttributeRate);
        // Any attribute rate other than neutral switches the numeral to the blinking pattern.
        if (attributeRate != 1) {
            pattern = InGameTextPool.DamagePattern.BLINK;
        }

        attributeRate *= criticalCoefficient;

        if (GameInGameDataManager.GetInGameChecker().IsBossObject(this)) {
            attributeRate *= GameInGameDataManager.GetInGameDataRatio().BossKillerRatio;
        }

        float defenseValue = Defence();
        int rawVal = 0;
        int recoveryVal = 0;
        bool isCriticalResistance = false;
        if (damage > 0 || isFixedDamage) {
            receiveDamagePoint
                = GameInGameDataManager.PlayerAttackDamage(damage, attributeRate, defenseValue, specialDefence);
            receiveDamagePoint = Mathf.Min(receiveDamagePoint, damageCapacity);
            // For explicit damage the display gets the input as the raw value and the capped
            // result as the adjusted one.
            rawVal = damage;
            recoveryVal = receiveDamagePoint;
        }
        else {
            if(GameInGameDataManager.GetInGameChecker().IsFirstAttack()) {
                // Marks the first attack so that HitEffect plays the special hit effect once.
                isJustFirstEffectFlg = true;
            }

            receiveDamagePoint // お姫様からのダメージ値
                = GameInGameDataManager.PlayerAttackDamage(out rawVal, out recoveryVal, out isCriticalResistance, attributeRate, defenseValue, specialDefence, playerTag, damageCount, WeakPointRatio);
            receiveDamagePoint = Mathf.Min(receiveDamagePoint, damageCapacity);
            // A critical from the resistance check also counts as critical for the display and the
            // hit effect.
            if (!isCritical) {
                isCritical = isCriticalResistance;
            }
        }

        // During plural attacks a branch hit worth 1 or less is dropped completely: no HP change,
        // no number and no state change.
        if (GetInGameDataRatio().GetPluralAttackCount() >= 2 && playerTag == "PlayerBranch" && receiveDamagePoint <= 1) {
            receiveDamagePoint = 0;
            return;
        }

        // A fixed call without an amount ends at 0 whenever the computed result is at most 1.
        if (receiveDamagePoint <= 1 && isFixedDamage && damage <= 0) {
            receiveDamagePoint = 0;
        }

        if (GameInGameDataManager.GetInGameChecker().IsBossObject(this)) {
            if(receiveDamagePoint > 0) {
                // Bosses can ignore hits by size. With disableDamageOverVal 100, a hit of 80 is
                // blocked and 150 passes; with disableDamageUnderVal 500, a hit of 600 is blocked.
                // A 0 turns off its check. Blocked hits show the miss label and change state
                // without losing HP.
                if ((GetTempBattlePlaceStatus().disableDamageOverVal != 0 && (GetTempBattlePlaceStatus().disableDamageOverVal >= receiveDamagePoint))
                    || (GetTempBattlePlaceStatus().disableDamageUnderVal != 0 && (GetTempBattlePlaceStatus().disableDamageUnderVal <= receiveDamagePoint))){
                    ShowAttackMissSwing();
                    HitChangeState();
                    return;
                }
            }
        }

        // The boss reflects damage to the player only for ordinary single hits: no anti-needle, no
        // fixed or explicit damage, no plural attack, not a branch.
        if (!GameCommonStatus.IsAntiNeedle
            && GameInGameDataManager.GetInGameChecker().IsBossObject(this)
            && receiveDamagePoint > 0 && GetTempBattlePlaceStatus().reflectDamageVal != 0
            && !isFixedDamage && damage <= 0 && GetInGameDataRatio().GetPluralAttackCount() < 2
            && playerTag != "PlayerBranch")
        {
            int reflectDamageVal = GetTempBattlePlaceStatus().reflectDamageVal;
            GameInGameDataManager.PlayerHP(-reflectDamageVal, Color.red);
        }

        HPMeter(receiveDamagePoint);

        Vector3 genPos = transform.localPosition;
        // 数値のランダム性
        genPos.x = UnityEngine.Random.Range(genPos.x - 1.0f, genPos.x + 2.0f);
        genPos.y = UnityEngine.Random.Range(genPos.y - 1.0f, genPos.y + 2.0f);
        // Explicit-damage numbers on a boss are drawn 3 units lower.
        if (GameInGameDataManager.GetInGameChecker().IsBossObject(this) && damage > 0) {
            float addY = -3;
            genPos.y += addY;
        }

        // Critical numbers take priority; attribute-adjusted hits that did damage show the
        // raw-to-adjusted count, and everything else shows a plain number.
        if (isCritical) {
            pattern = InGameTextPool.DamagePattern.BLINK;
            GameNGUIManager.NumberRequestDrawValueCritical(receiveDamagePoint, genPos, 2.2f, criticalColor, pattern);
        }
        else if (receviAttributeRate != 1 && receiveDamagePoint > 0) {
            GameNGUIManager.NumberRequestDrawValueCount(rawVal, recoveryVal, genPos, 1.9f, damageColor32, attributeColor32, pattern, receviAttributeRate);
        }
        else {
            GameNGUIManager.NumberRequestDrawValue(receiveDamagePoint, genPos, 1.7f, criticalColor, pattern);
        }
        HitChangeState();
    }

    /// <summary>
    /// Kills outright by subtracting max HP, skipping the damage cap, the TotalDamage count and the
    /// number display.
    /// </summary>
    protected virtual void HitFunc() {
        int damage = GetTempBattlePlaceStatus().maxHp;
        Debug.LogWarning("Defence(): " + Defence());
        HPMeterDeath(damage);
        HitChangeState();
    }

    protected virtual void HitFuncFixedDamage(int damage = 0) {
        // Neutral multipliers, so only the given damage and the cap decide the result.
        receiveDamagePoint = GameInGameDataManager.PlayerAttackDamage(damage, 1.0f, 1.0f, 1.0f);
        receiveDamagePoint = Mathf.Min(receiveDamagePoint, damageCapacity);
        HPMeter(receiveDamagePoint);

        Vector3 genPos = transform.localPosition;
        // 数値のランダム性
        genPos.x = UnityEngine.Random.Range(genPos.x - 1.0f, genPos.x + 2.0f);
        genPos.y = UnityEngine.Random.Range(genPos.y - 1.0f, genPos.y + 2.0f);
        GameNGUIManager.NumberRequestDrawValue(receiveDamagePoint, genPos, 1.0f, criticalColor, pattern);

        HitChangeState();
    }

    public virtual void SkillHit() {
    }

    /// <summary>
    /// Entry point for normal slashes. A nonzero FixedDamage sends the hit through the
    /// four-argument overload with the current skill's attribute; otherwise combo, princess
    /// attribute and critical roll feed HitFunc.
    /// </summary>
    public virtual void Hit()  {
        if (GameCommonStatus.IsPlayerSlip) {
            return;
        }
        damageCapacity = GameDefine.GAME_ATTACK_DAMAGE_LIMIT;
        if (GetInGameDataRatio().FixedDamage != 0) {
            Hit(Mathf.FloorToInt(GetInGameDataRatio().FixedDamage),
                GameCommonReference.CurrentSkillAttributeType,
                GetInGamePlayerData().GetCurrentSkillHimeRarelity(), false);
        }
        else {
            // Hit runs before _AttackFunc decrements the counter, so a branch with damageCount 3
            // skips the combo on counts 3 and 2 and adds it only on count 1.
            if (playerTag == "PlayerBranch" && damageCount > 1) {
                // 削減しない
            }
            else {
                GameInGameDataManager.ComboAdditive();
                GameNGUIManager.StartComboAnimation(GetInGamePlayerData().GetComboCount());
            }
            if (!IsHit) {
                IsHit = true;
            }
            // Recorded for HitFunc's attribute rate and color and for HitEffect's effect name.
            princessRarelity = GetInGamePlayerData().GetHimeRarelity();
            princessAttribute = GameCommonReference.NowAttributeType;
            HitFunc(CriticalHit(), false);
        }
    }

    public virtual void Hit(int damage, GameDefine.AttributeType attributeType, GameDefine.RarelityType rareType, bool isFixedDamage = false) {
        princessRarelity = rareType;
        princessAttribute = attributeType;
        damageCapacity = GameDefine.GAME_ALL_ATTACK_DAMAGE_LIMIT;
        // A pending FixedDamageHit is used once and then cleared, sending only this call through
        // the neutral fixed-damage path.
        if (FixedDamageHit) {
            FixedDamageHit = false;
            HitFuncFixedDamage(damage);
        }else{
            HitFunc(1.0f, isFixedDamage, damage);
        }
        damageCapacity = GameDefine.GAME_ATTACK_DAMAGE_LIMIT;
    }

    /// <summary>
    /// Fixed-damage hit under the normal cap; unlike the four-argument overload it does not change
    /// princessAttribute.
    /// </summary>
    public virtual void Hit(int damage) {
        damageCapacity = GameDefine.GAME_ATTACK_DAMAGE_LIMIT;
        HitFunc(1.0f, true, damage);
    }

    /// <summary>
    /// Sets the attribute and rarity that HitEffect reads, then kills the object through HitFunc().
    /// </summary>
    public void Hit(GameDefine.AttributeType attributeType, GameDefine.RarelityType rareType) {
        princessRarelity = rareType;
        princessAttribute = attributeType;
        HitFunc();
    }

    protected virtual void HitChangeState() {
        // A survivor runs the DAMAGE hook and then returns straight to NORMAL in the same call;
        // the freeze component is told about the damage only while IsStatusFreeze is set.
        if (0 < GetTempBattlePlaceStatus().hp) {
            ChangeActionPattern(ActionPattern.DAMAGE);
            ChangeActionPattern(ActionPattern.NORMAL);
            if (IsStatusFreeze) {
                GameStatusFreezeEnemy impl = gameObject.GetComponent<GameStatusFreezeEnemy>();
                if(impl != null) {
                    impl.OnEnemyDamaged();
                }
            }
        }
        else {
            // The knockout is counted before the DEATH hook runs, so the controller sees it even
            // if the hook disables the object.
            GameCommonReference.BattleObjectController.SetKnockOutCount(this);
            ChangeActionPattern(ActionPattern.DEATH);
        }
    }

    protected virtual void HitAction() {
        GameCommonAnimation.Shake(target, 0.8f);
    }

    /// <summary>
    /// Effect name is "FxHit_M_" plus rarity and attribute. NORMAL attribute is replaced by the
    /// current one; outside NORMAL slash mode the tap attribute and rarity are used; a critical
    /// replaces the rarity part. Jump or back attacks, or the first-attack flag, choose the special
    /// hit, and the flag is used up.
    /// </summary>
    protected virtual void HitEffect() {
        Vector3 genPos = transform.localPosition;
        genPos.y += 1.0f + 1.0f * hitEffectY;
        genPos.z -= 1.5f * hitEffectZ;
        if (princessAttribute == GameDefine.AttributeType.NORMAL) {
            princessAttribute = GameCommonReference.NowAttributeType;
            princessRarelity = GetInGamePlayerData().GetHimeRarelity();
        }
        string attStr = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(princessAttribute);
        string rarStr = GameInGameDataManager.GetInGameChecker().GetRarelityConvertString(princessRarelity);
        if( GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL )
        {
            attStr = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameCommonReference.TapAttributeType);
            rarStr = GameInGameDataManager.GetInGameChecker().GetRarelityConvertString(GetInGamePlayerData().GetTapHimeRarelity());
        }
        string effStr = "M";
        if(isCritical) {
            rarStr = "Critical";
        }
        string spName = "FxHit_" + effStr + "_" + rarStr + "_" + attStr;
        if(GameInGameDataManager.GetInGameChecker().IsJumpAttack() || GameInGameDataManager.GetInGameChecker().IsBackAttack()) {
            spName = "FxHit_M_SpecialHit_" + attStr;
        }
        else if (isJustFirstEffectFlg) {
            isJustFirstEffectFlg = false;
            spName = "FxHit_M_SpecialHit_" + attStr;
        }
        GameCommonAnimation.GetEffectPool(spName, GameCommonReference.FxDamagePath).PlayEffect(genPos);
    }

    protected virtual void HitSlashEffect() {
        Vector3 pos = transform.localPosition;
        pos.x += 2.0f;
        pos.y += 1.0f;
        pos.z -= 1.0f;
        GameCommonAnimation.GetEffectPool("FxSlash1", GameCommonReference.FxPlayerPath).PlayEffect(pos);
    }

    public virtual int STRCheck() {
        return GetTempBattlePlaceStatus().str;
    }

    /// <summary>
    /// Nothing plays during slip; otherwise shake, hit effect, slash effect and combo sound run in
    /// that order.
    /// </summary>
    protected virtual void DamageEffects() {
        if (GameCommonStatus.IsPlayerSlip) {
            return;
        }
        HitAction();
        HitEffect();
        HitSlashEffect();
        HitEffectSE();
    }

    protected void HitEffectSE() {
        // The voice check uses the combo count minus one before clamping, so combos 5, 10, 15 and
        // 20 all trigger it. The sound index is then clamped to 0–14, so combo 20 plays combo_14.
        int num = GameInGameDataManager.GetPlayerData().GetComboCount() - 1;

        int maxNum = 14;
        if (num % 5 == 4) {
            PrincessVoiceManager.PlayBattleVoice(false);
        }

        if (num < 0) {
            num = 0;
        }
        else if (num > maxNum) {
            num = maxNum;
        }
        SoundManager.PlaySE("Game", "combo_" + num, duplicationCheckSE());
    }

    /// <summary>
    /// Gives PlaySE its third argument: true for ALL_HIT, EnemyZeroCheck's result in boss modes,
    /// false otherwise.
    /// </summary>
    bool duplicationCheckSE() {
        if (GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.ALL_HIT) {
            return true;
        }
        else if (GameCommonStatus.ModeState == GameCommonStatus.GameModeState.BOSS || GameCommonStatus.ModeState == GameCommonStatus.GameModeState.RARE_BOSS) {
            return GameCommonReference.BattleObjectController.EnemyZeroCheck();
        }
        return false;
    }

    public virtual void HitObjectToStrike() {}

    //-------------------------------------------------------
    // 状態に関する関数

    public virtual void DisableObject() {
        // Weak points were moved under the parent in Generate, so they are deactivated separately;
        // deactivating this object alone would leave them active. Defence in the status is reset
        // first.
        if (gameObject == null) {
            return;
        }
        GetTempBattlePlaceStatus().ResetDefence();
        gameObject.SetActive(false);
        if (weakPoints != null) {
            weakPoints.ForEach(obj=>obj.gameObject.SetActive(false));
        }
    }

    public virtual void DestroyBattleObject() {
        // The == null checks use Unity's overload, which is true for destroyed objects, so a
        // repeated call returns early.
        if (this == null || gameObject == null) {
            return;
        }
        Destroy(gameObject);
        // The 3D UI lives under the parent, so destroying this object does not remove it.
        Hide3DUI();
        if (weakPoints != null) {
            weakPoints.ForEach(obj=>Destroy(obj));
        }
    }

    //-------------------------------------------------------
    // 演出に関する関数
    protected virtual void ItemType() {
        // Both branches overwrite the G1 start value: a treasure gives its visual, no treasure
        // gives NONE. FxDropObject switches on the result, so this must run before it.
        itemVisualType = GameDefine.ItemVisualType.G1;
        if (GetTempBattlePlaceStatus().treasure != null) {
            itemVisualType = GetTempBattlePlaceStatus().treasure.visual;
        }
        else {
            itemVisualType = GameDefine.ItemVisualType.NONE;
        }
    }

    protected virtual void FxDropObject() {
        // Returns when the status reports knockout, and once isDropObject is set, so each drop
        // plays at most once.
        if (GetTempBattlePlaceStatus().IsKnockOut()) {
            return;
        }
        if (isDropObject) {
            return;
        }
        Vector3 pos = transform.localPosition;
        ItemData item = GetTempBattlePlaceStatus().treasure;
        int treasureChestItemNum = 5;
        bool isTreasureChest = (GetTempBattlePlaceStatus().type == GameDefine.BattleObjType.TREASURE);
        if (item != null) {
            // A RECOVER item creates a new recover object at the same x/z and shows it after 0.5
            // s. This return and the QUEST_SCORE one come before isDropObject is set.
            if (item.type == GameDefine.ItemType.RECOVER) {
                GameBattleObjectContainer btlCntr = GameCommonReference.BattleObjectContainer;
                TempBattlePlaceStatus recoverStatus = new TempBattlePlaceStatus(GameDefine.BattleObjType.RECOVER,
                                                                                item.id, GameDefine.AttributeType.NORMAL,
                                                                                0,
                                                                                GetTempBattlePlaceStatus().x,
                                                                                GetTempBattlePlaceStatus().z,
                                                                                1, item.num, 0, 0, 0, 0,
                                                                                null,
                                                                                0, 0, 0, GameDefine.TrajectoryType.PASS, null, null, null, null, null);
                GameBattleObjectBase battleObj = btlCntr.GenerateBattleObject(recoverStatus);
                if (battleObj != null) {
                    Delayed.Execute(() => {
                        GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(battleObj.transform.position);
                        battleObj.ChangeActionPattern(ActionPattern.DISPLAY);
                    }, 0.5f);
                }
                return;
            }
            if (item.type == GameDefine.ItemType.QUEST_SCORE) {
                int num = GameInGameDataManager.GetInGameChecker().ScoreItemCheck(GetTempBattlePlaceStatus().treasure.num);
                if (num > 0) {
                    pos.y += 0.5f;
                    GameCommonAnimation.GetEffectPool("FxScoreItem", GameCommonReference.FxRewardPath).PlayEffect(pos, 0.86f + UnityEngine.Random.Range(0.2f, 0.4f), 1, 0, num);
                    DelayPlaySE("reward_crystal", 0.3f, 10);
                    Delayed.Execute(() => {
                        // Score is rounded up after the ratio: a treasure of 10 with ScoreRatio
                        // 1.25 adds 13.
                        int addVal = Mathf.CeilToInt(GetTempBattlePlaceStatus().treasure.num * GameInGameDataManager.ScoreRatio);
                        GameNGUIManager.AddBattleScoreCounter(addVal);
                    }, 1.68f);
                }
                return;
            }
        }
        switch (itemVisualType) {
        case GameDefine.ItemVisualType.G1:
            if(GetTempBattlePlaceStatus().treasure.num > 0) {
                pos.y += 0.5f;
                GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, 0.86f, 1, 0, isTreasureChest ? treasureChestItemNum : 1);
                DelayPlaySE("reward_coin", 0.3f, 8);
                Delayed.Execute(() => {
                    int questMoney = GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().gameMoney;
                    int addVal     = GetTempBattlePlaceStatus().treasure.num;
                    // Coins are added only while the counter stays within the quest's timeline
                    // money total.
                    if(GameNGUIManager.GetMoneyCount() + addVal <= questMoney){
                        GameNGUIManager.AddMoneyCounter(addVal);
                    }
                }, 1.65f);
            }
            break;
            case GameDefine.ItemVisualType.C1:
            case GameDefine.ItemVisualType.C2:
            case GameDefine.ItemVisualType.C3:
            case GameDefine.ItemVisualType.C4:
                pos.y += 2.2f;
                // The callback adds one crystal when the effect finishes, but only while the
                // counter is below the quest's crystal total.
                GameCommonAnimation.GetEffectPool("FxCrystal" + itemVisualType, GameCommonReference.FxRewardPath).SetCallBackAction
                (() => {
                    int questCrystal = GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().GetCrystal();
                    int crystalCount = GameNGUIManager.GetCrystalCount();
                    if( crystalCount + 1 <= questCrystal ) {
                        GameNGUIManager.AddCrystalCounter(1);
                    }
                 });
                GameCommonAnimation.GetEffectPool("FxCrystal" + itemVisualType, GameCommonReference.FxRewardPath).PlayEffect(pos, 1 + UnityEngine.Random.Range(0.2f, 0.4f), 1, 0, 1);
                DelayPlaySE("reward_crystal", 0.3f, 10);
                if (GetTempBattlePlaceStatus().gameMoney > 0) {
                    Delayed.Execute(()=>{
                        GameNGUIManager.AddMoneyCounter(GetTempBattlePlaceStatus().gameMoney);
                    }, 1.65f);
                }
                break;
            case GameDefine.ItemVisualType.R1:
                // Max HP times str goes through GetTopRatio, is divided by 100 and rounded, and
                // then heals the player straight away.
                int curePoint = Mathf.RoundToInt(GetInGameDataRatio().GetTopRatio((float) GetInGamePlayerData().GetPlayerMaxHp() * (float) GetTempBattlePlaceStatus().str)/100f);
                GameInGameDataManager.PlayerHP(curePoint);
                DelayPlaySE("player_recover", 0.3f, 9);
                Debug.LogWarning(itemVisualType + "===== Recover =====  curePoint: " + curePoint + "  MaxHP:"+ GetInGamePlayerData().GetPlayerMaxHp() + "   str: " + GetTempBattlePlaceStatus().str );
                if (GetTempBattlePlaceStatus().gameMoney > 0) {
                    GameNGUIManager.AddMoneyCounter(GetTempBattlePlaceStatus().gameMoney);
                }
                break;
            case GameDefine.ItemVisualType.ITEM:
                // Inside ITEM only TOWER_ITEM does anything, and only in tower quests; the count
                // stays within the quest's tower-item total.
                GameDefine.ItemType dropItemType = GetTempBattlePlaceStatus().treasure.type;
                switch (dropItemType)
                {
                // 塔のみアイテムはここで拾い、報酬画面の時に数を換算
                case GameDefine.ItemType.TOWER_ITEM:
                    // TOWERクエストの場合のみアイテム判定を行う (DataManagerは仕方なく直接参照してます)
                    if (DataManager.IsQuestTower())
                    {
                        // ドロップした個数取得
                        int num = GameInGameDataManager.GetInGameChecker().TowerItemCheck(GetTempBattlePlaceStatus().treasure.num);
                        if (num > 0) {
                            pos.y += 0.5f;
                            GameCommonAnimation.GetEffectPool("FxTowerItem", GameCommonReference.FxRewardPath).PlayEffect(pos, 0.86f + UnityEngine.Random.Range(0.2f, 0.4f), 1, 0, num);
                            DelayPlaySE("reward_crystal", 0.3f, 10);
                            Delayed.Execute(() => {
                                int questItem = GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().GetTowerItem();
                                int towerItemNum = GetTempBattlePlaceStatus().treasure.num;
                                if(GameNGUIManager.GetTowerItemCount() + towerItemNum <= questItem){
                                    GameNGUIManager.AddTowerItemCounter(towerItemNum);
                                }
                            }, 1.68f);
                        }
                    }
                    break;
                default:
                    break;
                }
                break;
            case GameDefine.ItemVisualType.LIN:
            case GameDefine.ItemVisualType.LIA:
            case GameDefine.ItemVisualType.LIB:
            case GameDefine.ItemVisualType.LIC:
                DropPrinceTicket(itemVisualType);
                break;
            case GameDefine.ItemVisualType.NONE:
            default:
                // Coins come from the status's gameMoney; treasure chests play 5 coin effects
                // instead of 1.
                if(GetTempBattlePlaceStatus().gameMoney > 0) {
                    pos.y += 0.5f;
                    GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, 0.86f, 1, 0, isTreasureChest ? treasureChestItemNum : 1);
                    DelayPlaySE("reward_coin", 0.3f, 8);
                    Delayed.Execute(() => {
                         GameNGUIManager.AddMoneyCounter(GetTempBattlePlaceStatus().gameMoney);
                    }, 1.65f);
                }
                break;
        }
        isDropObject = true;
    }

    /// <summary>
    /// The ticket counter goes up by one when the effect calls back; any gameMoney is added 1.65 s
    /// later.
    /// </summary>
    private void DropPrinceTicket(GameDefine.ItemVisualType itemVisualType )
    {
        Vector3 pos = transform.localPosition;
        pos.y += 2.2f;
        InGameEffectPool pool = GameCommonAnimation.GetEffectPool("FxPrinceTicket_"+itemVisualType, GameCommonReference.FxRewardPath);
        GameEffectObjectBase effect = pool.PlayEffect(pos, 1 + UnityEngine.Random.Range(0.2f, 0.4f), 1, 0, 1);
        effect.SetCallBackAction
            (() => {
                GameNGUIManager.AddPrinceTicketCounter(1);
                });
        DelayPlaySE("reward_crystal", 0.3f, 10);
        if (GetTempBattlePlaceStatus().gameMoney > 0) {
            Delayed.Execute(()=>{
                GameNGUIManager.AddMoneyCounter(GetTempBattlePlaceStatus().gameMoney);
                }, 1.65f);
        }
    }

    /// <summary>
    /// Maps the attribute rate to a numeral color: exactly 1 gives criticalColor, above 1 the
    /// attribute's hit color (FIRE at 1.5 gives FireHitColor), 0 to below 1 the resisted color
    /// (FIRE at 0.5 gives FireRegistColor), and negative rates green.
    /// </summary>
    protected UnityEngine.Color GetAttributeColor(GameDefine.AttributeType attributeType, float attributeRate) {
        if (attributeRate == 1.0f) {
            return criticalColor;
        }

        if (attributeRate > 1.0f) {
            switch (attributeType) {
            case GameDefine.AttributeType.FIRE:  return FireHitColor;
            case GameDefine.AttributeType.WATER: return WaterHitColor;
            case GameDefine.AttributeType.WIND:  return WindHitColor;
            case GameDefine.AttributeType.LIGHT: return LightHitColor;
            case GameDefine.AttributeType.DARK:  return DarkHitColor;
            default: return criticalColor;
            }
        }
        else if (attributeRate >= 0.0f) {
            switch (attributeType) {
            case GameDefine.AttributeType.FIRE:  return FireRegistColor;
            case GameDefine.AttributeType.WATER: return WaterRegistedColor;
            case GameDefine.AttributeType.WIND:  return WindRegistedColor;
            case GameDefine.AttributeType.LIGHT: return LightRegistedColor;
            case GameDefine.AttributeType.DARK:  return DarkRegistedColor;
            default: return criticalColor;
            }
        }
        else {
            return recoverColor;
        }
    }
    /// <summary>
    /// Plays a "Game" sound after the delay so it lines up with the reward animation.
    /// </summary>
    protected void DelayPlaySE(string seName, float delayPlayTime) {
        Delayed.Execute(()=>{
            SoundManager.PlaySE("Game", seName);
        }, delayPlayTime);
    }
    /// <summary>
    /// Same as above, but passes the layer number through to PlaySE.
    /// </summary>
    protected void DelayPlaySE(string seName, float delayPlayTime, int layerNum) {
        Delayed.Execute(() => {
            SoundManager.PlaySE("Game", seName, layerNum);
        },delayPlayTime);
    }

    //-------------------------------------------------------
    // 施設関連の関数
    public virtual void ResetEnemyAttackTurn(bool isUnlimitedMax = false) {}
    public virtual void AddEnemyAttackTurn(int turnCount) {}

    //-------------------------------------------------------------------
    // 状態に関する関数(状態異常やデバフなどの施設で表示する状態用)
    public virtual void ConditionAction(string conditionName) {
    }

    public virtual void ConditionActionOnceLetter(string conditionName)
    {
    }
    public virtual void RemoveCondition(string conditionName) {
    }
    public virtual void DestroyCondition() {
    }

    public virtual void AbilityContinue(){}
    public virtual void ResetAbility(){}

    /// <summary>
    /// Plays the named effect from its pool at the given position.
    /// </summary>
    public virtual void ShowEffectPool(string name, string path, Vector3 pos)
    {
        GameCommonAnimation.GetEffectPool(name, path).PlayEffect(pos);
    }
    public virtual void ShowAttackMissSwing()
    {
        // Any label already shown is told to remove itself, so at most one miss label is active
        // for this object.
        if (missSwingLabel != null) {
            missSwingLabel.GetComponent<GameEnemyDrawMissSwing>().DestroyLetter();
        }
        missSwingLabel = InGameUtility.InstantiateAddChild(gameObject, missSwingLabelBase);
        // The label is a child of this object placed at the condition display position computed in
        // SetColliderSize.
        missSwingLabel.transform.localPosition = GetConditionDisplayPos();
    }
}
