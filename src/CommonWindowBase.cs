/*
 * Base behaviour for popup windows built from a shared prefab. Create instantiates the prefab
 * under a parent and attaches the concrete subclass. Start then finds the Main and WindowSprite
 * children, builds a large trigger area just behind the window, lets the subclass build content in
 * OnStart, and sizes the sprite from WindowSize. Open and Close tween the scale between 0.001 and
 * 1 and call openEnd or closeEnd when the tween finishes.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

abstract public class CommonWindowBase : MonoBehaviour
{
	public static readonly float ANIMATION_SPEED = 0.2f;
	
	/// <summary>
	/// Start runs after this returns, so callers can set properties on the returned component
	/// before Start reads them.
	/// </summary>
	public static T Create<T>(GameObject parent) where T : CommonWindowBase
	{
		GameObject go = (GameObject)Instantiate(Resources.Load( "Shared/Prefabs/CommonWindowBase" ) );
		GameUtility.InitializeLocalTransform(parent, go);
		T t = go.AddComponent<T>();
		return t;
	}
	
	/// <summary>
	/// Read in Start after OnStart: x and y become the sprite's local position, and z and w become
	/// its width and height.
	/// </summary>
	abstract protected Vector4 WindowSize{ get; }
	
	protected UIPanel _panel;
	protected GameObject _mainObject;
	protected UISprite windowSprite;
	protected UIAtlas windowAtlas;
	protected string windowAtlasName;
	protected Action openEnd;
	protected Action closeEnd;
	
	protected BoxCollider	dammyHitArea;
	protected GameObject dammy;
	protected BoxCollider frontDammyHitArea;
	
	virtual public void Open()
	{
		OpenAnimationCode();
	}
	
	virtual public void Close()
	{
		CloseAnimationCode();
	}
	
	protected void OpenAnimationCode()
	{
		transform.localScale = Vector3.one * 0.001f;
		TweenParms parms = new TweenParms().Prop("localScale",Vector3.one).
			Ease(EaseType.EaseOutBack).
				OnComplete(delegate() {
					if( openEnd != null )
						openEnd();
				});
		
		HOTween.To(transform, ANIMATION_SPEED, parms).PlayForward();
	}
	
	protected void CloseAnimationCode()
	{
		// A destroyed component compares equal to null in Unity; then no tween starts and closeEnd
		// is called at once.
		if( this == null || transform == null )
		{
			if( closeEnd != null )
				closeEnd();
			return;
		}
		
		TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * 0.001f).
			Ease(EaseType.EaseInBack).
				OnComplete(delegate() {
					if( closeEnd != null )
						closeEnd();
				});
		
		HOTween.To(transform, ANIMATION_SPEED, parms);
	}
	
	public void SetRenderQ(int value)
	{
		if( _panel == null )
			_panel = GetComponent<UIPanel>();
		
		if( _panel != null )
		{
			_panel.renderQueue = UIPanel.RenderQueue.StartAt;
			_panel.startingRenderQueue = value;
		}
	}
	
	public void SetDepth( float zDepth )
	{
		float z = transform.localPosition.z + zDepth;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
		dammy.transform.localPosition = new Vector3(dammy.transform.localPosition.x, dammy.transform.localPosition.y, z + 1);
	}
	
	void Awake()
	{
		frontDammyHitArea = (BoxCollider)collider;
	}
	
	void Start () 
	{
		_mainObject = transform.Find("Main").gameObject;
		_panel = GetComponent<UIPanel>();
		
		windowSprite = transform.Find("WindowSprite").GetComponent<UISprite>();
		
		// The hit area is a sibling of the window, one unit behind it in z, with a 1500 by 1500
		// trigger box around it.
		dammy = new GameObject("CommonWindowBaseDammyHitArea");
		dammy.layer = windowSprite.gameObject.layer;
		dammy.transform.parent = transform.parent;
		dammy.transform.localPosition = new Vector3(0,0,transform.localPosition.z + 1);
		dammy.transform.localScale = Vector3.one;
		
		dammyHitArea = dammy.AddComponent<BoxCollider>();;
		dammyHitArea.size = new Vector3(1500,1500);
		dammyHitArea.isTrigger = true;
		
		// OnStart must run before the sizing below, because subclasses compute the values
		// WindowSize returns there.
		OnStart();
		windowSprite.width = (int)WindowSize.z;
		windowSprite.height = (int)WindowSize.w;
		windowSprite.transform.localPosition = new Vector3(WindowSize.x,WindowSize.y,1);
		
		Debug.Log(WindowSize.ToString());
		if( windowAtlas != null )
		{
			windowSprite.atlas = windowAtlas;
		}
		if( !string.IsNullOrEmpty( windowAtlasName ) )
		{
			windowSprite.spriteName = windowAtlasName;
		}
		
		if (IsOutAreaClosable)
		{
			SetBackCancelArea(	gameObject,	"OnOutAreaClose"	);
		}
		// World z is summed from local z values up the parent chain, ignoring scale and rotation.
		// Nearer windows sort higher: a window at z -10 under a parent at z -5 gets sortingOrder
		// 15.
		_panel.sortingOrder = (int)(GetWorldZ() * -1.0f);
	}
	
	void Update () 
	{
		OnUpdate();
	}
	
	void OnDestroy()
	{
		if( dammyHitArea != null )
			Destroy( dammyHitArea.gameObject );
		OnWindowDestroy();
	}
	
	float GetWorldZ()
	{
		float z = 0.0f;
		Transform trans = transform;
		while( trans != null )
		{
			z += trans.localPosition.z;
			trans = trans.parent;
		}
		
		return z;
	}
	
	virtual protected void OnStart(){}
	virtual protected void OnUpdate(){}
	virtual protected void OnWindowDestroy(){}
	
	public void SetFrontDammyHitArea( bool enable )
	{
		SetFrontDammyHitArea(enable,-50);
	}
	/// <param name="enable">If set to <c>true</c> enable.</param>
	/// <param name="z">Z.</param>
	public void SetFrontDammyHitArea( bool enable, float z )
	{
		// Moves the prefab's own collider to z in local space; the one-argument overload uses -50.
		frontDammyHitArea.enabled = enable;
		frontDammyHitArea.center = new Vector3(0,0, z );
	}
	
	public void SetBackCancelArea(GameObject go, string name)
	{
		// Clicks on the area behind the window send name to go. The collider added to the window
		// sprite makes clicks inside the window hit the sprite instead.
		UIButtonMessage buttonMSG = dammy.AddComponent<UIButtonMessage>();
		buttonMSG.target = go;
		buttonMSG.functionName = name;
		
		windowSprite.gameObject.AddComponent<BoxCollider>();
	}
	
	public bool IsOutAreaClosable{ get; set; }
	
	void OnOutAreaClose( )
	{
		SoundManager.PlaySE("Common", "back", false);
		Close();
	}
}
