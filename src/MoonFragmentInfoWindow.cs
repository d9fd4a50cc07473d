/*
 * A window that loads the MoonFragmentInfoWindow prefab and passes it the moonDto given to the
 * factory; closing destroys the window.
 */
using UnityEngine;

public class MoonFragmentInfoWindow : CommonWindowBase
{
	public MoonPiecePointDto moonDto { get; set; }
	private HomeSceneManager _homeManager;

	protected override Vector4 WindowSize
	{
		get
		{
			return new Vector4( 0, 0, 1f, 1f);
		}
	}

	/// <summary>
	/// Reads moonDto here, so it must be set before OnStart runs; the factory sets it immediately
	/// after Create.
	/// </summary>
	protected override void OnStart()
	{
		GameObject _windowObject = (GameObject)GameObject.Instantiate( Resources.Load( "Shared/Prefabs/MoonFragmentInfoWindow"));
		GameUtility.InitializeLocalTransform( _mainObject, _windowObject);
		_homeManager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		MoonFragmentInfoWindowObject _window = _windowObject.GetComponent<MoonFragmentInfoWindowObject>();
		
		
		_window.SetData( moonDto);
		
		windowAtlasName = "common_option_bg";
		closeEnd = () => 
		{
            Destroy(gameObject);
		};
		
		windowSprite.enabled = false;
	}

	void Update()
	{
	}

	/// <summary>
	/// Builds the window under parent and stores the data for OnStart to use.
	/// </summary>
	public static MoonFragmentInfoWindow CreateMoonFragmentInfoWindow( GameObject parent, MoonPiecePointDto moonDto)
	{
		var _inst = Create<MoonFragmentInfoWindow>(parent);
		_inst.moonDto = moonDto;

		return _inst;
	}
}
