/*
 * Sort option dialog whose size depends on its window type. CreateSortWindow creates it and stores
 * the type; OnStart later loads the sort prefab, passes the type on and sets the close handler to
 * destroy the window.
 */
using UnityEngine;

public class SortWindow : CommonWindowBase
{
	public enum Place
	{
		NONE,
		PARTY,
		ENHANCE,
		ENHANCE_SELECT,
		EVOLUTION,
		ABILITY,
		ABILITY_SELECT,
		SELL,
		ROOM,
	}
	public Place place { get; set; }
	private SortWindowObject.WindowType _type;

	/// <summary>
	/// Height per type: QUEST 440, HIME 650, HIME_NO_FAV 545, any other 440; width is always 540.
	/// </summary>
	protected override Vector4 WindowSize
	{
		get
		{
			if(_type == SortWindowObject.WindowType.QUEST)
				return new Vector4(0, 0, 540, 440);

			if(_type == SortWindowObject.WindowType.HIME)
				return new Vector4(0, 0, 540, 650);

			if(_type == SortWindowObject.WindowType.HIME_NO_FAV)
				return new Vector4(0, 0, 540, 545);
		
			return new Vector4(0, 0, 540, 440);
		}
	}
	
	protected override void OnStart()
	{
		//ダイナミック生成
		GameObject temp = (GameObject)GameObject.Instantiate(Resources.Load ("Shared/Prefabs/SortWindow"));
		GameUtility.InitializeLocalTransform(_mainObject, temp);
		
		SortWindowObject obj = temp.GetComponent<SortWindowObject>();
		obj.SetWindowType(_type);
		
		closeEnd = delegate
		{
			Destroy(gameObject);
		};
	}

	private void Update()
	{
	}
	
	/// <summary>
	/// _type is set after Create returns and read in OnStart, so OnStart needs to run after this
	/// method.
	/// </summary>
	public static SortWindow CreateSortWindow(GameObject parent, SortWindowObject.WindowType type)
	{
		SortWindow window = Create<SortWindow>(parent);
		window._type = type;
		return window;
	}
}
