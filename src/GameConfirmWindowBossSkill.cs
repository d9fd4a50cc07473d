/*
 * Builds a boss-skill confirm window that lists up to seven of the current boss's skills, one body
 * row per skill, and closes through a Continue button. OnConfirmStart first filters the boss's
 * active skills and then its passive skills into one display list, in that order. It instantiates
 * one body prefab per listed skill and grows the window and background to fit. It then adds the
 * container prefab, finds the body rows by name and fills them in the same order as the list.
 * Without a boss object nothing is built and no button is added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameConfirmWindowBossSkill : ConfirmWindow
{
	private List<GameObject>		skillWrapList;
	private List<GameBossSkillFrame> bossSkillFrameList;
	private GameEnemySkillController skillController;

	private Transform mainTF;
	private Transform skillFrameTF;

	protected override void OnConfirmStart()
	{
		Debug.Log( InGameLogUtility.BossSkill( "GameConfirmWindowMenu_OnConfirmStart") );

		if( GameCommonReference.BattleObjectController.BossObject == null )
		{
			return;
		}

		windowSprite.pivot = UIWidget.Pivot.Top;
		bossSkillFrameList = new List<GameBossSkillFrame>();

		// SKill Data
		skillController = GameCommonReference.BattleObjectController.BossObject.GetSkillController();
		// Active entries must pass both the display-type check and the skill-type check. Passive
		// entries below pass only the display-type check, so a passive entry with type None or
		// AttackNormal still takes a row.
		List<GameEnemySkillBase> displaySkillList = new List< GameEnemySkillBase >();
		foreach( KeyValuePair< int , GameEnemySkillBase > skillData in skillController.GetActiveSkillDic() )
		{
			Debug.Log( InGameLogUtility.BossSkill( "ACTIVE: " + skillData.Key + " Turn/ " + skillData.Value.EnemySkillData.SkillTurn +
				" UseCount/ " + skillData.Value.EnemySkillData.UseCount +
				" /Active " +  skillData.Value.EnemySkillData.UseDisplayType +
				"  IsRun " +  skillData.Value.EnemySkillData.IsRun +
				"  SkillType " +  skillData.Value.EnemySkillData.SkillType +
				"  SkillMesse " +  skillData.Value.EnemySkillData.SkillDescription) );

			if( skillData.Value.EnemySkillData.UseDisplayType != GameDefine.MonsterSkillDisplayType.None ) //　非表示ではない
			{
				if( skillData.Value.EnemySkillData.UseDisplayType != GameDefine.MonsterSkillDisplayType.NON_DISPLAY ) //　非表示にするフラグがたって入ない
				{
					if( skillData.Value.EnemySkillData.SkillType != GameDefine.EnemySkillType.None )				// スキルタイプが入っている。
					{
						if( skillData.Value.EnemySkillData.SkillType != GameDefine.EnemySkillType.AttackNormal )// 通常攻撃ではないい
						{
							displaySkillList.Add( skillData.Value );
						}
					}
				}
			}
		}

		foreach( KeyValuePair< int , GameEnemySkillBase > skillData in skillController.GetPassiveSkillDic() )
		{
			Debug.Log( InGameLogUtility.BossSkill( "PASSIVE: " + skillData.Key +
				skillData.Value.EnemySkillData.UseDisplayType +
				"  /IsRun " +  skillData.Value.EnemySkillData.IsRun +
				"  /SkillTurn " +  skillData.Value.EnemySkillData.SkillTurn +
				"  /UseCount " +  skillData.Value.EnemySkillData.UseCount +
				"  /SkillMesse " +  skillData.Value.EnemySkillData.SkillDescription) );

			if( skillData.Value.EnemySkillData.UseDisplayType != GameDefine.MonsterSkillDisplayType.None ) //　非表示ではない
			{
				if( skillData.Value.EnemySkillData.UseDisplayType != GameDefine.MonsterSkillDisplayType.NON_DISPLAY ) //　非表示にするフラグがたって入ない
				{
					displaySkillList.Add( skillData.Value );
				}
			}
		}

		int countNum = displaySkillList.Count  ;
		// Caps the rows at seven; any skills beyond that are dropped.
		countNum = Mathf.Min( countNum , 7 );


		// The first row fits the base height; each further row adds 100 to both the window height
		// and the background's y scale. For example, 3 skills give size_y 640 and sizePos 440.
		float size_y = 440f;
		float sizePos = 240f;

		for( int i = 0 ; countNum > i ; ++i ) 	
		{
			GameObject skillData = InGameUtility.InstantiateAddChild( _mainObject, Resources.Load ( "Game/Prefabs/GUI/Window/MenuBossSkillBody" ) as GameObject );
			Vector3 skTemp =skillData.transform.localPosition;
			// Rows step down 115 units from y 365, so 3 rows sit at 365, 250 and 135.
			skTemp.y =  365f - (115f * i);
			skillData.transform.localPosition = skTemp;

			if( i != 0 )
			{
				size_y += 100f;
				sizePos += 100f;
			}
		}

		size = new Vector2(518f, size_y );
		yoffset = 490f;


		InGameUtility.InstantiateAddChild( _mainObject, Resources.Load ( "Game/Prefabs/GUI/Window/MenuBossSkillContainer" ) as GameObject );
		mainTF =transform.FindChild( "Main/MenuBossSkillContainer/" );
		skillFrameTF = mainTF.FindChild( "SkillFrame" );
		skillFrameTF.localPosition = new Vector3( 0  , 0 , 0 );
		Transform bg = skillFrameTF.FindChild( "BaseBg" );

		Vector3 BgScaleSIze = bg.localScale;
		BgScaleSIze.y = sizePos ;
		bg.localScale = BgScaleSIze;



		// Rows are located by matching "MenuBossSkillBody" in object names. Index wd assumes they
		// come back in creation order and number no more than the display list.
		Transform[] children = GetComponentsInChildren<Transform>();
		IEnumerable<Transform> matched = from s in children where s.gameObject.name.Contains("MenuBossSkillBody") select s;

		int wd = 0;
		foreach( Transform d in matched )
		{
			GameBossSkillFrame child = d.GetComponent< GameBossSkillFrame > ();
			bossSkillFrameList.Add( child );
			// This repeats the list filters, so here it only rejects passive entries with type
			// None or AttackNormal. Their row is deactivated but keeps its position, which leaves
			// a gap.
			if( displaySkillList[ wd ].EnemySkillData.UseDisplayType != GameDefine.MonsterSkillDisplayType.None //　非表示ではない
				&& displaySkillList[ wd ].EnemySkillData.UseDisplayType != GameDefine.MonsterSkillDisplayType.NON_DISPLAY //　非表示にするフラグがたって入ない
				&& displaySkillList[ wd ].EnemySkillData.SkillType != GameDefine.EnemySkillType.None				// スキルタイプが入っている。
				&& displaySkillList[ wd ].EnemySkillData.SkillType != GameDefine.EnemySkillType.AttackNormal )// 通常攻撃ではないい
			{
				child.SetTitleText( displaySkillList[ wd ].EnemySkillData.SkillName);
				child.SetBodyText( displaySkillList[ wd ].EnemySkillData.SkillDescription );

				// The actuate label shows only for skills flagged IsRun; otherwise it is disabled.
				if( displaySkillList[ wd ].EnemySkillData.IsRun == true )
				{
					child.SetActuateText( Localize.Get( "enemy_skill_actuate") );
				}
				else
				{
					child.GetActuateText().enabled = false;
				}
			}
			else
			{
				child.gameObject.SetActive( false );
			}
			// For a Repeatedly skill whose target status has isRepeat false and isOkawari true, a
			// SkillTurn of 0 hides the actuate label even if IsRun showed it above.
			if( displaySkillList[ wd ].EnemySkillData.SkillType == GameDefine.EnemySkillType.Repeatedly ) ///　繰り返し
			{
				if( displaySkillList[ wd ].EnemySkillData.TargetEnemy.GetTempBattlePlaceStatus().isRepeat == false ) //　ターンの初期化２回目のターン
				{
					if( displaySkillList[ wd ].EnemySkillData.TargetEnemy.GetTempBattlePlaceStatus().isOkawari == true ) // お代わりターン
					{
						if( displaySkillList[ wd ].EnemySkillData.SkillTurn == 0 ) // ０ターン
						{
							child.GetActuateText().enabled = false;
						}
					}
				}
			}
			wd++;
		}

		// The button calls OnMenuBackButton by its name, so renaming that method breaks the
		// button.
		AddButtonData( ConfirmWindow.ButtonData.ButtonType.CONTINUE, this.gameObject, "OnMenuBackButton", 0.005f );

	}


	/// <summary>
	/// Hands closing to the GUI manager through the "OnBossMenuBackButton" message.
	/// </summary>
	private void OnMenuBackButton()
	{
		GameNGUIManager.Instance.SendMessage( "OnBossMenuBackButton" );
	}
}
