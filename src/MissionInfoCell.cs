/*
 * Shows one cell of mission condition-type sprites and opens a mission detail window, set up with
 * SetUpForOnlyLook, when one is clicked. SetMissionInfo must run before Start, because Start's
 * setup reads the list to decide which sprite slots to show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionInfoCell : CommonCellBase
{
	//アチーブメントタイプを表すSprite
	[SerializeField]
	private UISprite[] _itemSprite;

	private HomeSceneManager _manager;
    private List<MissionInfoDto> _info;
	private PrincessIconController _himeIcon;

	// Use this for initialization
	IEnumerator Start () {
		_manager = NGUITools.FindInParents<HomeSceneManager>( gameObject );
		SetupMissionInfoCell();
		yield break;
	}
	
	// Update is called once per frame
	void Update () {

	}

    public void SetMissionInfo( List<MissionInfoDto> info ){
		_info = info;
	}

	public void SetupMissionInfoCell(){
		InitMissionInfoCellCommon();
		Ready = true;
	}

    private void InitMissionInfoCellCommon(){
        SetCellArea();

        // Slot i is shown only when mission i exists; missions beyond the sprite count are not
        // shown.
        for( int i=0; i<_itemSprite.Length; i++ ){
            if(i < _info.Count){
                _itemSprite[i].transform.parent.gameObject.SetActive( true );
                SetItemSprite( i );
            } else {
                _itemSprite[i].transform.parent.gameObject.SetActive( false );
            }
        }
    }

    private void SetItemSprite( int index ){
        _itemSprite[index].spriteName = _info[index].ConditionTypeMarkSpriteName;
    }

    private void OnClick( GameObject obj ){
        // The clicked object's name must be an integer index into _info, since int.Parse reads it
        // directly.
        int index = int.Parse(obj.name);

        SoundManager.PlaySE( "Common", "decision" );
        // The window is created under the HomeSceneManager found in Start, so Start must have run
        // before any click.
        ConfirmWindowMissionDetail window = CommonWindowBase.Create<ConfirmWindowMissionDetail>( _manager.gameObject );
        window.endAction = delegate() {
        // 終了したとき
        };
        window.SetUpForOnlyLook( _info[index], DataManager.GetMissionType( _info[index].id ), IsCleared( _info[index].id ) );
        window.IsOutAreaClosable = true;
        window.Open();
    }

    private bool IsCleared( int id ){
        GameDefine.MissionHistoryStatusType statusType = DataManager.GetMissionStatus( id );
        Debug.Log( "##### statusType : " + statusType );
        return statusType == GameDefine.MissionHistoryStatusType.CLEARED;
    }
}
