/*
 * Polls the server's mainte.json for a maintenance window and shows it in the notice. It greys out
 * the reconnect button while the current time is inside that window. Start fetches once, then
 * fills the labels, the button state and a looping light pulse. Update refetches after 10 seconds
 * have built up while no fetch is running. The connect and title buttons set the owning
 * MaintenanceWindow's isEnd and close it, which picks the retry or end action.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using URLClient;
using JsonFx.Json;

/// <summary>
/// JSON payload whose start and end fields hold Unix times as strings.
/// </summary>
[Serializable]
public class MaintenanceDataDto
{
	[JsonName("start")]
	public string startTime {get;set;}
	[JsonName("end")]
	public string endTime {get;set;}

	/// <summary>
	/// Returns 0 when the string is null, empty, negative or not a number; the end getter works the
	/// same way.
	/// </summary>
	public ulong GetStartUnixTime(){
		ulong ret ;

		if ( UInt64.TryParse( startTime, out ret)){
			return ret;
		}
		return 0;
	}

	public ulong GetEndUnixTime(){

		ulong ret ;

		if ( UInt64.TryParse( endTime, out ret)){
			return ret;
		}
		return 0;
	}
}

public class MaintenanceWindowObject : MonoBehaviour
{
	/// <summary>
	/// Seconds between background refreshes, the per-request timeout, and the retry limit: more
	/// than 3 consecutive failed attempts end a fetch.
	/// </summary>
	private const float UpdateInterval = 10.0f;
    private const float requestTimeout = 30.0f;
    private const int retryMaxCount = 3;

	[SerializeField] private UISprite _lightSprite;
	[SerializeField] private UILabel _mainLabel;
	[SerializeField] private UILabel _messageLabel;
	[SerializeField] private GameObject _timePanel;

	[SerializeField] private UISprite _btnReConnectBackground;
	[SerializeField] private UILabel _btnReConnectLabel;
	[SerializeField] private GameObject _btnTitle;

	private MaintenanceWindow _maintenance;
	
	/// <summary>
	/// Accumulates only while no fetch is running, and is reset only by the fetch's completion
	/// callback.
	/// </summary>
	private float updateTime = 0f;
	private bool isResponseOK = false;
	private bool isWaitForMaintenanceInfo = false;
	
	private MaintenanceDataDto _maintenanceDto;

	IEnumerator Start( )
	{
		_maintenance = NGUITools.FindInParents<MaintenanceWindow>(gameObject);
		_messageLabel.text = Localize.Get("MAINTENANCE_NO_LIMIT");
		_timePanel.SetActive(false);

		InitTitleBtn();
		// The labels and button are first set only after this first fetch has finished or given
		// up.
		yield return StartCoroutine(GetMaintenanceTimeData());
		UpdateMaintenInfo();
		UpdateReConnectBtn();
		
		PlayAnimation();
	}

	void Update()
	{
		if(isWaitForMaintenanceInfo == false){
			updateTime += Time.deltaTime;
			// Until the callback resets updateTime, this stays true; the fetch's guard stops
			// overlapping requests.
			if(UpdateInterval < updateTime)
			{
				StartCoroutine(GetMaintenanceTimeData(()=>{
					updateTime = 0;
					UpdateMaintenInfo();
					UpdateReConnectBtn();
				}));
			}
		}
	}

	private void InitTitleBtn()
	{
		// The title button is shown when there is no quest status, or when a quest result exists.
		if( DataManager.GetQuestStatus() == null || DataManager.GetQuestResultStatus() != null){
			_btnTitle.SetActive(true);
		}else{
			_btnTitle.SetActive(false);
		}
	}
    
	void PlayAnimation()
	{
		// An endless light pulse: the alpha fades out over 1s, back in over 1s, then holds for
		// 0.3s.
		Sequence seq = new Sequence( new SequenceParms().Loops(-1));
		seq.Append(HOTween.To(_lightSprite, 1, new TweenParms().Prop("color",new Color(1,1,1,0))));
		seq.Append(HOTween.To(_lightSprite, 1, new TweenParms().Prop("color",new Color(1,1,1,1))));
		seq.AppendInterval( 0.3f);
		
		seq.Play();
	}


    private UIWidget[] widgets = null;
    /// <summary>
    /// Sets alpha to the start value at once, then tweens the alpha property by name so its setter
    /// runs every frame.
    /// </summary>
    public void FadeInOutAnimation(bool isFadein, float time)
    {
        widgets = gameObject.GetComponentsInChildren<UIWidget>();
        alpha = isFadein?0:1;
		HOTween.To(this, time, new TweenParms().Prop("alpha", isFadein?1:0).Ease(EaseType.Linear));
    }

    private float _alpha = 1.0f;//  透過の値
    /// <summary>
    /// Each set rewrites the alpha of every child widget and keeps their RGB; the widget list is
    /// cached on first use.
    /// </summary>
    public float alpha
    {
        get { return _alpha; }
        set
        {
            _alpha = value;
            if (widgets == null)
                widgets = gameObject.GetComponentsInChildren<UIWidget>();

            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].color = new Color(widgets[i].color.r, widgets[i].color.g, widgets[i].color.b, _alpha);
            }
        }
    }


	public void SetMaintenanceTimeLabel( string text){
		_mainLabel.text = text;
	}

	private void UpdateMaintenInfo()
	{
		if( _maintenanceDto != null){
			DateTime start = CalcComponent.ChangeDateTimeJST(_maintenanceDto.GetStartUnixTime());
			DateTime end = CalcComponent.ChangeDateTimeJST( _maintenanceDto.GetEndUnixTime());
			
			// Hours and minutes are zero-padded, so 9:05 is shown as "09" and "05"; the month and
			// day are not padded.
			string endTime = string.Format(Localize.Get("MAINTENANCE_TIME_INFO"), start.Month, start.Day, string.Format("{0:D2}", start.Hour), string.Format("{0:D2}", start.Minute), 
			                               end.Month, end.Day, string.Format("{0:D2}", end.Hour), string.Format("{0:D2}", end.Minute));
			_mainLabel.text = endTime;
			_timePanel.SetActive(true);
		}else{
			// If the response failed and there is no data, the label and panel keep their previous
			// state.
			if( isResponseOK){ // メンテナンス情報は未取得　かつ　通信はＯＫ
				_timePanel.SetActive(false);
			}else{ // 通信はＮＧ
				
			}
		}
	}

	private void UpdateReConnectBtn()
	{
		if( _maintenanceDto != null){
			// Both bounds are inclusive: with start 1000 and end 2000, a time of 1500 or 2000
			// disables the button. If the fields fail to parse, both become 0, so any later time
			// leaves the button enabled.
			if( DataManager.GetNowUnixTime() >= _maintenanceDto.GetStartUnixTime() &&
			   DataManager.GetNowUnixTime() <= _maintenanceDto.GetEndUnixTime() ){
				_btnReConnectBackground.collider.enabled = false;
				_btnReConnectBackground.color = Color.grey;
				_btnReConnectLabel.color = Color.grey; 
			}else{
				_btnReConnectBackground.collider.enabled = true;
				_btnReConnectBackground.color = Color.white;
				_btnReConnectLabel.color = Color.white; 
			}
		}else{
			if( isResponseOK){ // メンテナンス情報は未取得　かつ　通信はＯＫ
				_btnReConnectBackground.collider.enabled = true;
				_btnReConnectBackground.color = Color.white;
				_btnReConnectLabel.color = Color.white; 
			}else{ // 通信はＮＧ
				
			}
		}
	}

	/// <summary>
	/// Sets isEnd to false so the window's closeEnd runs the retry action.
	/// </summary>
	void OnConnectButton()
	{
		SoundManager.PlaySE("Common", "tap");
		_maintenance.isEnd = false;
		_maintenance.SetFrontDammyHitArea( true);
		_maintenance.Close();
	}

	void OnTitleButton()
	{
		SoundManager.PlaySE("Common", "tap");
		// Closes straight away in the same case where InitTitleBtn shows the button; otherwise the
		// user must first confirm a warning.
		if( DataManager.GetQuestStatus() == null || DataManager.GetQuestResultStatus() != null){
			_maintenance.isEnd = true;
			_maintenance.SetFrontDammyHitArea( true);
			_maintenance.Close();
		}else{
			ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(this.gameObject);
			confirmWindow.gameObject.layer = 15;
			confirmWindow.MainText = GameDefine.GetLocalString( "maintenance_title_warning");
			// Closing is deferred to the confirm window's endAction, so the maintenance window
			// closes only after the dialog has closed.
			confirmWindow.AddButtonData( ConfirmWindow.ButtonData.ButtonType.YES, (ConfirmWindow cw) =>{
				cw.endAction = () => {
					_maintenance.isEnd = true;
					_maintenance.SetFrontDammyHitArea( true);
					_maintenance.Close();
				};
				cw.Close();
			}, 0.0f);
			confirmWindow.AddButtonData( ConfirmWindow.ButtonData.ButtonType.NO, (ConfirmWindow cw) =>{
				cw.Close();
			}, 0.0f);
			
			confirmWindow.Open();
		}
	}
	
	/// <summary>
	/// Runs a fetch until the DTO parses or the retries run out, and calls onComplete in both
	/// cases. isWaitForMaintenanceInfo blocks a second concurrent run.
	/// </summary>
	IEnumerator GetMaintenanceTimeData( Action onComplete = null)
	{
		if( isWaitForMaintenanceInfo){
			yield break;
		}
		
		isWaitForMaintenanceInfo = true;
		
		float currentTime = 0f;
		int currentRetryCount = 0;
		// Clearing the DTO first means a failed fetch leaves it null, not holding stale data.
		_maintenanceDto = null;
		while(_maintenanceDto == null)
		{
			// Frames spent without a network are not counted as retries.
			while(Application.internetReachability == NetworkReachability.NotReachable)
			{
				yield return 0;
			}
			string checkurl = GameDefine.APP_SERVER_DOMAIN + "mainte.json";
			Debug.Log ("Request URL = " + checkurl);
			
			var request = new HTTPRequest();
			request.SetURL(checkurl);
			request.Get();
            request.SetHeader("User-Agent", ASU.Bindings.ASFoundationGetUserAgent());

            var responseHandler = new HTTPResponseMemoryStreamHandler();
            // Disables caching so each poll sees the server's current file.
            responseHandler.SetCachePolicy(URLClient.CachePolicy.NoCacheNoStore);
            isResponseOK = false;
			
			using (var client = new HTTPClient(request, responseHandler))
			{
				client.ConnectionTimeout = requestTimeout;
				yield return StartCoroutine(client.WaitUntilDone());

				// A non-null response marks the exchange as OK even if the body is empty or does
				// not parse, so the null-DTO branches can tell a reachable server apart from a
				// failed one.
				if(client.Response != null){
					isResponseOK = true;
					string json = client.Response.ContentToString();
					
					if(string.IsNullOrEmpty(json) == false)
					{
						try{
							_maintenanceDto = JsonReader.Deserialize<MaintenanceDataDto>(json);
						}catch(Exception e) {
							_maintenanceDto = null;
							Debug.LogError(e.Message);
						}
					}
				}
			}
			
			// Each failure waits 1s; the fourth failure ends the fetch.
			if( _maintenanceDto == null){
				yield return new WaitForSeconds(1);
				currentTime += 1;
				
				++currentRetryCount;
				if( currentRetryCount > retryMaxCount){
					isWaitForMaintenanceInfo = false;
					if(onComplete != null) onComplete();
					yield break;
				}
			}
		}
		
		// On success, onComplete runs before the guard flag is cleared.
		if(onComplete != null) onComplete();
		isWaitForMaintenanceInfo = false;
	}
}
