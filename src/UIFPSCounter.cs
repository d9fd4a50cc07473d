/*
 * Adds a UILabel to its own GameObject at Start. Every CHECK_INTERVAL frames, it rewrites the
 * label with the average frame rate over those frames and the current network reachability.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Extend/FPS Counter")]
public class UIFPSCounter : MonoBehaviour
{
	public int CHECK_INTERVAL = 10;
	public Color FONT_COLOR = Color.magenta;
	public UIFont	_fontAtlas;

	private UILabel _label;
	private int _fcount = 0;
	private float _startTime = 0;

	void Start()
	{
		_label = gameObject.AddComponent<UILabel>();
		_label.font = _fontAtlas;
		_label.color = FONT_COLOR;
		_label.pivot = UIWidget.Pivot.Left;
		transform.localScale = new Vector3( 28, 28, 1 );
	}

	void Update()
	{
		_fcount++;
		if( _fcount == CHECK_INTERVAL )
		{
			// Uses real time, so time scaling does not affect it; for example, 10 frames in 0.25 s
			// shows 40.00. The first reading covers all the time since startup, because _startTime
			// begins at 0.
			float fps = CHECK_INTERVAL / ( Time.realtimeSinceStartup - _startTime );

			string internet = string.Empty;
			switch (Application.internetReachability)
			{
				case NetworkReachability.NotReachable:
					internet = "NoNetwork";
					break;
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					internet = "3G";
					break;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					internet = "Wifi";
					break;
			}

			_label.text = "fps: " + fps.ToString( "F2" ) + System.Environment.NewLine + "Internet: " + internet;
			_fcount = 0;
			_startTime = Time.realtimeSinceStartup;
		}
	}
}
