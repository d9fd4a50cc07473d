/*
 * A full-screen maintenance notice window. Init instantiates the MaintenanceWindowObject prefab
 * and wires its fade-in and fade-out to the window's open and close animations. OnStart parents
 * that object into the window and sets closeEnd. On close, closeEnd runs the end action when isEnd
 * is true or the retry action when it is false, then destroys the window. The object's buttons set
 * isEnd before calling Close.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MaintenanceWindow : CommonWindowBase
{
	/// <summary>
	/// Holds the window most recently built by CreateMaintenanceWindow.
	/// </summary>
	private static MaintenanceWindow _maintenanceWindow;

	public Action _endAction = null;
	public Action _retryAction = null;
	public Action _onOpenAnimAction = null;
	public Action _onCloseAnimAction = null;
	private MaintenanceWindowObject mwo = null;

    /// <summary>
    /// Shared by the scale tween and the widget fade so both finish together.
    /// </summary>
    private float windowsAnimTime = 0.4f;

	public void SetEndAction( Action onEnd, Action onRetry){
		_endAction = onEnd;
		_retryAction = onRetry;
	}
	
	public string timeLabel {get;set;}

	protected override Vector4 WindowSize
	{
		get
		{
			return new Vector4( 0,0, 640, 960);
		}
	}
	
	// 終了したか？
	public bool isEnd{get;set;}
	
	protected void OpenAnimationCode_Maintenance()
	{
		// Starts almost invisible (scale 0.001) and springs up to full size with EaseOutBack.
		transform.localScale = Vector3.one*0.001f;
		
		HOTween.To(transform, windowsAnimTime,new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(()=>{
			if( openEnd != null){
				openEnd();
			}
		})).PlayForward();
		
		// Runs in the same frame as the scale tween, so the fade and the scale play together.
		if(_onOpenAnimAction != null){
			_onOpenAnimAction();
		}
	}

	protected void CloseAnimationCode_Maintenance()
	{	
		HOTween.To(transform, windowsAnimTime,new TweenParms().Prop("localScale", Vector3.one*0.001f).Ease( EaseType.EaseInBack).OnComplete(()=>{
			if( closeEnd != null){
				closeEnd();
			}
		}));
		
		if(_onCloseAnimAction != null){
			_onCloseAnimAction();
		}
	}
	
	public override void Open()
	{
        
		Debug.Log( "MaintenanceWindow"+"  Open() ");
		OpenAnimationCode_Maintenance();
	}
	
	public override void Close()
	{
		Debug.Log( "MaintenanceWindow"+"  Close() ");
		CloseAnimationCode_Maintenance();
	}

	public void Init()
	{
		// mwo must exist before OnStart, which parents it and reads mwo.gameObject.
		GameObject _windowObject = (GameObject)GameObject.Instantiate( Resources.Load( "Shared/Prefabs/MaintenanceWindow"));
		mwo = _windowObject.GetComponent<MaintenanceWindowObject>();
		_onOpenAnimAction = () => {
			mwo.FadeInOutAnimation( true, windowsAnimTime);
		};
		_onCloseAnimAction = () => {
            mwo.FadeInOutAnimation( false, windowsAnimTime); 
		};
		// Places the object on layer 15.
		mwo.gameObject.layer = 15;
		
		// timeLabel is read only here, so it takes effect only if it is set before Init runs.
		if( timeLabel != null){
			mwo.SetMaintenanceTimeLabel( timeLabel);
		}
	}

	protected override void OnStart()
	{
		GameUtility.InitializeLocalTransform( _mainObject, mwo.gameObject);
		windowSprite.enabled = false;

		// isEnd selects which caller action runs; the window destroys itself afterwards in both
		// cases.
		closeEnd = () => {
			if(isEnd && _endAction != null) _endAction();
			if(isEnd == false && _retryAction != null) _retryAction();
			Destroy(gameObject);
		};
	}
	
	/// <summary>
	/// Creates the window under parent and immediately runs Init, which loads the prefab.
	/// </summary>
	public static MaintenanceWindow CreateMaintenanceWindow( GameObject parent)
	{
		_maintenanceWindow = Create<MaintenanceWindow>( parent);
		_maintenanceWindow.Init();

		return _maintenanceWindow;
	}
	
}
