/*
 * Shows the base character panel: its name, used and maximum ability cost, a row of ability slot
 * sprites, and an optional panel for the ability to be added. UpdateStatus and ResetDisplay both
 * go through _updateStatus, which creates the character icon once and updates it on later calls.
 * The tap handlers read baseHimeWork and baseAbilityInfo from the last update to open an ability
 * detail window or a keyhole explanation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyAbilityDisplayFrontView : MonoBehaviour {

	public HimeWork baseHimeWork;
	public HimeAbilityInfo baseAbilityInfo;
	/// <summary>
	/// Local offset of the character icon; GetIconPosition adds it to the summed ancestor
	/// positions.
	/// </summary>
	static public readonly Vector3 ICON_POSITION = new Vector3(-205.0f, 0.0f, -1.0f);
	PrincessIconController _icon;

	[SerializeField] UILabel _himeName;
	[SerializeField] UILabel _costLabel;
	[SerializeField] GameObject _baseAbilityPanel;
	[SerializeField] UISprite _baseAbility;
	[SerializeField] List<UISprite> _himeAbilityList;

	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Adds the localPosition of this object and every ancestor, then ICON_POSITION, ignoring scale
	/// and rotation. For example, this object at (10,0,0) under a parent at (100,50,0) gives
	/// (-95,50,-1).
	/// </summary>
	public Vector3 GetIconPosition()
	{
		Transform parent = transform.parent;
		Vector3 pos = transform.localPosition;
		while( parent != null )
		{
			pos += parent.localPosition;
			parent = parent.parent;
		}
		return pos + ICON_POSITION;
	}

	public void RemoveIcon()
	{
		if (_icon != null) {
			_icon.UpdateIcon (null, PrincessIconController.IconMode.NONE);
		}
	}

	public void ResetDisplay()
	{
		_updateStatus (null, null);
	}

	public void UpdateStatus( HimeWork work, HimeAbilityInfo baseAbility )
	{
		_updateStatus (work, baseAbility);
	}

	private void _updateStatus( HimeWork work, HimeAbilityInfo baseAbility )
	{
		// A null work only clears the icon; the labels, slot sprites, base ability panel and
		// stored fields keep their previous values.
		if( work == null )
		{
			if( _icon != null )
			{
				_icon.UpdateIcon( null, PrincessIconController.IconMode.NONE );
			}
			return;
		}

		baseHimeWork = work;
		baseAbilityInfo = baseAbility;

		_himeName.text = baseHimeWork.GetHimeWord( GameDefine.HimeWordType.NAME );

		// Sums the skill cost of each non-null ability; abilities costing 3 and 5 with a maximum
		// of 10 show "8/10".
		int cost = 0;
		foreach( var work_ability in baseHimeWork.AbilityInfoList )
		{
			if( work_ability == null)continue;
				cost += work_ability.skillCost;
		}
		_costLabel.text = cost.ToString() + "/" + baseHimeWork.AbilityCostMax.ToString();

		// The icon is created once. Its long press finds the HomeSceneManager in the parents and
		// opens that character's information.
		if( _icon == null )
		{
			_icon = PrincessIconController.CreateFull( gameObject,
			                                          baseHimeWork, PrincessIconController.IconMode.LV, true);
			_icon.transform.localPosition = ICON_POSITION;
			_icon.LongPressAction = (PrincessIconController obj)=>{
				HomeSceneManager mgr = NGUITools.FindInParents<HomeSceneManager>(gameObject);
				mgr.SwitchHimeInformation( obj.Work );
			};
		}
		else
		{
			_icon.UpdateIcon( baseHimeWork, PrincessIconController.IconMode.LV );
		}

		// Chooses each slot's sprite in this order: an owned ability's sprite, "ability-blank"
		// below AbilitySlotCost, "icon_livelock" for the last slot while Love is under
		// BORDER_LOVE_KEYOPEN, and otherwise the keyhole. For example, 2 abilities,
		// AbilitySlotCost 3 and 5 sprites give ability, ability, blank, keyhole, then livelock or
		// keyhole.
		for( int i = 0; i < _himeAbilityList.Count; i ++ )
		{
			string spriteName = null;
			if( work.AbilityInfoList.Count > i )
			{
				HimeAbilityInfo abilityInfo = work.AbilityInfoList[i];
				GameDefine.AbilityType abilityType = GameDefine.AbilityTypeWithString( abilityInfo.type );
				spriteName = GameDefine.GetAbilitySprite( abilityType );
			}
			else if( work.AbilitySlotCost > i )
			{
				spriteName = "ability-blank";
			}
			else if (i == (_himeAbilityList.Count -1) && work.Love < GameDefine.BORDER_LOVE_KEYOPEN)
			{
				spriteName = "icon_livelock";
			}
			else
			{
				spriteName = "icon-keyhole";
			}
			
			UISprite ability = _himeAbilityList[i];
			ability.spriteName = spriteName;
		}

		// ベース特性（あれば）
		if (baseAbilityInfo != null) {
			GameDefine.AbilityType abilityType = GameDefine.AbilityTypeWithString( baseAbilityInfo.type );
			_baseAbility.spriteName = GameDefine.GetAbilitySprite( abilityType );
			_baseAbility.gameObject.SetActive( true );
			_baseAbilityPanel.SetActive( true );
		}
		else {
			_baseAbility.gameObject.SetActive( false );
			_baseAbilityPanel.SetActive( false );
		}
	}

	/// <summary>
	/// 特性
	/// </summary>
	private void OnAbilitySprite(GameObject gameObject)
	{
		// Matches the tapped object to a slot using the same tests as _updateStatus. An ability
		// opens its detail window and an open empty slot does nothing. A locked slot opens the
		// keyhole window, with the love-specific variant for the last slot under the love border.
		for(int pos = 0 ; _himeAbilityList.Count > pos ; pos++)
		{
			if( gameObject == _himeAbilityList[pos].gameObject )
			{
				if( baseHimeWork.AbilityInfoList.Count > pos )
				{
					ShowConfirmWindowAbilityWindow( baseHimeWork.AbilityInfoList[pos] );
				}
				else if (baseHimeWork.AbilitySlotCost > pos)
				{
					continue;	
				}
				else
				{
					if( pos == ( _himeAbilityList.Count - 1) && baseHimeWork.Love < GameDefine.BORDER_LOVE_KEYOPEN )
					{
						HomeSceneManager homeSceneManager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
						HomeHimeInformationStatusAbility.ShowWidnowWithKeyholeLove(homeSceneManager.gameObject);
					}
					else
					{
						HomeSceneManager homeSceneManager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
						HomeHimeInformationStatusAbility.ShowWindowWithKeyhole(homeSceneManager.gameObject);
					}
				}
			}
		}
	}

	private void OnBaseAbilitySprite(GameObject gameObject)
	{
		ShowConfirmWindowAbilityWindow (baseAbilityInfo);
	}

	public void ShowConfirmWindowAbilityWindow(HimeAbilityInfo abilityInfo)
	{
		HomeSceneManager homeSceneManager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		ConfirmWindowAbility cw = CommonWindowBase.Create<ConfirmWindowAbility> (homeSceneManager.gameObject);

        // Wraps the single ability in a temporary HimeStatus and HimeWork, because the detail
        // window is initialized from a HimeWork.
        HimeStatus tmpHimeStatus = new HimeStatus();
        tmpHimeStatus.abilities = new List<HimeAbilityInfo>();
        tmpHimeStatus.abilities.Add(abilityInfo);
        HimeWork tmpHimeWork = new HimeWork(tmpHimeStatus);

        cw.InitData(tmpHimeWork, 0, 0.0f);

		cw.AddButtonData (ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ( compOk )=>{
			cw.Close ();
		}, 0);
		
        SoundManager.PlaySE("Common", "tap");
		cw.Open ();
	}
}
