/*
 * Keeps one persistent debug manager that stacks pop-up message windows, keeps a rolling rich-text
 * log and records named event buttons. The Instance getter builds a GameObject on demand. Awake
 * keeps the first manager across scene loads and destroys later duplicates. Every static entry
 * point goes through Instance, so calling one creates the manager if none exists. Awake switches
 * IsDrawDebugInfo and IsInGameLog off, so message boxes and text are dropped until something sets
 * them back to true.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

//	---------------------------------
/// <summary>
/// デバッグ用、
/// タイトル以外の場所にDebugManager.BasePrefabをセットすれば
/// 自動生成。
/// </summary>
public class DebugManager : MonoBehaviour
{
	//	---------------
	[System.Serializable]
	public class DebugData
	{
		/// <summary>
		/// Setting MessageBox to false makes DrawDebugMessageBox return without creating a window.
		/// </summary>
		public bool MessageBox;
		public bool Text;
		public bool TextArea = true;
		public bool Button = true;
	}
	[SerializeField]private DebugData DebugStyle = new DebugData(); 
	public static bool IsDevelopPanel;

	public bool IsDrawDebugInfo = true;

	public enum ButtonPosition
	{
		RIGHT,
		LEFT,
	}
	public ButtonPosition buttonPosition = ButtonPosition.LEFT;

	/// <summary>
	/// AddComponent runs Awake right away, and that Awake registers the new component as _instance.
	/// </summary>
	public static DebugManager Instance {
		get {
			if (_instance == null) {
				var obj = new GameObject ("DebugManager");
				_instance = obj.AddComponent<DebugManager>();
			}
			return _instance;
		}
	}

    public bool IsInGameLog = true;

	public GameObject ParentDirectoryObject;
	public static bool DebugVisible = true;

	private GameObject[] _debugMessageList;

	private StringBuilder _debugString;

	private static DebugManager _instance;
	protected bool _awake = false;
	private Vector2 _eventScrollPos;

	private class EventData {
		public EventData(string title, GameObject target, string functionName, object obj) {
			this.title = title;
			this.target = target;
			this.functionName = functionName;
			this.obj = obj;
		}

		public string title { get; private set; }
		public GameObject target { get; private set; }
		public string functionName { get; private set; }
		public object obj { get; private set; }
	}

	private List<EventData> _eventList;

	private GUIStyle _guiStyle;

    private void Awake()
    {
        // These are reset before the duplicate guard, so any later copy also gets them switched
        // off before it is destroyed.
        IsDrawDebugInfo = false;
        IsInGameLog = false;
		if(_awake)
		{
			return;
		}
		
		_awake = true;
		
		DontDestroyOnLoad(gameObject);

		_guiStyle = SetupDebugTextGUIStyle();

		// A second manager, for example one placed in a newly loaded scene, removes itself so the
		// first one stays.
		if (_instance != null) {
			Destroy (gameObject);
			return;
		}

		_instance = this;	

		_eventList = new List<EventData>();

		//必要に応じてBoxを用意
		_debugMessageList = new GameObject[]{
			null,
			null,
			null,
			null,
			null,
			null,
			null,
			null,
		};

		_debugString = new StringBuilder( "" );
    }
	
	// Use this for initialization
	void Start () {
		if (ParentDirectoryObject == null) {
			ParentDirectoryObject = gameObject;
		}
	}

	public virtual void OnDestroy() {
		if (_instance == this) {
			_instance = null;
			// Only the registered instance destroys the message windows it created.
			foreach(var o in _debugMessageList)
			{
				DestroyImmediate( o, false );
			}
		}
	}

	private void Update() {

        // Copied every frame, so changes to IsInGameLog reach InGameLogUtility within one frame.
        InGameLogUtility.IsDebug = IsInGameLog;

	}

	public static void DrawDebugMessageBox( string msg, float interval = 1f )
	{
		if (!Instance.DebugStyle.MessageBox || !Instance.IsDrawDebugInfo) {
			return;
		}
		if (Instance.ParentDirectoryObject == null) {
			//ルート階層が設定されていない。
			return;
		}

		int index = 0;
		// Looks for the first of 8 free slots. Unity's equality reports a destroyed window as
		// null, so that slot can be reused.
		for ( index = 0; index < 8; index++ )
		{
			if ( Instance._debugMessageList[index] == null )
			{
				break;
			}
		}
		
		if ( index >= 8 )
		{
			//必要数に達した
			return;
		}

        var obj = (GameObject)GameObject.Instantiate(Resources.Load("Shared/Debug/DebugMessage"));

        const float initPosY = 430;
		const float diffPosY = 100;
		Instance._debugMessageList[index] = obj;

		obj.transform.parent = Instance.ParentDirectoryObject.transform;
		// Windows stack downward from y 430 in steps of 100. For example, slot 2 sits at 430 - 200
		// = 230.
		obj.transform.localPosition = new Vector3 (161, initPosY - (diffPosY * index), -40);
		obj.transform.localScale = Vector3.one;
		
        obj.GetComponent<DebugMessageWindow>().SetMessage(msg, interval);
	}

	public static void AddDebugText( string msg )
	{
        if (!Application.isPlaying) return;

        if (Instance.IsDrawDebugInfo)
        {
            Instance._debugString.Append("<color=black>" + msg + "</color>\n");
        }

        // Counts appended lines. From the 31st line on, each append cuts everything up to the
        // first newline, so the log keeps the latest 30 lines.
        if (Instance.IsDrawDebugInfo) count++;
        if(Instance.IsDrawDebugInfo && count>30)
        Instance._debugString.Remove(0, Instance._debugString.ToString().IndexOf("\n") + 1);
	}

    private static int count;

    public static void ResetDebugText()
    {
        // Empties the log and resets the line count, so trimming starts again at 30.
        Instance._debugString.Remove(0, Instance._debugString.ToString().Length);
        count = 0;
    }

	private GUIStyle SetupDebugTextGUIStyle()
	{
		var style = new GUIStyle();
		style.fontSize = 15;
		style.richText = true;
		style.wordWrap = true;

		return style;
	}

	public static void AddEventButton(string title, GameObject target, string functionName) {
		Instance._AddEventButton(title, target, functionName, null);
	}

	/// <summary>
	/// The extra object is stored with the target and function name in one EventData entry.
	/// </summary>
	public static void AddEventButton(string title, GameObject target, string functionName, object obj) {
		Instance._AddEventButton(title, target, functionName, obj);
	}

	private void _AddEventButton(string title, GameObject target, string functionName, object obj) {
		_eventList.Add(new EventData(title, target, functionName, obj));
	}
}
