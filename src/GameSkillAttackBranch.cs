/*
 * Branch attack skill: on run it takes its duration and clone count from turn and value1, or from
 * the table entry at AmountIndex when those are not positive, marks its skill groups as running,
 * and spawns that many branch clones with shadows fanned across 160 degrees. On shot, after 0.05
 * seconds, each branch is fired along the input direction turned by a step that grows with its
 * index. Shot completion hides the branches. Each result spends subSkillPoint of duration, and
 * when the duration reaches zero the branches are destroyed, the groups are released and isRun is
 * cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSkillAttackBranch : GameSkillAttackBase
{
	/// <summary>
	/// Set by LaunchInit and used as the loop bound in BranchList and _OnShot.
	/// </summary>
	protected int	branchCount = 1;
	
	/// <summary>
	/// Filled by BranchList; _OnShot indexes it from 0 to branchCount - 1.
	/// </summary>
	protected List<GamePlayerBranch>	branchObjects;

	protected GameObject branchPrefab;

	private readonly float SHADOW_RANGE = 160f;


	protected override void	_OnInitialize()
	{
		// Each entry is (Count, Amount): Count is the starting duration and Amount the clone
		// count. For example, index 5 gives 3 turns and 2 branches.
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 1, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 2.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 3.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 4.0f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 2.0f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 3.0f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 4.0f ));
		GetBranchPrefab();

		// Set after the list is built, so AmountIndex clamps to the last entry, index 7 here.
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}

	protected override void DisableSkillInit (){
		SetDisableList(GameSkillCommonData.SkillGroupType.BRANCH);
	}

	/// <summary>
	/// 枝のPrefab名.
	/// </summary>
	protected virtual string GetBranchName() {
		return "PlayerBranch";
	}

	/// <summary>
	/// 枝の移動軌道を表示.
	/// </summary>
	/// <param name="branch">Branch.</param>
	protected virtual void BranchLine(GamePlayerBranch branch) {
	}

	protected GameObject GetBranchPrefab()
	{
		if (branchPrefab == null) {
			// Loaded on first use and cached, so later calls return the same prefab.
			branchPrefab = (GameObject)Resources.Load("Game/Prefabs/Player/"+GetBranchName());
		}
		return branchPrefab;
	}
	
	protected override void _OnRun()
	{
		// LaunchInit must come first so that branchCount is set before BranchList spawns clones.
		LaunchInit();
		BranchList();
	}

	/// <summary>
	/// Launch初期化.
	/// </summary>
	protected void LaunchInit ()
	{
		Debug.Log("turn:" + turn + " value1:"+ value1 +" value2:" + value2 +" value3:" + value3);
		// A positive turn overrides the table, but SetTempSkillDuration still keeps a duration
		// that is already running.
		if (turn > 0) {
			SetTempSkillDuration(turn);
		}
		else {
			SetTempSkillDuration(skillAmountList[ AmountIndex ].Count);
		}

		if (value1 > 0) {
			// value1 is truncated, so 2.7 gives 2 branches.
			branchCount = (int)value1;
		}
		else {
			branchCount = (int)skillAmountList[ AmountIndex ].Amount;
		}
		
		// Publishes the groups gathered by DisableSkillInit as running for this SerialNumber.
		DisableSkill();
	}

	//発動
	protected void BranchList() {

		if (branchObjects == null) {
			branchObjects = new List<GamePlayerBranch>();
		}

		for( int i = 0; i < branchCount; i++ )
		{
			GamePlayerBranch branch = GetPlayerContainer().GenerateClone(i, GetBranchPrefab());

			//Shadow対応
			branch.ShadowAngle = SHADOW_RANGE / (branchCount + 1) * (i + 1) - SHADOW_RANGE * 0.5f;

			branch.ShowShadow();

			branchObjects.Add(branch);
		}
	}

	protected override void _OnShot()
	{
		// The loop runs 0.05 seconds later and reads branchCount and branchObjects at that moment.
		Delayed.Execute(() => {
			for( int i = 0; i < branchCount; i++ )
			{
				branchObjects[i].Shot(CalculateDirection(i), null);
				BranchLine(branchObjects[i]);
			}

		}, 0.05f);
	}

	//入力角度から左右に5度角度を変更
	//奇数が+、偶数が-
	private Vector3 CalculateDirection(int index) {
		
		// The sign alternates and grows with the index: 0 gives 1, 1 gives -2, 2 gives 3, 3 gives
		// -4.
		var sign = (index % 2 == 0)? index + 1 : (index + 1) * -1;

		// The turn is mirrored by the side of the input. With brs.x at or above 0, index 0 turns
		// -5 degrees, index 1 turns 10 degrees and index 2 turns -15 degrees.
		var angle = (brs.x >= 0)? -5f * sign : 5f * sign;
		
		// Rotating about the world up axis only changes the horizontal heading and keeps the
		// length of brs.
		Vector3 direction = Quaternion.AngleAxis(angle, Vector3.up) * brs;

		return direction;
	}
	
	protected override void	_OnShotComp()
	{
		Debug.Log(InGameLogUtility.Log("3. Attack_End"));

		// Branches are hidden, not destroyed, so the same clones are fired again on later shots
		// while the duration lasts.
		foreach( var branch in branchObjects )
		{
			branch.Hide();  //自身を非表示に
		}
	}

	protected override void	_OnResult()
	{
		// Spends subSkillPoint, which Start sets to 1, then lets StopSkillFunc decide whether the
		// skill has run out.
		SubTempSkillDuration(subSkillPoint);
		StopSkillFunc();
	}

	/// <summary>
	/// サブスキルを中断した時の処理
	/// </summary>
	protected override void StopSkillFunc() {

		// The counter is refreshed on every call, even while turns remain.
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		
		// Cleanup happens only at zero. Clearing isRun then makes the base class ignore further
		// shots and results.
		if (GetTempSkillDuration() == 0) {
			//枝をデストロイ
			if (branchObjects != null) {
				foreach(var branch in branchObjects) {
					Destroy(branch.gameObject);
				}
				branchObjects.Clear();
			}
			
			//スキル活性化
			EnableSkill();

			//stop checker.
			isRun = false;
		}
	}
	
	protected override void	_OnDamaged()
	{
	}
}
