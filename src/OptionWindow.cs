/*
 * An options window sized to the full 640-unit width and the height from
 * UIRootScreenAdjust.CalcHeight. The factory stores a window type, and OnStart hands it to the
 * instantiated OptionWindowObject prefab.
 */
using UnityEngine;
using System;

public class OptionWindow : CommonWindowBase
{
	private OptionWindowObject.WindowType _type;
	private HomeSceneManager _homeManager;

	protected override Vector4 WindowSize
	{
		get
		{ 
			return new Vector4(0, 0, 640, UIRootScreenAdjust.CalcHeight());
		}
	}
	
    public Action endAction { get; set; }

	/// <summary>
	/// _type is read here, so it must be set first; the factory sets it right after Create.
	/// </summary>
	protected override void OnStart()
	{
		GameObject _windowObject = (GameObject)GameObject.Instantiate( Resources.Load( "Shared/Prefabs/OptionWindow"));
		GameUtility.InitializeLocalTransform( _mainObject, _windowObject);
		_homeManager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		OptionWindowObject _window = _windowObject.GetComponent<OptionWindowObject>();
		
		_window.SetWindowType(_type);
		windowAtlasName = "common_option_bg";
        // When the window closes, the optional caller callback runs before the window is
        // destroyed.
        closeEnd = () =>
        {
            if (endAction != null) endAction();
            Destroy(gameObject);
        };
	}

	void Update()
	{
	}

	/// <summary>
	/// Creates the window under parent with the given type; endAction can be set on the returned
	/// instance.
	/// </summary>
	public static OptionWindow CreateOptionWIndow( GameObject parent, OptionWindowObject.WindowType type)
	{
		var _inst = Create<OptionWindow>(parent);
		_inst._type = type;

		return _inst;
	}
}
