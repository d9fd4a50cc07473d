/*
 * Shows and hides two header icons, one for an active ranking-point item and one for a rare boss
 * encounter, each fading its UISprite's alpha with HOTween. Awake finds both sprites and starts
 * them invisible and inactive, and the public flags record whether each icon is shown. When both
 * appear, the rare boss icon is moved down and delayed so it follows the ranking icon, and once
 * faded in it pulses in an endless scale loop that HideRareBoss stops before fading it out.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameHeaderBattleStateInfo : MonoBehaviour
{
	/// <summary> 移動する座標 </summary>
	private const float MOVE_POS_Y = -160f;


	/// <summary> レアボスのデフォルトのスケール </summary>
	private Vector3 defaultRareBossScale;
	
	/// <summary> ランキングアイテムを使用中 </summary>
	public bool IsRankingItem { get; private set; }
	/// <summary> レアボスが発生中 </summary>
	public bool IsRareBoss { get; private set; }
	
	private UISprite rankingItem;
	private UISprite rareBoss;
	
	/// <summary>
	/// Endless pulse created by LoopMotion only after the rare boss fade-in finishes, so it is null
	/// before that point.
	/// </summary>
	private Sequence seq;




	private void Awake ()
	{
		rankingItem = transform.FindChild("RankingItem").GetComponent <UISprite>();
		rareBoss = transform.FindChild("RareBoss").GetComponent <UISprite>();
		// Stored so the pulse scales relative to the original size and always returns to it.
		defaultRareBossScale =  rareBoss.transform.localScale;
		
		IsRankingItem = false;
		IsRareBoss = false;
		rankingItem.alpha = 0f;
		rareBoss.alpha = 0f;
		rankingItem.gameObject.SetActive(false);
		rareBoss.gameObject.SetActive(false);
	}




	public void Hide ()
	{
		HideRareBoss();
		HideRankingItem();
	}


	public void Show ()
	{
		ShowRankingItem();
		ShowRareBoss();
	}


	/// <summary>
	/// ランキングアイテム使用時に表示する
	/// </summary>
	public void ShowRankingItem ()
	{
		if (true == IsRankingItem)
		{
			return;
		}

		// The same item-effect check applies to ranking, tower and league event quests; any other
		// quest type never shows the icon.
		if (((DataManager.IsQuestRanking() && 
			  null != GameInGameDataManager.GetTempQuestStatus() && 
			  GameInGameDataManager.GetTempQuestStatus().IsActiveItemEffect(GameDefine.ItemType.RANKING_POINT_UP)) || 

			 (DataManager.IsQuestTower() && 
			  null != GameInGameDataManager.GetTempQuestStatus() && 
			  GameInGameDataManager.GetTempQuestStatus().IsActiveItemEffect(GameDefine.ItemType.RANKING_POINT_UP)) || 

			 (DataManager.IsQuestLeagueEvent() && 
			  null != GameInGameDataManager.GetTempQuestStatus() && 
			  GameInGameDataManager.GetTempQuestStatus().IsActiveItemEffect(GameDefine.ItemType.RANKING_POINT_UP))))
		{
			rankingItem.gameObject.SetActive(true);
			HOTween.To(rankingItem, 1f, new TweenParms().Prop("alpha", 1f).Ease (EaseType.EaseOutBack));
			// The flag is set when the fade starts, so repeated calls during the one-second fade
			// return early.
			IsRankingItem = true;
		}
	}
	
	
	public void HideRankingItem ()
	{
		if (false == IsRankingItem)
		{
			return;
		}

		// The flag clears only when the 0.1 s fade completes, so the icon stays marked as shown
		// until then.
		HOTween.To(rankingItem, 0.1f, new TweenParms().Prop("alpha", 0f).Ease (EaseType.EaseInBack).OnComplete(delegate {
			rankingItem.gameObject.SetActive(false);
			IsRankingItem = false;
		}));
	}






	public void ShowRareBoss ()
	{
		if (IsRareBoss)
		{
			return;
		}

		if (GameCommonStatus.ModeState != GameCommonStatus.GameModeState.RARE_BOSS)
		{
			return;
		}
		
		float delay = 0f;
		rareBoss.gameObject.SetActive(true);
		// If the ranking icon is on screen, the rare boss icon moves to y = -160 and waits 1 s,
		// matching the ranking icon's 1 s fade-in.
		if (rankingItem.gameObject.activeInHierarchy == true)
		{
			Vector3 tempPos = rareBoss.transform.localPosition;
			tempPos.y = MOVE_POS_Y;
			rareBoss.transform.localPosition = tempPos;
			delay = 1f;
		}

		HOTween.To(rareBoss, 1f, new TweenParms().Prop("alpha", 1f).Ease (EaseType.EaseOutBack).Delay( delay)
			.OnComplete( delegate { LoopMotion(); })
		);
		IsRareBoss = true;
	}
	
	
	public void HideRareBoss ()
	{
		if (false == IsRareBoss)
		{
			return;
		}
		
		// Before the fade-in finishes no pulse exists, so the icon is just deactivated without a
		// fade.
		if (this.seq == null)
		{
			rareBoss.gameObject.SetActive(false);
			return;
		}
		// Stops the endless pulse so it does not keep animating the scale while the icon fades
		// out.
		seq.Kill();

		HOTween.To(rareBoss, 0.1f, new TweenParms().Prop("alpha", 0f).Ease (EaseType.EaseInBack).OnComplete(delegate {
			rareBoss.gameObject.SetActive(false);
			IsRareBoss = false;
		}));
	}




	/// <summary>
	/// レアボスアイコンのループアニメーション
	/// </summary>
	private void LoopMotion ()
	{
		float time = 0.2f;
		// Loops(-1) repeats forever; one cycle is 0.8 s idle, 0.2 s growing to 107% and 0.16 s
		// shrinking back, 1.16 s in all.
		this.seq = new Sequence(new SequenceParms().Loops(-1));
		this.seq.AppendInterval(0.8f);
		this.seq.Append(HOTween.To(this.rareBoss.transform, time, new TweenParms().Prop("localScale", this.defaultRareBossScale * 1.07f)));
		//	戻し
		this.seq.Append(HOTween.To(this.rareBoss.transform, time*0.8f, new TweenParms().Prop("localScale", this.defaultRareBossScale)));
		seq.Play();
	}
}
