/*
 * Shows the player's league result rank as a badge and animates its reveal. Setup must run before
 * PlayCoroutine: it stores a zero-based index and, for indices 0 to 2, applies rank-numbered
 * sprites to the plate, leaves, feathers and two text sprites and hides them at alpha zero. For
 * any higher index it hides that set and shows a single numbered banner instead. PlayCoroutine
 * branches on the same stored index, tweens alpha and scale back to the saved values, spawns a
 * particle burst and enables the looping effect child that Start switched off.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using TalsaRa;

public class LeagueResultRank : MonoBehaviourExtend
{
	[SerializeField] private UISprite _bg;
	[SerializeField] private GameObject _feather_l;
	[SerializeField] private GameObject _feather_r;
	[SerializeField] private GameObject _leaf_l;
	[SerializeField] private GameObject _leaf_r;
	[SerializeField] private UISprite _txt_0;
	[SerializeField] private UISprite _txt_1;
	[SerializeField] private UISprite _under4rank;
	[SerializeField] private ParticleSystem _fxRankNamePrefab;
	/// <summary>
	/// Zero-based rank set by Setup. Setup and PlayCoroutine both branch on it, so it must not
	/// change between the two calls; index 0 is shown as rank 1.
	/// </summary>
	private int _myIndex;

	private void Start()
	{
		// The loop effect stays hidden until either play branch reaches its reveal step and
		// reactivates it.
		transform.FindChild( "FxRankNameLoop" ).gameObject.SetActive( false );
	}

	public void Setup( int myIndex )
	{
		_myIndex = myIndex;

		// Indices 0, 1 and 2 (ranks 1 to 3) get the decorated plate. Index 3 and up (rank 4 and
		// lower) gets the banner.
		if( _myIndex < 3 )
		{
			SetupAbove3rank();
		}
		else
		{
			SetupUnder4rank();
		}
	}

	/// <summary>
	/// Callers can yield on this to wait until the chosen branch finishes, including its
	/// WaitForSeconds steps.
	/// </summary>
	public IEnumerator PlayCoroutine()
	{
		if( _myIndex < 3 )
		{
			yield return StartCoroutine( PlayAbove3rank() );
		}
		else
		{
			yield return StartCoroutine( PlayUnder4rank() );
		}
	}

	private IEnumerator PlayAbove3rank()
	{
		// ランキング背景のアニメーション
		var baseBgScale = _bg.transform.localScale;
		// The original scale is saved first, so the tween can grow the plate from a tenth of it
		// back to full size, with the slight overshoot of EaseOutBack.
		_bg.transform.localScale *= 0.1f;
		HOTween.To
		(
			_bg,
			0.3f,
			new TweenParms().Prop( "alpha", 1.0f )
		);
		HOTween.To
		(
			_bg.transform,
			0.3f,
			new TweenParms()
			.Prop( "localScale", baseBgScale )
			.Ease( EaseType.EaseOutBack )
		);

		// ランキング文字のアニメーション
		var baseScale0 = _txt_0.transform.localScale;
		var baseScale1 = _txt_1.transform.localScale;
		_txt_0.transform.localScale *= 2.0f;
		_txt_1.transform.localScale *= 2.0f;
		var basePosition0 = _txt_0.transform.localPosition;
		var basePosition1 = _txt_1.transform.localPosition;

		// Doubling x pushes each text sprite outward. For example, a sprite at x = 40 starts at x
		// = 80 and slides back to 40 while shrinking from double size.
		var ratio = 2;
		_txt_0.transform.localPosition = new Vector3(_txt_0.transform.localPosition.x * ratio, _txt_0.transform.localPosition.y, _txt_0.transform.localPosition.z);
		_txt_1.transform.localPosition = new Vector3(_txt_1.transform.localPosition.x * ratio, _txt_1.transform.localPosition.y, _txt_1.transform.localPosition.z);

		var ease = EaseType.EaseInExpo;
		var duration = 0.4f;
		// With EaseInExpo, most of the movement and fade happens near the end of the 0.4 s.
		HOTween.To
		(
			_txt_0,
			duration,
			new TweenParms()
			.Prop( "alpha", 1.0f )
			.Ease( ease )
		);

		HOTween.To
		(
			_txt_0.transform,
			duration,
			new TweenParms()
			.Prop( "localScale", baseScale0 )
			.Prop( "localPosition", basePosition0 )
			.Ease( ease )
		);

		HOTween.To
		(
			_txt_1,
			duration,
			new TweenParms()
			.Prop( "alpha", 1.0f )
			.Ease( ease )
		);

		HOTween.To
		(
			_txt_1.transform,
			duration,
			new TweenParms()
			.Prop( "localScale", baseScale1 )
			.Prop( "localPosition", basePosition1 )
			.Ease( ease )
		);

		// The wait matches the 0.4 s text tweens, so the sound, effects and decorations start as
		// the text lands; the tweens themselves are not awaited.
		yield return new WaitForSeconds( 0.4f );
		// The League sound group is loaded before its clip is played from it.
		SoundManager.LoadSEGroup( "League" );
		SoundManager.PlaySE( "League" , "reward_perfect" );
		var fxLoop = transform.FindChild( "FxRankNameLoop" ).gameObject;
		fxLoop.SetActive( true );
		fxLoop.transform.localPosition = new Vector3( 0, 0, -50 );
		// A new particle instance is parented under this badge on each play. It sits at z = -100,
		// in front of the loop effect at -50.
		var fx = Instantiate( _fxRankNamePrefab ) as ParticleSystem;
		fx.transform.parent = transform;
		fx.transform.localScale = Vector3.one;
		fx.transform.localPosition = new Vector3( 0, 0, -100 );

		// SetupAbove3rank deactivated these decorations, so they must be re-enabled before their
		// Animation components can play.
		_feather_l.SetActive( true );
		_leaf_l.SetActive( true );
		_feather_r.SetActive( true );
		_leaf_r.SetActive( true );

		_feather_l.GetComponent<Animation>().Play();
		_leaf_l.GetComponent<Animation>().Play();
		_feather_r.GetComponent<Animation>().Play();
		_leaf_r.GetComponent<Animation>().Play();
	}

	private IEnumerator PlayUnder4rank()
	{
		// ４位以下バナー
		var baseScale = _under4rank.transform.localScale;
		// The banner starts at double size and shrinks to its saved scale while fading in from the
		// alpha zero set in SetupUnder4rank.
		_under4rank.transform.localScale *= 2.0f;
		var ease = EaseType.EaseInExpo;
		var duration = 0.4f;

		HOTween.To
		(
			_under4rank,
			duration,
			new TweenParms()
			.Prop( "alpha", 1.0f )
			.Ease( ease )
		);

		HOTween.To
		(
			_under4rank.transform,
			duration,
			new TweenParms()
			.Prop( "localScale", baseScale )
			.Ease( ease )
		);

		yield return new WaitForSeconds( 0.4f );

		// 演出
		var fx = Instantiate( _fxRankNamePrefab ) as ParticleSystem;
		fx.transform.parent = transform;
		fx.transform.localScale = Vector3.one;
		fx.transform.localPosition = new Vector3( 0, 0, -100 );
		// Unlike the top-three branch, this one enables the loop effect only one second after the
		// burst is spawned.
		yield return new WaitForSeconds( 1.0f );

		var fxLoop = transform.FindChild( "FxRankNameLoop" ).gameObject;
		fxLoop.SetActive( true );
		fxLoop.transform.localPosition = new Vector3( 0, 0, -50 );
	}

	private void SetupAbove3rank()
	{
		// Sprite names use the one-based rank, so index 0 maps to names ending in 1, such as
		// deco-plate-1 and text-1_0.
		_bg.spriteName = string.Format( "deco-plate-{0}", ( _myIndex + 1 ).ToString() );
		_leaf_l.transform.FindChild( "Leaf" ).GetComponent<UISprite>().spriteName = string.Format( "deco-leaf-{0}", ( _myIndex + 1 ).ToString() );
		_feather_l.transform.FindChild( "Feather" ).GetComponent<UISprite>().spriteName = string.Format( "deco-feather-{0}", ( _myIndex + 1 ).ToString() );
		_leaf_r.transform.FindChild( "Leaf" ).GetComponent<UISprite>().spriteName = string.Format( "deco-leaf-{0}", ( _myIndex + 1 ).ToString() );
		_feather_r.transform.FindChild( "Feather" ).GetComponent<UISprite>().spriteName = string.Format( "deco-feather-{0}", ( _myIndex + 1 ).ToString() );
		_txt_0.spriteName = string.Format( "text-{0}_0", ( _myIndex + 1 ).ToString() );
		_txt_1.spriteName = string.Format( "text-{0}_1", ( _myIndex + 1 ).ToString() );

		// Alpha zero keeps these sprites invisible until PlayAbove3rank fades them to 1.
		_txt_0.alpha = 0;
		_txt_1.alpha = 0;
		_bg.alpha = 0;

		_feather_l.SetActive( false );
		_leaf_l.SetActive( false );
		_feather_r.SetActive( false );
		_leaf_r.SetActive( false );

		_under4rank.gameObject.SetActive( false );
	}

	private void SetupUnder4rank()
	{
		_bg.gameObject.SetActive( false );
		_feather_l.gameObject.SetActive( false );
		_leaf_l.gameObject.SetActive( false );
		_feather_r.gameObject.SetActive( false );
		_leaf_r.gameObject.SetActive( false );

		_txt_0.gameObject.SetActive( false );
		_txt_1.gameObject.SetActive( false );

		// For example, index 4 selects league_rank_5.
		_under4rank.spriteName = string.Format( "league_rank_{0}", ( _myIndex + 1 ).ToString() );
		_under4rank.gameObject.SetActive( true );
		_under4rank.alpha = 0;
	}

}
