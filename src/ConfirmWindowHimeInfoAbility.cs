/*
 * Lists a hime's abilities as clickable icons in two groups: a type group of up to four slots and
 * a special group of up to eight. InitAbilities must store a HimeWork before the window starts.
 * OnConfirmStart then sorts its AbilityWhiteList into the two groups, recording for each shown
 * icon the list index of its ability. A click reaches OnClickAbilityIcon through UIButtonMessage,
 * which maps the icon back to its ability and opens a ConfirmWindowAbility built by
 * ShowConfirmWindowAbilityWindow.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmWindowHimeInfoAbility : ConfirmWindow 
{
#region constant
	/// <summary>
	/// These counts drive the Ability1..AbilityN child lookups in the prefab. Raising either
	/// without matching prefab children makes FindChild return nothing, and the following
	/// GetComponent call fails.
	/// </summary>
	private const int TYPE_ABILITY_MAX = 4;
	private const int SPECIAL_ABILITY_MAX = 8;
#endregion

#region member value
	/// <summary>基本アビリティのUISprite(アイコン)のリスト</summary>
	private List<UISprite> _typeAbilityIconList;
	
	/// <summary>特殊アビリティのUISprite(アイコン)のリスト</summary>
	private List<UISprite> _specialAbilityIconList;
	
	/// <summary>タイプ別アビリティのアビリティ情報のindex格納リスト</summary>
	private List<int> _typeAbilityInfoList;
	
	/// <summary>特殊アビリティのアビリティ情報のindex格納リスト</summary>
	private List<int> _specialAbilityInfoList;

	/// <summary>
	/// Set only by InitAbilities. When null, OnConfirmStart skips all icon setup and the four lists
	/// stay null.
	/// </summary>
	private HimeWork _himeWork;

#endregion

#region property
	/// <summary>ウィンドウのサイズを取得.</summary>
	protected override Vector4 WindowSize{
		get {
			return new Vector4( 0f, 0f, 540f, 710f);
		}
	}
#endregion

#region delegate code
	/// <summary>アビリティアイコンが押された時</summary>
	private void OnClickAbilityIcon( GameObject gameObject )
	{	
		// Type icons are searched first; special icons are searched only if no type icon matched.
		// The matching slot's recorded list index selects the ability to show.
		bool isFind = false;
		
		for( int i=0; i<_typeAbilityIconList.Count; i++ ) {
			if( gameObject == _typeAbilityIconList[i].gameObject ) {//該当するアビリティアイコンが見つかった時
				if(i < _himeWork.AbilityWhiteList.Count)
				{
					ShowConfirmWindowAbilityWindow(_himeWork.AbilityWhiteList[_typeAbilityInfoList[i]]);
				}
				isFind = true;
				
				break;
			}
		}
		
		if( isFind == false ) {
			for( int i=0; i<_specialAbilityIconList.Count; i++ ) {
				if( gameObject == _specialAbilityIconList[i].gameObject ) {//該当するアビリティアイコンが見つかった時
					if(i < _himeWork.AbilityWhiteList.Count)
					{
						ShowConfirmWindowAbilityWindow(_himeWork.AbilityWhiteList[_specialAbilityInfoList[i]]);
					}
					break;
				}
			}
		}
	}
#endregion

	//-------------------------------------------------------------
	protected override void OnConfirmStart()
	{	
		// アビリティウィンドウ | 基盤プレハブ読込.
		GameObject prefab 
			= Instantiate( Resources.Load("Shared/Prefabs/ConfirmWindowHimeInfoAbility") )
				as GameObject;
		
		GameUtility.InitializeLocalTransform( _mainObject, prefab );
		
		prefab.GetComponent<UIAnchor>().container = windowSprite.gameObject;
		
		if (_himeWork != null ) {
			List<HimeSkillInfo> abilityList = _himeWork.AbilityWhiteList;
			int typeAlibityIndex = 0;
			int specialAbilityIndex = 0;
			GameDefine.AbilityGroupType abilityGroupType = GameDefine.AbilityGroupType.NONE;
			GameDefine.AbilityType abilityType = GameDefine.AbilityType.None;
			if( (abilityList != null) ) {
				string tmpPath = string.Empty;
				
				_typeAbilityIconList = new List<UISprite>();
				for( int i=1; i<=TYPE_ABILITY_MAX; i++ ) {
					tmpPath = "TypeAbilityGroup/AbilityGroup/Ability" + i;
					_typeAbilityIconList.Add( prefab.transform.FindChild(tmpPath)
					                         .GetComponent<UISprite>() );
				}
				
				_specialAbilityIconList = new List<UISprite>();
				for( int i=1; i<=SPECIAL_ABILITY_MAX; i++ ) {
					tmpPath = "SpecialAbilityGroup/AbilityGroup/Ability" + i;
					_specialAbilityIconList.Add( prefab.transform.FindChild(tmpPath)
					                            .GetComponent<UISprite>() );
				}
				
				// These lists run parallel to the icon lists: entry k holds the AbilityWhiteList
				// index shown by icon k of that group.
				_typeAbilityInfoList = new List<int>();
				_specialAbilityInfoList = new List<int>();
				
				// Each ability lands in at most one group, since its group type is a single value.
				// Example: entries 0 and 2 are SUB_TYPE and entry 1 is SPECIAL_ITEM. Type icons 0
				// and 1 then show entries 0 and 2, _typeAbilityInfoList becomes [0, 2], and
				// special icon 0 shows entry 1. A fifth type ability is silently skipped once the
				// four slots are full.
				for( int i=0; i<abilityList.Count; i++ ) {
					abilityGroupType = GameDefine.AbilityGroupTypeWithString(abilityList[i]
					                                                         .skillEffectType);
					abilityType = GameDefine.AbilityTypeWithString(abilityList[i].type);
					if( ( typeAlibityIndex < _typeAbilityIconList.Count )
					    && ( abilityGroupType == GameDefine.AbilityGroupType.SUB_TYPE 
					        || abilityGroupType == GameDefine.AbilityGroupType.SUB_TYPE_PLUS ) ) {
						
						_typeAbilityIconList[typeAlibityIndex].enabled = true;
						_typeAbilityIconList[typeAlibityIndex].spriteName 
							= GameDefine.GetAbilitySprite( abilityType );
						
						UIButtonMessage abilityBtn 
							= _typeAbilityIconList[typeAlibityIndex].GetComponent<UIButtonMessage>();
						// Clicks are sent by method name to this window's GameObject, which is how
						// OnClickAbilityIcon receives the clicked icon object.
						abilityBtn.target = gameObject;
						abilityBtn.functionName = "OnClickAbilityIcon";
						
						_typeAbilityInfoList.Add(i);
						
						typeAlibityIndex++;
					}
					if( ( specialAbilityIndex < _specialAbilityIconList.Count )
					   && ( abilityGroupType == GameDefine.AbilityGroupType.SPECIAL_ITEM ) ) {	
						
						_specialAbilityIconList[specialAbilityIndex].enabled = true;
						_specialAbilityIconList[specialAbilityIndex].spriteName 
							= GameDefine.GetAbilitySprite( abilityType );
						
						UIButtonMessage specialAbilityBtn 
							= _specialAbilityIconList[specialAbilityIndex].GetComponent<UIButtonMessage>();
						specialAbilityBtn.target = gameObject;
						specialAbilityBtn.functionName = "OnClickAbilityIcon";
						
						_specialAbilityInfoList.Add(i);
						
						specialAbilityIndex++;
					}
				}
				
				// Unused slots are deactivated; in the example above, type icons 2 and 3 and
				// special icons 1 through 7.
				for( int i = typeAlibityIndex; i<_typeAbilityIconList.Count; i++ ) {
					_typeAbilityIconList[i].gameObject.SetActive( false );
				}
				for( int i = specialAbilityIndex; i<_specialAbilityIconList.Count; i++ ) {
					_specialAbilityIconList[i].gameObject.SetActive( false );
				}
				
				// An empty group shows its NoneLabel instead of icons.
				if( typeAlibityIndex == 0 ) {
					tmpPath = "TypeAbilityGroup/NoneLabel";
					
					prefab.transform.FindChild(tmpPath).GetComponent<UILabel>().enabled = true;
				}
				if( specialAbilityIndex == 0 ) {
					tmpPath = "SpecialAbilityGroup/NoneLabel";
					
					prefab.transform.FindChild(tmpPath).GetComponent<UILabel>().enabled = true;
				}
			}
		}
		
		// Sets closeEnd so that, when it runs, this window's GameObject is destroyed.
		closeEnd = () => {
			Destroy ( gameObject );
		};
	}

	//-------------------------------------------------------------
	private void Update() {
	
	}
	
	//-------------------------------------------------------------
	private HimeAbilityInfo ConvertSkillInfoToAbilityInfo(HimeSkillInfo skillInfo)
	{
		// Copies the shared fields one by one. childSkillId and abilityMoney are set to 0 rather
		// than taken from the skill.
		var result = new HimeAbilityInfo();
		result.id = skillInfo.id;
		result.type = skillInfo.type;
		result.index = skillInfo.index;
		result.name = skillInfo.name;
		result.mesg = skillInfo.mesg;
		result.turn = skillInfo.turn;
		result.value1 = skillInfo.value1;
		result.value2 = skillInfo.value2;
		result.value3 = skillInfo.value3;
		result.skillCost = skillInfo.skillCost;
		result.childSkillId = 0;
		result.abilityMoney = 0;
		result.skillEffectType = skillInfo.skillEffectType;
		return result;
	}
	
	/// <summary>アビリティ情報ウィンドウを表示.</summary>
	public void ShowConfirmWindowAbilityWindow(HimeSkillInfo skillInfo)
	{
		// Wraps the skill into a HimeWork holding exactly one ability so ConfirmWindowAbility can
		// display it. The detail window gets its own close button, and a tap sound plays just
		// before it opens.
		var cw = CommonWindowBase.Create<ConfirmWindowAbility>(gameObject);
		
		var ability = ConvertSkillInfoToAbilityInfo(skillInfo);
		
		var status = new HimeStatus();
		status.abilities = new List<HimeAbilityInfo>();
		status.abilities.Add(ability);
		var work = new HimeWork(status);
		
		cw.InitData(work, 0, 0.0f);
		
		cw.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, 
		                 delegate(ConfirmWindow compOk) {
			cw.Close();
		} );
		
		SoundManager.PlaySE("Common", "tap");
		cw.Open();
	}
	
	/// <summary>Init Abitities.</summary>
	/// <param name="work">data for abilities.</param>
	public void InitAbilities(HimeWork work)
	{
		_himeWork = work;
	}
}
