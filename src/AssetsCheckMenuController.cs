/*
 * Wires the asset-check menu's buttons in Start. Each click first calls an optional, externally
 * assigned handler and then shows or hides a panel. The menu, form, weather and log buttons flip
 * only their own panel. The princess-image and all-check buttons close the menu list and swap
 * between their full screen and the usual panels. The three weather-effect buttons get their click
 * behaviour only through the SetAction methods, and their labels then show what the caller's
 * function returns.
 */
using UnityEngine;

public class  AssetsCheckMenuController : MonoBehaviour
{
	/// <summary>
	/// メニューボタンを押したときのデリゲート.
	/// </summary>
	public delegate void MenuButtonOnPressDelegate();
	
	/// <summary>
	/// フォームボタンを押したときのデリゲート.
	/// </summary>
	public delegate void FormButtonOnPressDelegate();
	
	/// <summary>
	/// 天候ボタンがプレスされた時のデリゲート.
	/// </summary>
	public delegate void WeatherButtonOnPressDelegate();
	
	/// <summary>
	/// ログボタンが押された時のデリゲート.
	/// </summary>
	public delegate void LogButtonOnPressDelegate();
	
	/// <summary>
	/// プリンセスイメージボタンが押された時のデリゲート.
	/// </summary>
	public delegate void PrincessImageButtonOnPressDelegate();
	/// <summary>
	/// アセットオールチェックタンが押された時のデリゲート.
	/// </summary>
	public delegate void AssetsAllCheckButtonOnPressDelegate();


	/// <summary>
	/// メニューボタンを押したときに呼ばれるデリゲートハンドラ.
	/// </summary>
	public MenuButtonOnPressDelegate			MenuButtonOnPressHandler		= null;
	
	/// <summary>
	/// フォームボタンを押したときに呼ばれるデリゲートハンドラ.
	/// </summary>
	public FormButtonOnPressDelegate			FormButtonOnPressHandler		= null;

	/// <summary>
	/// 天候ボタンがプレスされた時に呼ばれるデリゲートハンドラ.
	/// </summary>
	public WeatherButtonOnPressDelegate			WeatherButtonOnPressHandler		= null;

    /// <summary>
    /// ログボタンがプレスされた時に呼ばれるデリゲートハンドラ.
    /// </summary>
    public LogButtonOnPressDelegate				LogButtonOnPressHandler			= null;

	/// <summary>
	/// プリンセスイメージボタンが押された時のデリゲート.
	/// </summary>
	public PrincessImageButtonOnPressDelegate	PrincessImageButtonOnPressHandler = null;
	
	/// <summary>
	/// アセットオールチェックタンが押された時のデリゲート.
	/// </summary>
	public AssetsAllCheckButtonOnPressDelegate	AssetsAllCheckButtonOnPressHandler = null;


	/// <summary>
	/// Scene references assigned in the Inspector. Start dereferences each button field, and the
	/// click actions dereference the panels, so one left unassigned throws when Start runs or when
	/// its button is pressed.
	/// </summary>
	[SerializeField]
	private GameObject					_menuList;

	[SerializeField]
	private GameObject					_weatherGo;

	[SerializeField]
	private GameObject					_logGo;

	[SerializeField]
	private GameObject					_princessImageGo;

	[SerializeField]
	private GameObject					_assetAllCheckGo;

	[SerializeField]
	private UchihimeButtonBase			_menuBtn;
	
	[SerializeField]
	private UchihimeButtonBase			_formBtn;

	[SerializeField]
	private UchihimeButtonBase			_weatherBtn;

	[SerializeField]
	private UchihimeButtonBase			_logBtn;

	[SerializeField]
	private UchihimeButtonBase			_princessImageBtn;

	[SerializeField]
	private UchihimeButtonBase			_assetsAllCheckBtn;


	/// <summary>
	/// Start gives these three buttons no click action; they get one only through the
	/// SetActionWeather methods below.
	/// </summary>
	[SerializeField]
	private AssetsCheckWeatherButton	effectHighBtn;
	
	[SerializeField]
	private AssetsCheckWeatherButton	effectMiddleBtn;
	
	[SerializeField]
	private AssetsCheckWeatherButton	effectLowBtn;

	[SerializeField]
	private AssetsCheckFileInputForm	_form;
	
	[SerializeField]
	private AssetsCheckScreenTouchController _touchController;


	/// <summary>
	/// プロパティ：フォーム.
	/// </summary>
	/// <value>The form.</value>
	public AssetsCheckFileInputForm Form{
		get{ return _form; }
	}


	/// <summary>
	/// プロパティ：タッチコントローラー.
	/// </summary>
	/// <value>The touch controller.</value>
	public AssetsCheckScreenTouchController TouchController{
		get{ return _touchController; }
	}


	//=========================================================================
	// 関数
	/// <summary>
	/// 開始時更新.
	/// </summary>
	private void Start()
	{
		// Each handler is null-checked and runs before the panel toggles, so a handler reading the
		// panel's activeSelf sees the state from before the press.
		_formBtn.clickAction = () =>
		{
			if(FormButtonOnPressHandler != null){
				FormButtonOnPressHandler();
			}
			_form.gameObject.SetActive(!_form.gameObject.activeSelf);
		};

		_menuBtn.clickAction = () =>
		{
			if(MenuButtonOnPressHandler != null){
				MenuButtonOnPressHandler();
			}
			_menuList.SetActive(!_menuList.activeSelf);
		};

		_weatherBtn.clickAction = () =>
		{
			if(WeatherButtonOnPressHandler != null){
				WeatherButtonOnPressHandler();
			}
			_weatherGo.SetActive(!_weatherGo.activeSelf);
		};

		_logBtn.clickAction = () =>
		{
			if(LogButtonOnPressHandler != null){
				LogButtonOnPressHandler();
			}
			_logGo.SetActive(!_logGo.activeSelf);
		};
		
		// Worked case: with the image screen hidden, previous is false, so the touch controller,
		// form, weather and log panels are all turned off and the screen on. A second press
		// reverses this and turns all four on, whatever weather and log were before.
		_princessImageBtn.clickAction = () =>
		{
			_menuList.SetActive(false);
			if(PrincessImageButtonOnPressHandler != null){
				PrincessImageButtonOnPressHandler();
			}
			var previous = _princessImageGo.activeSelf;
			_touchController.gameObject.SetActive(previous);
			_form.gameObject.SetActive(previous);
			_weatherGo.SetActive(previous);
			_logGo.SetActive(previous);
			_princessImageGo.SetActive(!previous);
		};
		
		// Same swap as the princess image button, keyed on the all-check screen's own active
		// state.
		_assetsAllCheckBtn.clickAction = () =>
		{
			_menuList.SetActive(false);
			if(AssetsAllCheckButtonOnPressHandler != null){
				AssetsAllCheckButtonOnPressHandler();
			}
			var previous = _assetAllCheckGo.activeSelf;
			_touchController.gameObject.SetActive(previous);
			_form.gameObject.SetActive(previous);
			_weatherGo.SetActive(previous);
			_logGo.SetActive(previous);
			_assetAllCheckGo.SetActive(!previous);
		};
		
	}
	
	/// <summary>
	/// Each click calls func again and passes its bool result to the button's label. Calling this
	/// again replaces the previous action.
	/// </summary>
	public void SetActionWeatherHighEffect(System.Func<bool> func)
	{
		this.effectHighBtn.clickAction = () =>
		{
			this.effectHighBtn.UpdateLabel(func());
		};
	}

	public void SetActionWeatherMiddleEffect(System.Func<bool> func)
	{
		this.effectMiddleBtn.clickAction = () =>
		{
			this.effectMiddleBtn.UpdateLabel(func());
		};
	}

	public void SetActionWeatherLowEffect(System.Func<bool> func)
	{
		this.effectLowBtn.clickAction = () =>
		{
			this.effectLowBtn.UpdateLabel(func());
		};
	}
	
    /// <summary>
    /// Sets all three labels to the false state without calling the functions registered through
    /// the SetAction methods.
    /// </summary>
    public void ResetEffectBtnLabel()
    {
        effectHighBtn.UpdateLabel(false);
        effectMiddleBtn.UpdateLabel(false);
        effectLowBtn.UpdateLabel(false);
    }
}
