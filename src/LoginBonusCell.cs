/*
 * One cell of a login bonus grid. SetStatus must be called before Start runs, because Start reads
 * the stored bonus and day record to choose the item sprite and stamp state, then marks the cell
 * Ready. Days at or past the bonus day hide the stamp. For earlier days, a HIME gift is shown as a
 * princess icon in place of the item sprite. PlayAnimation reveals the stamp with a scale effect.
 * For HIME gifts it first runs a flash that fades the icon in, then wires the icon to open the
 * hime information screen on tap or long press.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class LoginBonusCell : CommonCellBase
{
	[SerializeField]
	private UISprite _backSprite;

	[SerializeField]
	private UISprite _itemSprite;

	[SerializeField]
	private UISprite _getStampSprite;
	private GameObject _flashObject;

	public GameObject _flashEffectPrefab;
	private PrincessIconController _icon;

	public DailyLoginBonusDto LoginBonus { get; private set; }

	//! ステータス
	public LoginBonusInfo Status { get; private set; }

	private void Awake()
	{
	}

	/*!
	 * \brief 初期化
	 */
	private IEnumerator Start()
	{
		SetCellArea();

		if( Status == null )
		{
			Debug.LogError( "LoginBonusCell - Error! There is no data!" );
		}

		_itemSprite.spriteName = GameDefine.GetItemDataSpriteName( Status.giftItem );
		// For example, with bonusDay 3, days 3 and later start with the stamp hidden, while day 2
		// keeps its stamp as set.
		if( Status.day >= LoginBonus.bonusDay )
		{
			_getStampSprite.enabled = false;
		}
		else if( Status.giftItem.type == GameDefine.ItemType.HIME )
		{
			_icon = PrincessIconController.CreateSimple( gameObject, Status.giftItem.id, Status.giftItem.abilities );
			_icon.transform.localPosition = new Vector3( 0, 0, -1 );
			_icon.SetDepth( 5 );
			_itemSprite.enabled = false;
		}

		// Ready is set only after the sprites are chosen, so code waiting on it sees a finished
		// cell.
		Ready = true;

		yield break;
	}

	/*!
	 * \brief ステータスの設定
	 *
	 * \param loginBonus    ログインボーナス
	 * \param status        ステータス
	 */
	public void SetStatus( DailyLoginBonusDto loginBonus, LoginBonusInfo status )
	{
		LoginBonus = loginBonus;
		Status = status;
	}

	public UISprite GetStampSprite()
	{
		return _getStampSprite;
	}

	public UISprite GetItemSprite()
	{
		return _itemSprite;
	}

	public IEnumerator PlayAnimation()
	{
		// The flash runs in parallel, and the 1.5 s wait below is not tied to its length.
		if( Status.giftItem.type == GameDefine.ItemType.HIME )
		{
			StartCoroutine( FlashAnimation() );
		}

		yield return new WaitForSeconds( 1.5f );

		_getStampSprite.enabled = true;
		var effect = _getStampSprite.gameObject.AddComponent<EffectScaleImpact>();
		// Waits until the effect component is gone. Unity's overloaded null check reports a
		// destroyed component as null.
		while( effect != null )
		{
			yield return 0;
		}
	}

	private IEnumerator FlashAnimation()
	{
		_flashObject = ( GameObject )Instantiate( _flashEffectPrefab );
		SoundManager.PlaySE( "Gacha", GameDefine.GetSENameByCrystalType( GameDefine.GetVisualTypeByRarelity( Status.giftItem.id ) ) );
		GameUtility.InitializeLocalTransform( gameObject, _flashObject );
		_flashObject.transform.localPosition = new Vector3( 0, 0, -10 );

		_icon = PrincessIconController.CreateSimple( gameObject, Status.giftItem.id, Status.giftItem.abilities );
		_icon.transform.localPosition = new Vector3( 0, 0, -1 );
		_icon.SetDepth( 5 );
		// The icon starts fully transparent, so the tween below fades it to white while the item
		// sprite fades out over the same 0.5 s.
		_icon.SetPrincessImageColor( new Color( 1, 1, 1, 0 ) );
		yield return new WaitForSeconds( 0.5f );

		HOTween.To
		(
			_icon.Image,
			0.5f,
			new TweenParms()
			.Prop( "color", Color.white )
		);

		HOTween.To
		(
			_itemSprite,
			0.5f,
			new TweenParms()
			.Prop( "alpha", 0 )
		);

		// Waits until the flash object is destroyed before wiring up taps.
		while( _flashObject != null )
		{
			yield return 0;
		}

		// hime information
		_icon.ClickAction = ( cell ) =>
		{
			var homeSceneManager = NGUITools.FindInParents<HomeSceneManager>( gameObject );
			homeSceneManager.SwitchHimeInformation( cell.Work );
		};

		// A long press runs the same handler as a tap.
		_icon.LongPressAction = _icon.ClickAction;
	}
}
