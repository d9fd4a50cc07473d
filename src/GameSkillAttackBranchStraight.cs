/*
 * Branch skill with one-turn entries for one to four branches. Instead of aiming each branch, it
 * fires them in sequence: delay1 seconds after the shot, each branch gets ShotDelay with a delay
 * that grows by delay2 per index. Both delays are serialized, so they can be changed in the
 * inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSkillAttackBranchStraight : GameSkillAttackBranch
{
	[SerializeField]
	private	GameUITestController		_testPanel;

	[SerializeField]
	private float delay1 = 0.15f;
	[SerializeField]
	private float delay2 = 0.1f;

	
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 1, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 2.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 3.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 4.0f ));
		MaxCapacity = skillAmountList.Count;

		DisableSkillInit();
	}

	protected override void _OnShot()
	{
		Debug.Log("2. Attack_Count::: " + skillAmountList[ AmountIndex ].Count + " Amount/ "+skillAmountList[ AmountIndex ].Amount+"  AmountIndex::: "+AmountIndex);

		// Declared inside _OnShot, so each shot starts its sequence from 0.
		float delay = 0.0f;
		// With the defaults, the callback runs 0.15 seconds after the shot and the branches get 0,
		// 0.1, 0.2 and 0.3 seconds.
		float ADD_DELAY = delay2;
		//ここからMore Attack
		Delayed.Execute(() => {
			for( int i = 0; i < branchCount; i++ )
			{
				branchObjects[i].ShotDelay(delay);
				
				delay += ADD_DELAY;
				
				
			}

		}, delay1);
	}
}
