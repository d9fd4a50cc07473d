/*
 * A confirmation dialog with a text body and up to two buttons. Callers create it with
 * CommonWindowBase.Create, set MainText, the alignment and the buttons, then call Open. The base
 * Start calls OnStart, which stacks the window in z by the number of open confirm windows, builds
 * the text area, sizes the window and creates the buttons. Each button uses a UIButtonMessage to
 * call a named method, either the caller's own or OnButton0/OnButton1, which play a sound and run
 * a stored action. Close runs the shrink tween, then lowers the count, runs endAction and destroys
 * the window.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// confirm window.
/// </summary>
public class ConfirmWindow : CommonWindowBase
{
	public enum Align
	{
		LEFT,
		CENTER,
	}
	
	public const float WINDOW_OUTER_MARGIN = 10;
	public const float TITLE_TO_BUTTON_MARGIN = 25;
	public const float TEXT_BOTTOM_TO_BUTTON_MARGIN = 46;
	public const float TEXT_OUTER_MARGIN = 8;
	
	public string IconName { get; set; }
	public const int BUTTON_MAX	= 2;
	public string Title { get; set; }
	public bool isHideBase { get; set; }
	/// <summary>
	/// Text
	/// </summary>
	public string MainText { get; set; }
	
	private Align textAlign;
	
	public Align MainTextAlign
	{
		get { return textAlign; }
		set { textAlign = value; }
	}
	
	public System.Action endAction { get; set; }
	protected float yoffset;
	
	/// <summary>
	/// Callbacks for the action-based AddButtonData, indexed by button position; OnButton0 and
	/// OnButton1 read slots 0 and 1.
	/// </summary>
	private System.Action<ConfirmWindow>[] _action = new System.Action<ConfirmWindow>[BUTTON_MAX];
	
	private static LinkedList<ConfirmWindow> windowQueue;
	/// <summary>
	/// Number of confirm windows started and not yet closed, shared by all instances; it drives the
	/// z stacking in OnStart.
	/// </summary>
	private static int _windowCount;
	
	/// <summary>
	/// Copied onto the label's supportEncoding in OnStart, so changing it after Start does not
	/// affect the label.
	/// </summary>
	private bool _encoding = true;
	public bool encoding
	{
		get { return _encoding; }
		set {
			_encoding = value;
		}
	}
	
	protected Vector2 size;

	protected UILabel mainLabel;
	
	private List<ButtonData> _buttons;
	
	protected List<GameObject> buttonObjects;
	
	/// <summary>
	/// Both values are set in OnConfirmStart, which runs before the base Start reads this property.
	/// </summary>
	override protected Vector4 WindowSize {
		get { return new Vector4(0,yoffset,size.x,size.y); }
	}
	
	public static readonly string SPRITE_GREEN_BUTTON = "common_btn_base_green";
	public static readonly string SPRITE_RED_BUTTON = "common_btn_base_red";
	
	public sealed override void Open(){
		SetButtonColliderEnable( true );
		
		transform.localScale = Vector3.one * 0.001f;
		
		// Runs when the close tween completes: the count drops, endAction runs and the window is
		// destroyed, and OnDestroy removes the hit area.
		closeEnd = delegate(){
			_windowCount--;
			
			if( endAction != null )
				endAction();
			
			Destroy( gameObject );
		};
		OpenAnimationCode();
	}
	
	public sealed override void Close(){
		// Turning the button colliders off first keeps presses during the closing tween from
		// reaching the handlers.
		SetButtonColliderEnable( false );
		CloseAnimationCode();
	}
	
	protected sealed override void OnStart()
	{
		_windowCount++;
		Vector3 pos = transform.localPosition;
		// Each newer window moves 5 units further toward negative z; with two windows started, the
		// second is shifted by -10. The hit area is then placed one unit behind the window,
		// replacing the position the base Start gave it.
		if( 0 <= _windowCount)
			pos.z -= _windowCount * 5;
		transform.localPosition = pos;
		
		pos.z++;
		dammy.transform.localPosition = pos;
		
		OnConfirmStart();
		if( mainLabel != null )
			mainLabel.supportEncoding = _encoding;
		
		if( _buttons == null )
			return;

		// One button is centred; two are placed at x -110 and 110. More than two entries match no
		// case, so no buttons are created.
		switch( _buttons.Count )
		{
		case 0:	break;
		case 1:
			CreateConfirmButton( 0, _buttons[0] );
			break;
		case 2:
			CreateConfirmButton( -110, _buttons[0] );
			CreateConfirmButton( 110, _buttons[1] );
			break;
		}
	}
	
	protected virtual void OnConfirmStart()
	{
		// The text area is anchored to the window sprite.
		GameObject mainArea = (GameObject)Instantiate( Resources.Load( "Shared/Prefabs/ConfirmWindowMain" ) );
		GameUtility.InitializeLocalTransform(_mainObject, mainArea);
		UIAnchor anchor = mainArea.GetComponent<UIAnchor>();
		anchor.container = windowSprite.gameObject;
		
		mainLabel = mainArea.transform.Find("Text").GetComponent<UILabel>();
		mainLabel.text = MainText;
		
		switch( MainTextAlign ){
		case Align.LEFT:
			mainLabel.pivot = UIWidget.Pivot.TopLeft;
			break;
			
		case Align.CENTER:
			mainLabel.pivot = UIWidget.Pivot.Top;
			break;
		}
		
		// The width is fixed at 540 and the height grows with the text: a 60-pixel label gives a
		// 250-pixel window.
		size = new Vector2( 540, 190 + mainLabel.height );
		yoffset = 0.0f;
	}
	
	protected override void OnUpdate()
	{
	}
	
	public class ButtonData
	{
		public enum ButtonType
		{
			YES,
			CLOSE_GREEN,
			TO_PARTY,
			TO_SHOP,
			TO_POST,
			RECIEVE, 
			MAILER, 
			CONTINUE, 
			BACK_GREEN,
			CANCEL,
			NO,
			CANCEL_GREEN,
			GIVE_UP,
			BACK,
			CLOSE_RED,
			ON_SKILL,
			RETIRE,
			NEWGAME,
			CONTINUEGAME,
			SUPPORT,
			RETRY,
			NEXT,
			UN_FOLLOW,
			UN_FOLLOWER,
			FOLLOWING,
			REVIEW,
			LATER,
			TO_BUY,
			NOT_TO_BUY,
			EXCHANGE,
			COMMIT,
			ACCEPT,
			FORWARD,
			AGREE,
			NOT_AGREE,
			DATA_RESET,
			
			MAX
		}
		
		public ButtonData( ButtonType type, GameObject target, string functionName )
		{
			BtnType = type;
			Target = target;
			FunctionName = functionName;
		}	
			
		public ButtonData( ButtonType type, GameObject target, string functionName, float offsetY )
		{
			BtnType = type;
			Target = target;
			FunctionName = functionName;
			OffsetY = offsetY;
			CheckDecide();
		}
		
		/// <summary>
		/// The types listed here are negative answers and get a red button and the back sound.
		/// Every other type gets a green button and the decision sound.
		/// </summary>
		private void CheckDecide()
		{
			switch(BtnType)
			{
				case ButtonType.NO:
				case ButtonType.GIVE_UP:
				case ButtonType.RETIRE:
				case ButtonType.BACK:
				case ButtonType.CLOSE_RED:
				case ButtonType.LATER:
				case ButtonType.CANCEL:
				case ButtonType.UN_FOLLOW:
				case ButtonType.UN_FOLLOWER:
				case ButtonType.NOT_TO_BUY:
				case ButtonType.NOT_AGREE:
					IsDecide = false;
					break;
				default:
					IsDecide = true;
					break;
			}
		}
		
		public ButtonType BtnType{ get; private set; }
		
		public GameObject Target{ get; private set; }
		
		public string FunctionName{ get; private set; }
		
		public float OffsetY{ get; private set; }
		
		public bool IsDecide{ get; private set; }
	}
	
	public void AddButtonData( ButtonData.ButtonType buttonType, GameObject target, string functionName )
	{
		AddButtonData( buttonType, target, functionName, 0 );
	}
	
	public void AddButtonData( ButtonData.ButtonType buttonType, GameObject target, string functionName, float offsetY )
	{
		if( _buttons == null )
			_buttons = new List<ButtonData>();
		
		_buttons.Add( new ButtonData( buttonType, target, functionName, offsetY) );
	}
	
	protected virtual void CreateConfirmButton( float x, ButtonData data )
	{
		GameObject confirmButton = (GameObject)Instantiate( Resources.Load( "Shared/Prefabs/ConfirmWindowButton" ) );
		GameUtility.InitializeLocalTransform(_mainObject, confirmButton);
		UIAnchor anchor = confirmButton.GetComponent<UIAnchor>();
		anchor.container = windowSprite.gameObject;
		// OffsetY moves the button up or down relative to the window sprite through the anchor.
		anchor.relativeOffset = new Vector2(0, data.OffsetY );
		UISprite sprite = confirmButton.GetComponentInChildren<UISprite>();
		UILabel label = confirmButton.GetComponentInChildren<UILabel>();
		
		// The sprite and the label are moved to the same x separately, so the label stays over its
		// button.
		Vector3 pos = sprite.transform.localPosition;
		pos.x = x;
		sprite.transform.localPosition = pos;
		
		pos.z = -1;
		pos = label.transform.localPosition;
		pos.x = x;
		label.transform.localPosition = pos;
		
		sprite.spriteName =  data.IsDecide ? SPRITE_GREEN_BUTTON : SPRITE_RED_BUTTON;
		
		// Types with no case here, such as MAX, keep the label text from the prefab.
		switch( data.BtnType )
		{
		case ButtonData.ButtonType.YES:
			label.text = Localize.Get("confirm_btn_yes");
			break;
		case ButtonData.ButtonType.CLOSE_GREEN:
			label.text = Localize.Get("confirm_btn_close");
			break;
		case ButtonData.ButtonType.TO_PARTY:
			label.text = Localize.Get("confirm_btn_toparty");
			break;
		case ButtonData.ButtonType.TO_SHOP:
			label.text = Localize.Get("confirm_btn_toshop");
			break;
		case ButtonData.ButtonType.TO_POST:
			label.text = Localize.Get("confirm_btn_topost");
			break;
		case ButtonData.ButtonType.RECIEVE:
			label.text = Localize.Get("confirm_btn_recieve");
			break;
		case ButtonData.ButtonType.MAILER:
			label.text = Localize.Get("confirm_btn_mailer");
			break;
		case ButtonData.ButtonType.CONTINUE:
			label.text = Localize.Get("confirm_btn_continue");
			break;
		case ButtonData.ButtonType.BACK_GREEN:
			label.text = Localize.Get("confirm_btn_back");
			break;
		case ButtonData.ButtonType.CANCEL:
			label.text = Localize.Get("confirm_btn_cancel");
			break;
		case ButtonData.ButtonType.CANCEL_GREEN:
			label.text = Localize.Get("confirm_btn_cancel");
			break;
		case ButtonData.ButtonType.NO:
			label.text = Localize.Get("confirm_btn_no");
			break;
		case ButtonData.ButtonType.GIVE_UP:
			label.text = Localize.Get("confirm_btn_giveup");
			break;
		case ButtonData.ButtonType.BACK:
			label.text = Localize.Get("confirm_btn_back");
			break;
		case ButtonData.ButtonType.CLOSE_RED:
			label.text = Localize.Get("confirm_btn_close");
			break;
		case ButtonData.ButtonType.ON_SKILL:
			label.text = Localize.Get("confirm_btn_skill");
			break;
		case ButtonData.ButtonType.RETIRE:
			label.text = Localize.Get("confirm_btn_retire");
			break;
		case ButtonData.ButtonType.NEWGAME:
			label.text = Localize.Get("confirm_btn_newgame");
			break;
		case ButtonData.ButtonType.CONTINUEGAME:
			label.text = Localize.Get("confirm_btn_continuegame");
			break;
		case ButtonData.ButtonType.SUPPORT:
			label.text = Localize.Get("confirm_btn_support");
			break;
		case ButtonData.ButtonType.RETRY:
			label.text = Localize.Get("confirm_btn_retry");
			break;
		case ButtonData.ButtonType.NEXT:
			label.text = Localize.Get("confirm_btn_next");
			break;
		case ButtonData.ButtonType.UN_FOLLOW:
			label.text = Localize.Get("confirm_btn_un_follow");
			break;
		case ButtonData.ButtonType.UN_FOLLOWER:
			label.text = Localize.Get("confirm_btn_un_follower");
			break;
		case ButtonData.ButtonType.FOLLOWING:
			label.text = Localize.Get("confirm_btn_following");
			break;
		case ButtonData.ButtonType.REVIEW:
			label.text = Localize.Get("confirm_btn_review");
			break;
		case ButtonData.ButtonType.LATER:
			label.text = Localize.Get("confirm_btn_later");
			break;
		case ButtonData.ButtonType.TO_BUY:
			label.text = Localize.Get("confirm_btn_buy");
			break;
		case ButtonData.ButtonType.NOT_TO_BUY:
			label.text = Localize.Get("confirm_btn_not_buy");
			break;
		case ButtonData.ButtonType.EXCHANGE:
			label.text = Localize.Get("confirm_btn_bidama_exchange");
			break;
		case ButtonData.ButtonType.COMMIT:
			label.text = Localize.Get("confirm_btn_commit");
			break;
		case ButtonData.ButtonType.ACCEPT:
			label.text = Localize.Get("confirm_btn_accept");
			break;
		case ButtonData.ButtonType.FORWARD:
			label.text = Localize.Get("confirm_btn_forward");
			break;
		case ButtonData.ButtonType.AGREE:
			label.text = Localize.Get("confirm_btn_agree");
			break;
		case ButtonData.ButtonType.NOT_AGREE:
			label.text = Localize.Get("confirm_btn_not_agree");
			break;
		case ButtonData.ButtonType.DATA_RESET:
			label.text = Localize.Get("confirm_btn_data_reset");
			break;
		}
		
		// The button sprite in the prefab is expected to carry a UIButtonMessage, which is pointed
		// at this button's target and method.
		UIButtonMessage message = sprite.GetComponent<UIButtonMessage>();
		message.target = data.Target;
		message.functionName = data.FunctionName;
		
		if( buttonObjects == null )
			buttonObjects = new List<GameObject>();
		
		// Recorded so that SetButtonColliderEnable can switch these buttons' colliders.
		buttonObjects.Add( sprite.gameObject );
	}
	
	public void SetButtonColliderEnable( bool enable )
	{
		if( buttonObjects != null )
		{
			foreach( GameObject go in buttonObjects )
			{
				// Entries that were destroyed or have no collider are skipped.
				if( go != null && go.collider != null )
					go.collider.enabled = enable;
			}
		}
	}
	
	public void AddButtonData( ButtonData.ButtonType buttonType, System.Action<ConfirmWindow> action, float offsetY = 0){
		// The new button's index is the current count, so the first call routes to OnButton0 and
		// the second to OnButton1 on this window.
		int id = _buttons != null ? _buttons.Count : 0;
		if( id >= BUTTON_MAX )
			Debug.LogError( "ConfirmWIndow : Button size limit is " + BUTTON_MAX);
		
		AddButtonData(buttonType, gameObject, "OnButton"+ id, offsetY );
		
		_action[id] = action;
	}
	
	void OnButton0(){
		// Called by UIButtonMessage by name; the action receives this window so it can close it.
		PlayButtonSound( _buttons[0] );
		
		if( _action[0] != null )
			_action[0](this);
	}
	
	void OnButton1(){
		PlayButtonSound( _buttons[1] );
		
		if( _action[1] != null )
			_action[1](this);
	}
	
	protected virtual void PlayButtonSound( ButtonData data )
	{
		SoundManager.PlaySE("Common", data.IsDecide ? "decision" : "back", false);
	}
}
