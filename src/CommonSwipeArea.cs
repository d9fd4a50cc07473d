/*
 * Turns a horizontal drag on this widget into "next" or "back" on a parent party-edit or
 * quest-confirm display. Awake picks the target from the serialized state. OnPress records the
 * pointer on press and compares it with the pointer on release.
 */
using UnityEngine;

/// <summary>
/// パーティ編成表示用,クエスト確認表示用スワイプエリア
/// </summary>
public class CommonSwipeArea : MonoBehaviour
{
	/// <summary>
	/// どこから使われるのかの状態
	/// </summary>
	private enum State
	{
		NONE = 0,
		PARTY,//パーティ編成
		QUEST,//クエスト確認
	}

	/// <summary>
	/// With NONE, Awake binds no actions, so releases never trigger anything.
	/// </summary>
	[SerializeField] State _state = State.NONE;
	/// <summary>
	/// Minimum horizontal travel, in base units, that counts as a swipe; the comparison is strict.
	/// </summary>
	[SerializeField] float _deltaX = 0f;

	private PartyEditDisplay _partyEdit = null;
	private QuestConfirmDisplay _questConfirm = null;

	private System.Action _nextAction;
	private System.Action _backAction;

	private Vector2 _prevPos = Vector2.zero;
	private Vector2 _delta = Vector2.zero;

	private void SetAction( System.Action nextAct, System.Action backAct )
	{
		_nextAction = nextAct;
		_backAction = backAct;
	}

	private void Awake()
	{
		if( _state == State.PARTY )
		{
			_partyEdit = NGUITools.FindInParents<PartyEditDisplay>( this.gameObject );
			SetAction(
				()=>{ _partyEdit.OnNext(); },
				()=>{ _partyEdit.OnBack(); }
			);
		}
		else if( _state == State.QUEST )
		{
			_questConfirm = NGUITools.FindInParents<QuestConfirmDisplay>( this.gameObject );
			SetAction(
				()=>{ _questConfirm.OnNext(); },
				()=>{ _questConfirm.OnBack(); }
			);
		}
	}

	private void OnPress( bool isPress )
	{
		// Pointer position measured from the screen centre, then converted to base coordinates so
		// the threshold does not depend on resolution.
		Vector2 buff = UIRootScreenAdjust.ConvertScreenToBase(
			new Vector2(
				Input.mousePosition.x - Screen.width * 0.5f,
				Input.mousePosition.y - Screen.height * 0.5f
				)
			);

		if( isPress )
		{
			_prevPos = buff;
		}
		else
		{

			_delta = ( buff-_prevPos );

			// A leftward drag goes to next and a rightward drag goes back; with _deltaX 50, a
			// release 60 left of the press gives delta.x -60 < -50, so next fires.
			if( ( (-1f) * _deltaX ) > _delta.x && null != _nextAction )
			{
				_nextAction();
			}
			else if( ( _deltaX ) < _delta.x && null != _backAction )
			{
				_backAction();
			}

			_delta = Vector2.zero;
		}
	}
}
