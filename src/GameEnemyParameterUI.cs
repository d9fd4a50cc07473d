/*
 * Displays an enemy's HP gauge, its turn countdown and a last-turn alert, all animated with
 * HOTween. Awake finds the gauge, the turn number and an optional alert border, and builds the
 * attribute-to-sprite table from serialized names; SetAttribute then picks the gauge sprite.
 * GaugeRate animates the fill and, once it reaches zero, hides the whole object unless the linked
 * battle object is exempt. Turn and EmptyTurnDisplay share the stored turn and together decide
 * whether a number or a placeholder is drawn and whether the alert loops run.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameEnemyParameterUI : MonoBehaviour
{
	public GameBattleObjectBase battleObject { get; set; }
	
	[SerializeField]
	string attributeFire;
	
	[SerializeField]
	string attributeWater;
	
	[SerializeField]
	string attributeWind;
	
	[SerializeField]
	string attributeLight;
	
	[SerializeField]
	string attributeDark;

	public int Turn {
		get { return turn; }
		set {
			turn = value;

			// Values above 99 are stored as 99, so setting 120 shows 99. There is no lower bound.
			if(99 < turn) {
				turn = 99;
			}

			if(turnDraw != null) {

				// While the empty display is on, the value is stored but nothing is drawn, so
				// turning the empty display off later can redraw it.
				if(EmptyTurnDisplay == true){
					return;
				}
				turnDraw.Number = turn;
				turnDraw.color = NORMAL_TURN_COLOR;

				// A turn of 1 or less, including 0 and negatives, is drawn in the last-turn color
				// and starts the alert.
				if(turn <= 1){
					turnDraw.color = LAST_TURN_COLOR;
					gageAttackAlertActive(true);
				} else {
					gageAttackAlertActive(false);
				}
				
			}
		}
	}

	public bool EmptyTurnDisplay {
		get {
			return _emptyTurnDisplay;
		}
		set{
			_emptyTurnDisplay = value;
			if(_emptyTurnDisplay) {
				if(turnDraw != null) {
					turnDraw.color = EMPTY_TURN_COLOR;
					turnDraw.NoneNumber("num_common_minus");
					gageAttackAlertActive(false);
				}
			} else {
				// Reassigning the stored turn through the setter redraws the number and restores
				// the alert state that the empty display paused.
				Turn = turn;
			}
		}
	}


	
	private  float FILL_DURATION = 0.3f;
	
	
	
	private  Color32 LAST_TURN_COLOR = new Color32(240, 40, 0, 255);
	private  Color32 NORMAL_TURN_COLOR = (Color32)new Color(255.0f, 241.0f, 0.0f, 255.0f);
	private  Color32 EMPTY_TURN_COLOR = (Color32)Color.white;
	


	void gageAttackAlertActive(bool isActive)
	{
		// Does nothing when Awake found no "BaseAlertBorder" child, so the border and the tweens
		// are never touched on such prefabs.
		if(!_isGageAlertBorder){
			return;
		}

		if(isActive == false){
			if(gageAlertBlink != null){
				gageAlertBlink.Pause();
				turnAlertMotion.Pause();
			}
			gageAlertBorder.alpha = 0;
			turnDrawTF.localScale = Vector3.one;
		} else {
			// Both loops are built once, on the first activation, and are afterwards only paused
			// and resumed. The null check on the blink tween stands for both of them.
			if(gageAlertBlink != null) {
				gageAlertBlink.Play();
				turnAlertMotion.Play();
			} else {
				
				// After a 0.2 s start delay, the border alpha rises to 1 and falls back without
				// end (yoyo, infinite loops).
				gageAlertBlink = HOTween.To(gageAlertBorder, 0.2f,new TweenParms()
				                            .Prop("alpha", 1.0f)
				                            .Delay	(0.2f)
				                            .Loops	(-1, LoopType.Yoyo)
				                            .Ease	(EaseType.EaseOutQuint)
				                            );


				
				// ターン数が出現するまでの待ち時間
				float appareWait = 0.15f;
				// ターン数が出現するまで誤魔化し時間
				float appareMissWait = 0.0f;



				// Each cycle waits 0.8 s, then pulses the turn number to 1.6, 1, 1.5 and 1 in
				// 0.15, 0.12, 0.075 and 0.0375 s. That makes about 1.18 s per loop, repeated
				// without end.
				turnAlertMotion = new Sequence(new SequenceParms().Loops(-1));
				turnAlertMotion.AppendInterval(0.8f);
				turnAlertMotion.Append(HOTween.To(turnDrawTF, appareWait,new TweenParms()
				                                  .Prop	("localScale",Vector3.one*1.6f)
				                                  ));
				turnAlertMotion.Append(HOTween.To(turnDrawTF, appareWait*0.8f,new TweenParms()
				                                  .Prop	("localScale",Vector3.one)
				                                  
				                                  ));
				turnAlertMotion.Append(HOTween.To(turnDrawTF, appareWait*0.5f,new TweenParms()
				                                  .Prop	("localScale",Vector3.one*1.5f)
				                                  
				                                  ));
				turnAlertMotion.Append(HOTween.To(turnDrawTF, appareWait*0.25f,new TweenParms()
				                                  .Prop	("localScale",Vector3.one)
				                                  
				                                  ));
				turnAlertMotion.AppendInterval(appareMissWait);
				
				
				
				
				
				
				turnAlertMotion.Play();

			}
		}

	}

	public void CleanHotween()
	{
		if (turnAlertMotion == null)
			return;
		
		// Only the turn pulse sequence is killed and cleared here; the border blink tween is left
		// as it is.
		turnAlertMotion.Kill ();
		turnAlertMotion.Clear ();
	}
	


	/// <summary>
	/// HPゲージ
	/// </summary>
	public float GaugeRate	{
		get	{ return fillAmount; }
		set	{
			fillAmount = value;
			
			// Only the upper end is clamped. Zero and negative values pass through and trigger the
			// zero check below.
			if(fillAmount > 1){
				fillAmount = 1;
			}
			
			if(hpGauge != null){
				// The completion callback reads the field when the tween ends, not the value
				// passed here. If a later set has raised the field in the meantime, the object
				// stays visible.
				HOTween.To(hpGauge, FILL_DURATION, new TweenParms()
				           .Prop("fillAmount", fillAmount)
				           .OnComplete(()=>{
					// 0に
					if(fillAmount <= 0){
						// バブルモードの場合は無条件でリターン
						if(battleObject != null && ( battleObject.GetType() == typeof(GameBattleObjectEnemyRevive)) == true ) {
							return;
						}

						// 最終形態がある場合はゼロにはなりません
						if(battleObject != null && battleObject.IsBoss() == true && battleObject.GetComponent<GameEnemySkillController>() != null && battleObject.GetComponent<GameEnemySkillController>().HasFinalPassiveSkill() == true ) {
							return;
						}

						// Reached only at zero or below, and only when neither exemption applies.
						// HPZero deactivates this object.
						HPZero();
					}
				}));
			}
		}
	}
	


	/// <summary>
	/// 属性ごとでゲージの質をかえる
	/// </summary>
	public void SetAttribute(GameDefine.AttributeType type)
	{
		// The gauge is looked up here when it has not been set yet, so this also works if called
		// before Awake has assigned it.
		if(hpGauge == null) {
			hpGauge = transform.Find("Gauge").GetComponent<UIFilledSprite>();
		}

		switch(type) {
		case GameDefine.AttributeType.NORMAL:
		case GameDefine.AttributeType.WIND:
		case GameDefine.AttributeType.WATER:
		case GameDefine.AttributeType.FIRE:
		case GameDefine.AttributeType.DARK:
		case GameDefine.AttributeType.LIGHT:
			hpGauge.spriteName = attributeList [type];
			break;
		default:
			// Any other value falls back to the light sprite and logs an error.
			hpGauge.spriteName = attributeList [GameDefine.AttributeType.LIGHT];
			Debug.LogError("EnemyAttributeType is Error!! NONE or Other " + type);
			break;
		}

	}
	
	/// <summary>
	/// Gauges the reset.
	/// コンボ継続時にゲージを再充填
	/// </summary>
	public void GaugeReset(System.Action action = null)
	{
		// Only the field is zeroed. The sprite tweens from its current fill up to full in 1 s, and
		// the callback, if any, runs after that. This leaves fillAmount at 0 while the gauge shows
		// full.
		fillAmount = 0;
		HOTween.To(hpGauge, 1f, new TweenParms()
		           .Prop("fillAmount", 1f)
		           .OnComplete(()=>{
					if(action != null){ action(); 	}
					return; 
		           }));
	}

	protected Dictionary<GameDefine.AttributeType, string> attributeList;
	protected int turn;
	public  float fillAmount;
	
	protected int lv;

	protected UIFilledSprite hpGauge;
	
	protected UIDrawNumber turnDraw;
	
	protected Transform turnDrawTF;
	
	
	protected Sequence _seq;
	protected	bool	_isGageAlertBorder = false;
		
	protected 	UISlicedSprite 	gageAlertBorder;
	protected	Tweener			gageAlertBlink;
	protected	Sequence		turnAlertMotion;

	/// <summary>
	/// _emptyTurnDisplay
	/// </summary>
	protected	bool	_emptyTurnDisplay;

	protected void Awake()
	{
		hpGauge = transform.Find ("Gauge").GetComponent<UIFilledSprite>();

		turnDraw = transform.Find ("TurnNum").GetComponent<UIDrawNumber> ();

		turnDrawTF = turnDraw.transform;

		
		
		// NORMAL shares the light sprite name. Each key is added once, since Dictionary.Add throws
		// on a repeated key.
		attributeList = new Dictionary<GameDefine.AttributeType, string>();
		attributeList.Add(GameDefine.AttributeType.NORMAL, attributeLight);
		attributeList.Add(GameDefine.AttributeType.DARK, attributeDark);
		attributeList.Add(GameDefine.AttributeType.LIGHT, attributeLight);
		attributeList.Add(GameDefine.AttributeType.FIRE, attributeFire);
		attributeList.Add(GameDefine.AttributeType.WATER, attributeWater);
		attributeList.Add(GameDefine.AttributeType.WIND, attributeWind);


		// Whether this child exists decides, once, whether the turn alert is used at all.
		Transform obj = transform.Find ("BaseAlertBorder");
		if(obj != null)
		{
			_isGageAlertBorder = true;
			gageAlertBorder = transform.Find ("BaseAlertBorder").GetComponent<UISlicedSprite>();
			gageAlertBorder.alpha = 0;
		} else {
			_isGageAlertBorder = false;
		}
		

	}

	/// <summary>
	/// カメラに対する敵の座標をセットする
	/// </summary>
	public void SetTargetPosition(Camera gameCamera,Vector3 pos)
	{
		transform.localPosition = GameUtility.ConvertWorldToNGUIScreen(gameCamera, pos, true);
	}
	
	public void HPZero()
	{
		if(gameObject != null){
			gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// ゲーム開始時の演出ではバトル開始時出現するぜ
	/// </summary>
	public void BringIn()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 敵が生きているか確認
	/// </summary>
	public void CheckAlive()
	{
		// A missing battle object counts as dead.
		if(battleObject == null || !battleObject.IsAlive) {
			HPZero();
		}
	}

	/// <summary>
	/// ターン数に対して爆発
	/// </summary>
	/// <param name="turnNum">Turn number.</param>
	public void ChangeTurnForce(int turnNum)
	{
		// The callback first sets the turn, so the number and alert update before the pulse. The
		// scale then goes 1.8, 1.5, 1.8, 1.5, 1.8 over 0.8 s, holds for 1 s and returns to 1 in
		// 0.1 s, 1.9 s in all.
		Sequence sequence = new Sequence ();
		sequence.AppendCallback ( ()=> {
			Turn = turnNum;
		});
		sequence.Append (HOTween.To(transform, 0.4f, new TweenParms()
		                            .Prop("localScale", new Vector3(1.8f, 1.8f, 1.0f))
		                            .Ease (EaseType.EaseInCirc)
		                            ));
		sequence.Append (HOTween.To(transform, 0.1f, new TweenParms()
		                            .Prop("localScale", new Vector3(1.5f, 1.5f, 1.0f))
		                            ));
		sequence.Append (HOTween.To(transform, 0.1f, new TweenParms()
		                            .Prop("localScale", new Vector3(1.8f, 1.8f, 1.0f))
		                            ));
		sequence.Append (HOTween.To(transform, 0.1f, new TweenParms()
		                            .Prop("localScale", new Vector3(1.5f, 1.5f, 1.0f))
		                            ));
		sequence.Append (HOTween.To(transform, 0.1f, new TweenParms()
		                            .Prop("localScale", new Vector3(1.8f, 1.8f, 1.0f))
		                            ));
		sequence.AppendInterval (1);
		sequence.Append (HOTween.To(transform, 0.1f, new TweenParms()
		                            .Prop("localScale", new Vector3(1, 1, 1))
		                            ));
		sequence.Play ();
	}

}
