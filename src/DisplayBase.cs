/*
 * Base behaviour for a full-screen display. The DisplayChange classes move it in and out by
 * changing its UIAnchor relative offset and call its On hooks around each change.
 */
using UnityEngine;

abstract public class DisplayBase : MonoBehaviour
{
	public bool IsStarted{ get; private set; }
	
	UIAnchor _displayAnchor;
	
	private UIPanel _panel;
	
	void Awake()
	{
		UIAnchor anchor = GetDisplayAnchor();
		// Starts at relative offset 2 on x, out of view until a change moves it to zero.
		anchor.relativeOffset = new Vector2(2,0);
		OnAwake();
		IsStarted = false;
	}
	
	void Start()
	{
		OnStart();
		IsStarted = true;
	}
	
	void Update()
	{
		OnUpdate();
	}
	
	void InitAnchor()
	{
		if (_displayAnchor == null)
		{
			_displayAnchor = GetComponent<UIAnchor>();
			if (_displayAnchor == null)
			{
				_displayAnchor = gameObject.AddComponent<UIAnchor>();
			}
			_displayAnchor.uiCamera = NGUITools.FindCameraForLayer(8);
		}
	}
	
	public UIAnchor GetDisplayAnchor()
	{
		InitAnchor();
		return _displayAnchor;
	}
	
	public void SetActive(bool active)
	{
		if(_panel == null)
			_panel = GetComponent<UIPanel>();

		if (_panel != null) 
			_panel.enabled = active;

		// The object itself stays active so this component keeps updating; only the panel and the
		// direct children are switched.
		gameObject.SetActive(true);
		for (int i = 0; i < transform.childCount; ++i )
		{
			Transform ob = transform.GetChild(i);
			ob.gameObject.SetActive(active);
		}
	}
	
	//virtual methods...
	
	virtual public void OnAwake() { }
	
	virtual public void OnStart() { }
	
	virtual public void OnUpdate(){ }
	
	virtual public void OnEnableStart(){ }
	
	virtual public void OnEnableComplete(){ }
	
	virtual public void OnDisableStart(){ }
	
	virtual public void OnDisableComplete(){ }
}
