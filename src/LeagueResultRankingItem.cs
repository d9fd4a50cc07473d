/*
 * Fills one row of a league ranking list from the values passed to Setup. It renames the row
 * object, writes the name and score labels, tints the player's own name yellow, and picks a rank
 * badge and panel background by rank. It also loads the row icon from an asset bundle
 * asynchronously. Ranks 1 to 3 use dedicated icon and panel sprites, while any other rank uses a
 * numbered sprite and a shared panel.
 */
using UnityEngine;
using TalsaRa;

public class LeagueResultRankingItem : MonoBehaviourExtend {

	private bool _isSelf;

	private void Start()
	{
	}

	/// <summary>
	/// Set only by Setup, so it reads false until then.
	/// </summary>
	public bool isSelf { get { return _isSelf; } }

	public void Setup( int itemIndex, int rank, string userName, string score, string himeAsset, bool isSelf )
	{
		_isSelf = isSelf;
		// itemIndex is zero-based, so item 0 is named User_1.
		name = "User_" + ( itemIndex + 1 );
		transform.Find( "Name" ).GetComponent<UILabel>().text = userName;
		transform.Find( "Score" ).GetComponent<UILabel>().text = score;

		if( isSelf )
		{
			transform.Find( "Name" ).GetComponent<UILabel>().color = new Color( 1, 1, 0 );
		}
		
		SetupRank( rank );
		transform.Find( "Background" ).GetComponent<UISprite>().spriteName = GetRankingUserBackgroundSpriteName( rank );
		var UITexture = transform.Find( "Icon" ).GetComponent<UITexture>();
		SetHimeIconTexture( himeAsset, UITexture );
	}

	private void SetupRank( int rank )
	{
		// Ranks 1 to 3 hide the numeric sprite and show icon-rank-N at its native pixel size. A
		// lower rank such as 5 shows rank_5 instead.
		if( rank <= 3 )
		{
			transform.Find( "Rank/Rank" ).gameObject.SetActive( false );
			transform.Find( "Rank/Background" ).GetComponent<UISprite>().spriteName = string.Format( "icon-rank-{0}", rank );
			transform.Find( "Rank/Background" ).GetComponent<UISprite>().MakePixelPerfect();
		}
		else
		{
			transform.Find( "Rank/Rank" ).gameObject.SetActive( true );
			transform.Find( "Rank/Rank" ).GetComponent<UISprite>().spriteName = string.Format( "rank_{0}", rank );
		}
	}

	private string GetRankingUserBackgroundSpriteName( int rank )
	{
		switch( rank )
		{
			case 1:
			{
				return ( "rank_panel_1" );
			}
			case 2:
			{
				return ( "rank_panel_2" );
			}
			case 3:
			{
				return ( "rank_panel_3" );
			}
			default:
			{
				return ( "rank_panel_other" );
			}
		}
	}

	private void SetHimeIconTexture( string assetName, UITexture uiTexture )
	{
		ResourceManager.LoadAssetBundle( assetName, this,
			( success ) =>
			{
				// If loading fails, the icon falls back to a placeholder texture from Resources.
				// If the bundle loads but its main asset is not a Texture2D, the icon is left
				// unchanged.
				if( !success )
				{
					uiTexture.mainTexture = Resources.Load( "Shared/Image/IconBack" ) as Texture2D;
					return;
				}

				var bundle = ResourceManager.GetAssetBundle( assetName );
				if( bundle != null )
				{
					var texture = bundle.mainAsset as Texture2D;
					if( texture == null )
					{
						return;
					}

					uiTexture.mainTexture = texture;
				}
			}
		);
	}
}
