/*
 * Screen for entering a serial code, registered with the home scene manager as the campaign
 * display. Input is filtered to letters and digits, and the submit button is enabled only while
 * the field is non-empty. On submit, an attempt limit kept in PlayerPrefs is checked before the
 * code and a retry count go to the game service. A non-empty item result clears the stored limit
 * and opens a window that can switch to the post display. Helpers split the code into four labels
 * and place a blinking cursor.
 */
using UnityEngine;

public class SerialCodeInput : DisplayBase 
{
	[SerializeField] private CommonSystemButton _buttonPrefab;
	[SerializeField] private AndInput input_SerialCode;
	[SerializeField] private UISprite btnBackground;
	[SerializeField] private HomeTopBannerCell banner;

	/// <summary>
	/// 16 characters shown as 4 groups of 4; OnStart uses the first value as the field's
	/// characterLimit.
	/// </summary>
	private const int SerialCodeCharNumber = 16;
	private const int SerialCodeGroupCharNumber = 4;
	private const int SerialCodeGroupCount = 4;

	private UILabel[] labelExArray;
	private UILabel labelExCursor;

	private bool isInputFocus = false;
	private bool showCursor = false;
	private float showCursorTime = 0.0f;

	/// <summary>
	/// PlayerPrefs keys for the attempt count in the current window and, stored as a string, the
	/// time of the latest attempt.
	/// </summary>
	const string SerialCodeReqestCount = "uchihime.SerialCodeReuqestCount";
	const string SerialCodeRetryLastRequestUnixTime = "uchihime.SerialCodeLastRetryUnixTime";

	/// <summary>
	/// Group i sits at the input label's position plus i times this offset, so group 2 is at +300
	/// on x.
	/// </summary>
	[SerializeField] Vector3 LabelInterval = new Vector3(150.0f,0.0f,0.0f);

	private HomeSceneManager _manager = null;
	private CommonSystemButton _submitButton;


	#region displaymono
	public override void OnStart ()
	{
		this._manager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);

		this._manager.RegistDisplay( HomeSceneManager.DisplayState.CAMPAIGN, this );

		this._submitButton = Instantiate( _buttonPrefab, new Vector3( 0f, -4f ), Quaternion.identity ) as CommonSystemButton;
		this._submitButton.MoveParentWithLocalTransform( gameObject );
		this._submitButton.SetText(Localization.Get("campaign_confirm_btn"));
		UIEventListener.Get( this._submitButton.gameObject ).onClick += OnSubmitInputSerialCode;

		input_SerialCode.characterLimit = SerialCodeCharNumber;

		this.SetActive(false);
	}
	public override void OnUpdate ()
	{
		this.UpdateButtonEnable();
	}
	public override void OnEnableStart ()
	{
		input_SerialCode.value = string.Empty;

		this.banner.gameObject.SetActive(true);
		this.banner.SetBanner(DataManager.GetBannerAddressList(DataManager.Banner.CAMPAIGN));
		
		this.SetActive( true );
		this._manager.GetHeaderComponent().SetTitleBar( Localize.Get("serial_code_input"), HomeHeaderButton.LeftType.BACK, () => {
			this._manager.SwitchDisplay( HomeSceneManager.DisplayState.MENU_TOP, 1f );
		}, HomeHeaderButton.RightType.NONE );
	}
	public override void OnEnableComplete ()
	{
	}
	public override void OnDisableStart ()
	{
		
	}
	public override void OnDisableComplete ()
	{
		banner.DisableBanner();
		this.SetActive( false );

	}

	void OnSubmitInputSerialCode( GameObject go )
	{
		SoundManager.PlaySE("Common", "decision", false);
		// The field is replaced by its filtered form, so a code with no letters or digits becomes
		// empty and nothing is sent.
		input_SerialCode.value = ConstrainInput(input_SerialCode.value);
		if( input_SerialCode.value.Length > 0 )
		{
			// The check itself counts this attempt, so a refused attempt still updates the stored
			// count and time.
			if (!IsRequestValid())
			{
				this.ResetSerialCodeInput();
				
				ShowRetryErrorWindow();
				return;
			}

			var serialCode = input_SerialCode.value;
			// Read after IsRequestValid has saved this attempt, so the first attempt in a window
			// sends 0.
			var retryCount = this.GetRetryCount();

			Debug.Log("UchihimeGameService SerialInput API || retryCount = " + retryCount);
			UchihimeGameService.Instance.SerialInput( serialCode, retryCount
			                                         , ( postItemInfos ) =>
			{
				// The field is cleared whatever the result, but only a non-empty item list resets
				// the limit and shows success.
				this.ResetSerialCodeInput();
				if( postItemInfos != null && postItemInfos.Count > 0 ){
					this.ResetReqeustInfo(); 
					this.ShowRequestSucessWindows();
				}
			},( errorInfo ) =>{

				});
		}
	}

	/// <summary>
	/// シリアルコードリクエスト成功
	/// </summary>
	void ShowRequestSucessWindows()
	{
		ConfirmWindow w = ConfirmWindow.Create<ConfirmWindow>(this.gameObject);
		w.MainText = Localize.Get("serialcode_Input_success");
		
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, (errorOk) => 
		                {
			errorOk.Close();
		});
		
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_POST, (errorOk) => 
		                {
			// Runs once the window has closed: it loads the post display, registers it under
			// MENU_POST and switches to it.
			errorOk.endAction = ()=>{
				
				GameObject obj = (GameObject)Instantiate( Resources.Load( "Shared/Prefabs/PostDisplay" ) );
				GameUtility.InitializeLocalTransform( _manager.gameObject, obj );
				var disp = obj.GetComponent<PostDisplay>();
				_manager.RegistDisplay( HomeSceneManager.DisplayState.MENU_POST, disp );
				_manager.SwitchDisplay( HomeSceneManager.DisplayState.MENU_POST, -1f );
			};

			errorOk.Close();
		});
		w.Open();
	}


	/// <summary>
	/// 再入力回数超えているエラー
	/// </summary>
	void ShowRetryErrorWindow()
	{
		ConfirmWindow w = ConfirmWindow.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
		w.gameObject.layer = 15;
		w.MainText = GameDefine.GetLocalString("serialcode_Input_retrycount_orver");
		
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (cw) => 
		{				
			cw.Close();			
		});
		w.Open();

	}
	#endregion

	/// <summary>
	/// リクエスト回数とそれぞれ時間を参照して、リクエストするのかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is request valid; otherwise, <c>false</c>.</returns>
	bool IsRequestValid()
	{
		// Allows at most 10 attempts per window. Each attempt saves the current time, so the
		// window is measured from the latest attempt.
		int requestCount = 0;
		ulong lastRequestTime = 0;
		
		if (PlayerPrefs.HasKey(SerialCodeReqestCount)) 
		{
			requestCount = PlayerPrefs.GetInt(SerialCodeReqestCount);
			// If the count key is missing, lastRequestTime stays 0 and the elapsed value below is
			// the whole current time.
			ulong.TryParse(PlayerPrefs.GetString(SerialCodeRetryLastRequestUnixTime), out lastRequestTime);
		}
		
		var nowUnixTime = DataManager.GetNowUnixTime();
		
		// The threshold is 300000 * 6 = 1800000 in the units GetNowUnixTime returns. The
		// subtraction is unsigned, so a saved time later than now wraps to a large value and also
		// takes this branch.
		if (nowUnixTime - lastRequestTime > 300000 * 6)
		{
			//30分以上たっていた場合、count = 1に 次回1回目のリクエストを意味するため、
			SaveRequestInfo(1, nowUnixTime);
			return true;
		}
		else
		{
			//30分超えていない場合、 リクエストカウントを足す
			requestCount ++;
			// For example, a stored count of 10 within the window becomes 11, is saved, and the
			// attempt is refused.
			SaveRequestInfo(requestCount, nowUnixTime);

			if (requestCount <= 10 )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}


	void SaveRequestInfo(int requestCount, ulong lastRequestTime)
	{
		PlayerPrefs.SetInt(SerialCodeReqestCount, requestCount);
		PlayerPrefs.SetString(SerialCodeRetryLastRequestUnixTime, "" + lastRequestTime);
		PlayerPrefs.Save();
	}

	void ResetReqeustInfo()
	{
		PlayerPrefs.DeleteKey(SerialCodeReqestCount);
		PlayerPrefs.DeleteKey(SerialCodeRetryLastRequestUnixTime);
		PlayerPrefs.Save();
	}
	
	int GetRetryCount()
	{
		if (PlayerPrefs.HasKey(SerialCodeReqestCount))
		{
			// The stored count includes the current attempt, so a count of 1 gives 0 retries and 3
			// gives 2.
			return PlayerPrefs.GetInt(SerialCodeReqestCount) - 1;
		}
		else
		{
			return 0;
		}
	}

	void InitLabelArray()
	{
		if( this.labelExCursor == null )
		{
			GameObject labelObj = Instantiate( this.input_SerialCode.label.gameObject, Vector3.zero, Quaternion.identity ) as GameObject;
			labelObj.transform.parent = this.input_SerialCode.label.transform.parent;
			labelObj.transform.localScale = this.input_SerialCode.label.transform.localScale;
			labelObj.transform.localPosition = this.input_SerialCode.label.transform.localPosition;
			this.labelExCursor = labelObj.GetComponent<UILabel>();
			this.labelExCursor.color = Color.black;
			this.labelExCursor.text = "|";
		}
		this.labelExCursor.enabled = false;

		// An array of the wrong length is replaced by a fresh set of SerialCodeGroupCount labels
		// cloned from the input's label.
		if( this.labelExArray != null &&
		   this.labelExArray.Length != SerialCodeGroupCount )
		{
			for( int i = 0; i < SerialCodeGroupCount; i++ )
			{
				Destroy( this.labelExArray[i].gameObject );
			}
			this.labelExArray = null;
		}

		if( this.labelExArray == null )
		{
			this.labelExArray = new UILabel[SerialCodeGroupCount];
			for( int i = 0; i < SerialCodeGroupCount; i++ )
			{
				GameObject labelObj = Instantiate( this.input_SerialCode.label.gameObject, Vector3.zero, Quaternion.identity ) as GameObject;
				labelObj.transform.parent = this.input_SerialCode.label.transform.parent;
				labelObj.transform.localScale = this.input_SerialCode.label.transform.localScale;
				labelObj.transform.localPosition = this.input_SerialCode.label.transform.localPosition + this.LabelInterval * i;
				this.labelExArray[i] = labelObj.GetComponent<UILabel>();
				this.labelExArray[i].color = Color.black;
			}
		}

		this.ResetSerialCodeInput();
	}

	void ResetSerialCodeInput()
	{
		input_SerialCode.value = string.Empty;
		if (labelExArray != null)
		{
			for( int i = 0; i < labelExArray.Length; i++ )
			{
				labelExArray[i].text = string.Empty;
			}
			this.ChangeCursorPos();
		}
	}

	void UpdateInputCursor()
	{
		if( this.labelExCursor == null )
		{
			return;
		}

		this.labelExCursor.enabled = this.isInputFocus;
		if( this.isInputFocus )
		{
			// Toggles every 0.5 s. Subtracting rather than zeroing keeps the leftover time, so the
			// rhythm does not drift with frame length.
			this.showCursorTime += Time.deltaTime;
			if ( this.showCursorTime > 0.5f )
			{
				this.showCursorTime -= 0.5f;
				if( this.showCursor )
				{
					this.labelExCursor.text = "|";
				}
				else
				{
					this.labelExCursor.text = string.Empty;
				}
				this.showCursor = !this.showCursor;
			}
		}
		else
		{
			this.showCursorTime = 0.0f;
		}
	}

	void UpdateButtonEnable()
	{
		if ( this.input_SerialCode.value.Length > 0 )
		{
			this._submitButton.ButtonEnable();
		}
		else
		{
			this._submitButton.ButtonDisable();
		}
	}

	void OnSubmitInput()
	{
		//OnInput is called before focus one some platform.
		//OnSubmit is called after OnInput immediately.
		//But that timing has difference. Therefore timing lag can occur.
		input_SerialCode.value = this.ConstrainInput(this.input_SerialCode.value);
		string inputStr = input_SerialCode.value;
		if (inputStr.Length > SerialCodeCharNumber)
		{
			inputStr = inputStr.Substring( 0, SerialCodeCharNumber );
		}
		if (this.labelExArray != null)
		{
			// Splits the code into groups of four: "ABCD12" gives "ABCD" and "12". At a partial or
			// empty group the rest of the code is written there and the loop stops, so with
			// exactly 8 characters the third label is set empty.
			for (int i = 1; i <= SerialCodeGroupCount; i++)
			{
				if (inputStr.Length >= SerialCodeGroupCharNumber * i)
				{
					this.labelExArray[i - 1].text = inputStr.Substring(SerialCodeGroupCharNumber * (i - 1), SerialCodeGroupCharNumber);
				}
				else
				{
					this.labelExArray[i - 1].text = inputStr.Substring(SerialCodeGroupCharNumber * (i - 1));
					break;
				}
			}
		}
	}

	void OnInputChanged()
	{
		this.OnSubmitInput();
		this.ChangeCursorPos();
	}

	void ChangeCursorPos()
	{
		if( this.labelExArray == null )
		{
			return;
		}

		// Index of the group holding the last character. Integer division truncates toward zero,
		// so length 0 gives 0, length 5 gives 1 and length 16 gives 3; the clamp keeps anything
		// longer on the last label.
		int groupIndex = (input_SerialCode.value.Length - 1) / SerialCodeGroupCount;
		if( groupIndex > this.labelExArray.Length - 1 )
		{
			groupIndex = this.labelExArray.Length - 1;
		}

		Vector3 cursorPos;
		if( this.labelExArray[groupIndex].text.Length == 0 )
		{
			cursorPos = new Vector3(0.0f, 0.0f, 0.0f);
		}
		else
		{
			// Places the cursor just past the label's text (its width times its x scale), or at
			// the label's start when the group is empty.
			cursorPos = new Vector3( this.labelExArray[groupIndex].width * this.labelExArray[groupIndex].transform.localScale.x, 0.0f, 0.0f );
		}
		this.labelExCursor.transform.localPosition = this.labelExArray[groupIndex].transform.localPosition + cursorPos;
		this.labelExCursor.text = string.Empty;
	}

	void OnFocusSerialCodeInput()
	{
		this.isInputFocus = true;
	}
	void OnUnfocusSerialCodeInput()
	{
		this.isInputFocus = false;
	}

	/// <summary>
	/// Keeps only ASCII digits and letters, in order, so "ab-12 C" becomes "ab12C".
	/// </summary>
	string ConstrainInput( string inputStr )
	{
		string ConstrainedStr = string.Empty;
		string constStr = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

		for( int i = 0; i < inputStr.Length; i++ )
		{
			string str = inputStr.Substring(i, 1);
			for( int j =0; j < constStr.Length; j++ )
			{
				if( constStr.Contains(str) )
				{
					ConstrainedStr += str;
					break;
				}
			}

		}

		return ConstrainedStr;
	}

}
