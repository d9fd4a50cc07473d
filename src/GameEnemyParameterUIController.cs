/*
 * Creates enemy parameter UIs from prefabs under Resources and keeps them in a list so they can be
 * shown or hidden together. SetParameterUIState stores the new state and applies it to the tracked
 * UIs, dropping destroyed ones first. CreateParameterUI also applies the Disable state to each new
 * non-boss UI. Boss UIs skip that state check, and when the boss has an active random or passive
 * skill they get a delayed pop-in of the skill icon.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameEnemyParameterUIController : MonoBehaviour
{
	public enum ParameterUIState{
		Normal = 0,
		Disable,
		MAX
	}
	
	ParameterUIState _state;

	List<GameEnemyParameterUI> _paramUIList;
	
	public GameEnemyParameterUI CreateParameterUI(GameBattleObjectBase battleObject, string prefabName, bool isBoss)
	{
		if(isBoss == true) {
			GameEnemyParameterUI obj = BaseCreate(battleObject, prefabName);

			if(battleObject.GetTempBattlePlaceStatus().GetActiveRandomSkill() != null
			   || battleObject.GetTempBattlePlaceStatus().GetPassiveSkill() != null)
			{
				UISprite skillSprite = obj.transform.FindChild("Skill").GetComponent<UISprite>();
				skillSprite.enabled = true;
				// Both variables hold the prefab's scale. The icon jumps to 30 times that scale
				// and, after 3 s, bounces back to it over 0.7 s, while its alpha rises to 1 after
				// 3.5 s.
				Vector3 center = skillSprite.transform.localScale;
				Vector3 size = skillSprite.transform.localScale;
				skillSprite.transform.localScale = size * 30;
				HOTween.To(skillSprite.transform, 0.7f, new TweenParms()
				           .Prop("localScale", center)
				           .Ease(EaseType.EaseOutBounce)
				           .Delay(3.0f));
				HOTween.To(skillSprite, 0.7f, new TweenParms()
				           .Prop("alpha", 1.0f)
				           .Delay(3.5f));
			}
			return obj;
		}

		GameEnemyParameterUI uiObj = BaseCreate (battleObject, prefabName);
		if (_state == ParameterUIState.Disable) {
			uiObj.gameObject.SetActive(false);
		}
		return uiObj;
	}
	
	
	
	public void	SetParameterUIState(ParameterUIState state)
	{
		// If no UI has been created yet, the call returns before the state is stored.
		if(_paramUIList == null){
			return;
		}

		// Repeating the current state does nothing.
		if(_state == state){ return ;}
		_state = state;
		switch(state){
		case ParameterUIState.Normal:	// ゲージを全て再表示
			RemoveNull();
			foreach (var obj in _paramUIList) {
				obj.BringIn();
			}
			break;
		case ParameterUIState.Disable:	// ゲージを全て非表示
			RemoveNull();
			foreach (var obj in _paramUIList) {
				obj.HPZero();
			}
			break;
		}
	}
	
	private void RemoveNull()
	{
		_paramUIList.RemoveAll(obj=> obj == null);
	}

	private GameEnemyParameterUI BaseCreate(GameBattleObjectBase battleObject, string prefabName)
	{
		// ゲージをバトルから消したり出したりするのでリストにストック
		if(_paramUIList == null){
			_paramUIList = new List<GameEnemyParameterUI>();
		}
		
		GameObject prefabObject = (GameObject)Resources.Load("Game/Prefabs/GUI/Enemy/" + prefabName);
		GameObject paramObject = (GameObject)Instantiate(prefabObject);
		GameUtility.InitializeLocalTransform(gameObject, paramObject);
		
		GameEnemyParameterUI paramUI = paramObject.GetComponent<GameEnemyParameterUI>();
		// A component found only on a child is returned but not added to the list, so state
		// changes and CheckAlive do not reach it.
		if(paramUI == null) {
			paramUI = paramObject.GetComponentInChildren<GameEnemyParameterUI>();
		}
		else {
			_paramUIList.Add(paramUI);
		}
		paramUI.battleObject = battleObject;
		
		return paramUI;
	}
	
	private void OnGaugeStateNext()
	{
		int enumMax = (int)ParameterUIState.MAX;
		// The state cycles through the values below MAX, so Disable (1) goes to (1 + 1) % 2 = 0,
		// which is Normal.
		int next = ((int)_state + 1) % enumMax;
		SetParameterUIState((ParameterUIState)next);
	}

	public void SetActive()
	{
		SetParameterUIState(ParameterUIState.Normal);
	}
	
	public void SetDisable()
	{
		SetParameterUIState(ParameterUIState.Disable);
	}
	
	public void CheckAlive()
	{
		if(_paramUIList == null) {
			return;
		}
		RemoveNull();
		foreach(var obj in _paramUIList) {
			obj.CheckAlive();
		}
	}
	

}
