/*
 * Shows one character's love value on the result screen and plays its gain animation. SetStatus
 * stores the current and previous status before Start runs. Start then builds the icon, writes the
 * value and gain labels, and uses IsShowLoveTalk to decide whether a love talk should play.
 * StartAnimation, run by the group after its slide, pops the gain label and plays the talk effect
 * and info screen when due. It then makes the icon open the info screen when tapped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ResultLoveCell : MonoBehaviour
{
	[SerializeField] private GameObject			_base;
	[SerializeField] private UILabel			_loveLabel;
	[SerializeField] private GameObject			_loveUpObject;
	[SerializeField] private UILabel			_loveUpLabel;
	[SerializeField] private GameObject			_loveUpHimeTalkEffect;

	private IUserHimeStatus						_currentStatus;
	private IUserHimeStatus						_prevStatus;
	private PrincessIconController				_icon;
	private bool								_loveUpHimeTalk = false;
	/// <summary>
	/// Keeps the talk effect from playing again if StartAnimation is run a second time.
	/// </summary>
	private bool								_loveUpHimeEffectFinished = false;

	private void Start()
	{
		// A null current status marks an empty slot: its labels are removed, and StartAnimation
		// exits at once.
		if( this._currentStatus != null ) {
			if( this._prevStatus == null ) Debug.LogError("ResultLove : PrevStatus not found!!!");

			// Icon
			this._icon		= PrincessIconController.CreateFull( gameObject, new HimeWork(this._currentStatus), PrincessIconController.IconMode.NONE, true );
			// Places the icon where the placeholder base sat, one unit nearer on z, before the
			// base is destroyed.
			this._icon.transform.localPosition	= new Vector3( this._base.transform.localPosition.x, this._base.transform.localPosition.y, -1.0f );
			this._icon.SetDepth(1);
			GameObject.Destroy( this._base );

			// Love
			var	loveDelta	= this._currentStatus.status.love - this._prevStatus.status.love;
			this._loveUpHimeTalk = false;

			string loveText;
			if( loveDelta > 0 ) {
				this._loveUpLabel.text		= "+" + loveDelta;
				// Shrinks the gain label almost to nothing so StartAnimation can scale it up to
				// full size.
				this._loveUpObject.transform.localScale	= Vector3.one * 0.001f;

				loveText	= "[6fd557]" + this._currentStatus.status.love + "[-]";
				
				this._loveUpHimeTalk = IsShowLoveTalk(this._icon.Work.BaseInfo ,this._prevStatus.status.love, this._currentStatus.status.love);
			} else {
				GameObject.Destroy( this._loveUpObject );
				loveText	= "" + this._currentStatus.status.love;
			}
			this._loveLabel.text = loveText + "/" + this._currentStatus.status.loveMax;
		} else {
			GameObject.Destroy( this._loveLabel.gameObject );
			GameObject.Destroy( this._loveUpObject );
		}
	}

	//好感度更新で会話出てくるか
	public static bool IsShowLoveTalk( HimeInfo himeBaseInfo ,int preLoveValue, int currentLoveValue )
	{
		bool res = false;
		int loveCnt = GameDefine.HimeLoveUp.Length;
		// Index 0 is never checked, and a threshold counts only when the old value is below it and
		// the new value reaches it. Indexes 1 to 4 select LOVE_1 to LOVE_4, and any higher index
		// leaves word null. The first crossed threshold with a non-empty word gives true. Example:
		// an old value below HimeLoveUp[2] and a new one at HimeLoveUp[3] checks LOVE_2 first,
		// then LOVE_3.
		for(int i = 1; i < loveCnt ; i++)
		{
			if( preLoveValue < GameDefine.HimeLoveUp[i] && currentLoveValue >= GameDefine.HimeLoveUp[i])
			{
				string word = null;
				switch( i )
				{
					case 1:
					{
						word = himeBaseInfo.GetWord( GameDefine.HimeWordType.LOVE_1 );
						break;
					}
					case 2:
					{
						word = himeBaseInfo.GetWord( GameDefine.HimeWordType.LOVE_2 );
						break;
					}
					case 3:
					{
						word = himeBaseInfo.GetWord( GameDefine.HimeWordType.LOVE_3 );
						break;
					}
					case 4:
					{
						word = himeBaseInfo.GetWord( GameDefine.HimeWordType.LOVE_4 );
						break;
					}
				}
				if( string.IsNullOrEmpty( word ) == false )
				{
					res = true;
					break;
				}
			}
		}
		return res;
	}

	private void		Update()
	{}

	public IEnumerator	StartAnimation()
	{
		if( this._currentStatus == null ) {
			yield break;
		}

		// Start destroys the gain label when there is no gain, so this pop runs only for a
		// positive delta.
		if( this._loveUpObject != null ) {
			HOTween.To( this._loveUpObject.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack) );
			yield return new WaitForSeconds( 0.2f );
		}
		if( this._loveUpHimeTalk && !this._loveUpHimeEffectFinished )
		{
			SoundManager.PlaySE( "Home", "open_stage", false );
			GameObject effect = GameObject.Instantiate(this._loveUpHimeTalkEffect, Vector3.zero, Quaternion.identity ) as GameObject;

			effect.transform.parent = this.transform ;
			effect.transform.localScale = Vector3.one ;
			effect.transform.localPosition = new Vector3( 0.0f, 20.0f, -10.0f);

			yield return new WaitForSeconds( 1.2f );

			effect.SetActive(false);
			GameObject.Destroy(effect);

			this._loveUpHimeEffectFinished = true;

			HomeSceneManager manager = NGUITools.FindInParents<HomeSceneManager>( gameObject );

			// Opens the love talk info screen after a fade, passing the previous status as well as
			// the current one.
			CommonFadePanel.Create( manager.gameObject, -200.0f, 0.3f, 0.7f,
				delegate {
					manager.SwitchHimeInformationLoveTalk( new HimeWork( this._currentStatus), HomeSceneManager.DisplayState.RESULT, 0.8f, new HimeWork(this._prevStatus) );
				},
				delegate {}
			);

			// Same wait as the group's crystal pass: the dummy hit area is off while the info
			// screen is shown and back on after it closes.
			while( manager.currentState != HomeSceneManager.DisplayState.HIME_INFO ){ yield return 0; }
			ScreenManager.SetUIDammyHitArea( false );
			while( manager.currentState == HomeSceneManager.DisplayState.HIME_INFO ){ yield return 0; }
			ScreenManager.SetUIDammyHitArea( true );
		}

		// Tap and long press both play a tap sound and open the info screen for this icon's
		// character; they are set only after any talk has finished.
		this._icon.ClickAction = (PrincessIconController cell) => {
			SoundManager.PlaySE( "Common", "tap", false );

			HomeSceneManager	manager;
			manager	= NGUITools.FindInParents<HomeSceneManager>( gameObject );
			manager.SwitchHimeInformation( cell.Work );
		};
		this._icon.LongPressAction = this._icon.ClickAction;
	}

	/// <summary>
	/// Must be called before Start runs, since Start reads both statuses once.
	/// </summary>
	public void		SetStatus( IUserHimeStatus current, IUserHimeStatus prev )
	{
		this._currentStatus	= current;
		this._prevStatus	= prev;
	}
}
