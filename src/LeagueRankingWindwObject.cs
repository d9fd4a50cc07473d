/*
 * Lays out a league results list from the parent LeagueRankingWindow's RankingList and RivalList,
 * then animates it. Start finds the parent window and creates seqList before CreateRankingObject
 * fills one row per ranking entry. ShowRankingAnimation then reveals the rows one at a time from
 * the bottom up. Its end callback starts the looping highlight and rank-change arrow on the
 * player's row and a 3 second auto-close. Every Sequence is stored in seqList so OnWindowTouch can
 * kill them once and close the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LeagueRankingWindwObject : MonoBehaviour
{
	/// <summary>
	/// Row objects; RankingList.Count must not exceed this length, because ShowRankingAnimation
	/// indexes rows by ranking position without a bounds check.
	/// </summary>
	[SerializeField] private GameObject[] _users;
	
	private LeagueRankingWindow _leagueRankingWindow;
	/// <summary>
	/// Every Sequence built here is collected so OnWindowTouch can kill them all; tweens started
	/// directly with HOTween.To are not added.
	/// </summary>
	private List<Sequence> seqList;
	private Vector3 ICON_POS = new Vector3( -181f, 0f, -1f);
	
	// Use this for initialization
	void Start ()
	{
		// Must run before CreateRankingObject, which reads both lists from this window.
		_leagueRankingWindow = NGUITools.FindInParents<LeagueRankingWindow>( this.gameObject);
		
		// Created before CreateRankingObject, because the animation methods it reaches add
		// sequences to this list.
		seqList = new List<Sequence>();
		
		CreateRankingObject();
		
	}

	private void CreateRankingObject()
	{
		int ranking_num = 0;
		// Stays 0 if no entry matches the player's openId, so the first row then gets the light
		// and arrow.
		int selfIndex = 0;
		GuestHimeStatus tempGuestHimeStatus = new GuestHimeStatus();
		for( int i = 0 ; i < _users.Length ; ++i ){
			// Rows beyond the ranking count are hidden, so a 3-entry ranking shows only rows 0 to
			// 2.
			if( i >= _leagueRankingWindow.RankingList.Count){
				_users[i].SetActive( false);
				continue;
			}else{
				_users[i].SetActive( true);
				string userName = string.Empty;
				bool isSelfLighting = false;
				PrincessIconController iconController = null;
				
				// The player's own row takes its name and leader icon from local user data rather
				// than from RivalList.
				if( _leagueRankingWindow.RankingList[i].openId == DataManager.GetOpenId()){
					selfIndex = i;
					isSelfLighting = true;
					userName = DataManager.GetUserStatus().name;
					iconController = PrincessIconController.CreateSimple( _users[i], DataManager.GetUserStatus().GetLeaderHime().GetId());
				}else{
					// Every non-player entry needs a rival with the same openId; otherwise Find
					// returns null and the next line throws.
					tempGuestHimeStatus = _leagueRankingWindow.RivalList.Find( x => x.openId == _leagueRankingWindow.RankingList[i].openId);
					userName = tempGuestHimeStatus.userName;
					iconController = PrincessIconController.CreateSimple( _users[i], tempGuestHimeStatus.status.id);
				}
				iconController.SetDepth( 10);
				_users[i].transform.Find( "Name").GetComponent<UILabel>().text = userName;
				_users[i].transform.Find( "Light").gameObject.SetActive( isSelfLighting);
				_users[i].transform.Find( "Perfect").gameObject.SetActive( _leagueRankingWindow.RankingList[i].isPerfect);
				
				// Rank is the 1-based position of the first entry with the same score, so ties
				// share a rank; scores 900, 800, 800, 700 give rank_1, rank_2, rank_2, rank_4.
				ranking_num = _leagueRankingWindow.RankingList.FindIndex( x => x.resultScore == _leagueRankingWindow.RankingList[i].resultScore)+1;
				_users[i].transform.Find( "Rank").GetComponent<UISprite>().spriteName = "rank_" + ranking_num;
				// The prefab's placeholder icon is hidden because the generated icon is shown in
				// its place.
				_users[i].transform.Find( "Icon").gameObject.SetActive( false);
				iconController.IconSize = new Vector2( 64f, 64f);
				iconController.transform.localPosition = ICON_POS;
				_users[i].transform.Find( "Score").GetComponent<UILabel>().text = _leagueRankingWindow.RankingList[i].resultScore.ToString();
			}
		}
		
		// The highlight, arrow and close timer start only after the last row has finished
		// appearing.
		ShowRankingAnimation( ()=>{
			SetRankDiffSprite( selfIndex);
			LightAnimation( selfIndex);
			StartCoroutine( CloseLimitCoroutine( 3f));
		});
	}
	
	/// <summary>
	/// Auto-closes after sec seconds through the same guarded path a touch uses.
	/// </summary>
	IEnumerator CloseLimitCoroutine( float sec)
	{
		yield return new WaitForSeconds( sec);
		OnWindowTouch();
	}
	private bool _startClosing = false;
	
	/// <summary>
	/// The _startClosing flag makes this run once, whether a touch or the timer fires first; later
	/// calls return immediately.
	/// </summary>
	void OnWindowTouch()
	{
		if( _startClosing)
		{
			return;
		}
		_startClosing = true;
		foreach( Sequence su in seqList){
			su.Kill();
		}
		_leagueRankingWindow.Close();
	}
	
	/// <summary>
	/// Two endless loops on one row: the Light sprite's alpha goes 1 to 0 to 1 each second, and the
	/// row scale pulses to 0.97 and back.
	/// </summary>
	private void LightAnimation(int line)
	{
		UISprite sprite = _users[line].transform.Find("Light").GetComponent<UISprite>();
		Sequence seqs = new Sequence( new SequenceParms().Loops( -1));
		seqs.Append( HOTween.To( sprite, 0.5f, new TweenParms().Prop( "color", new Color( 1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutExpo)));
		seqs.Append( HOTween.To( sprite, 0.5f, new TweenParms().Prop( "color", new Color( 1f, 1f, 1f, 1f)).Ease(EaseType.EaseOutExpo)));
		seqs.AppendCallback( delegate {
			Debug.Log("##### loop");
		});
		
		Sequence seqs2 = new Sequence( new SequenceParms().Loops( -1));
		seqs2.Append( HOTween.To( this._users[line].transform, 0.5f, new TweenParms().Prop( "localScale", new Vector3( 0.97f, 0.97f, 1f)).Ease(EaseType.EaseOutExpo)));
		seqs2.Append( HOTween.To( this._users[line].transform, 0.5f, new TweenParms().Prop( "localScale", new Vector3( 1f, 1f, 1f)).Ease(EaseType.EaseOutExpo)));
		
		seqList.Add( seqs);
		seqList.Add( seqs2);
		
		seqs.Play();
		seqs2.Play();
	}

	/// <summary>
	/// Shows an arrow only when the window reports a rank move; the sign of MoveRankData picks the
	/// sprite and the direction of a 7-unit bob.
	/// </summary>
	private void SetRankDiffSprite(int line)
	{
		if( _leagueRankingWindow.IsMoveRank){
			UISprite sprite = _users[line].transform.Find( "Arrow").GetComponent<UISprite>();
			Debug.Log("##### Arrow : "+ _leagueRankingWindow.MoveRankData);
			Vector3 defPos = sprite.transform.localPosition;
			Vector3 movePos;
			Sequence seqs = new Sequence();
			
			// A zero value bobs sideways, a positive value bobs up and a negative value bobs down.
			if( _leagueRankingWindow.MoveRankData == 0){
				sprite.spriteName = "arron-stay";
				movePos = new Vector3( defPos.x + 7f, defPos.y, defPos.z);
			}else if( _leagueRankingWindow.MoveRankData > 0){
				sprite.spriteName = "arrow-up";
				movePos = new Vector3( defPos.x, defPos.y + 7f, defPos.z);
			}else{
				sprite.spriteName = "arrow-down";
				movePos = new Vector3( defPos.x, defPos.y - 7f, defPos.z);
			}
			sprite.MakePixelPerfect();
			
			// Makes the arrow fully opaque over 0.1s; this tween is not kept in seqList.
			HOTween.To( sprite, 0.1f, new TweenParms().Prop( "color", new Color( 1f,1f,1f, 1f)));
			
			// Each loop waits 0.48s, then moves out and back twice at 0.13s per leg, 1.0s per
			// cycle, repeating endlessly.
			seqs.AppendInterval( 0.48f);
			seqs.Append( HOTween.To( sprite.transform, 0.13f, new TweenParms().Prop( "localPosition", movePos).Ease( EaseType.EaseInSine)));
			seqs.Append( HOTween.To( sprite.transform, 0.13f, new TweenParms().Prop( "localPosition", defPos).Ease( EaseType.EaseInSine)));
			seqs.Append( HOTween.To( sprite.transform, 0.13f, new TweenParms().Prop( "localPosition", movePos).Ease( EaseType.EaseInSine)));
			seqs.Append( HOTween.To( sprite.transform, 0.13f, new TweenParms().Prop( "localPosition", defPos).Ease( EaseType.EaseInSine)));
			seqs.loops = -1;
			seqList.Add( seqs);
			seqs.Play();
		}
	}

	/// <summary>
	/// Hides every ranked row first, then reveals them from the last entry to the first, 0.1s
	/// apart. Each row grows from 1% height to full height over 0.23s.
	/// </summary>
	private void ShowRankingAnimation(Action onEnd = null)
	{
		Sequence seqs = new Sequence();
		for( int i = _leagueRankingWindow.RankingList.Count - 1 ; i >= 0  ; --i){
			// Copies the loop variable so each callback keeps its own row index.
			int index = i;
			_users[index].SetActive( false);
			seqs.AppendCallback( delegate {
				_users[index].transform.localScale = new Vector3( 1f, 0.01f, 1f);
				_users[index].SetActive( true);
				HOTween.To( _users[index].transform, 0.23f, new TweenParms().Prop( "localScale", new Vector3( 1f, 1f, 1f)).Ease( EaseType.EaseOutQuart));
			});
			seqs.AppendInterval( 0.1f);
		}
		
		if( onEnd != null)
		{
			seqs.AppendCallback( delegate {	onEnd();});
		}
		seqList.Add(seqs);
		seqs.Play();
	}
}
