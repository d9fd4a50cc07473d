/*
 * Counts frames on every Update and, about every half second of real time, writes the average
 * frame rate and the target frame rate to the GUIText on this same GameObject.
 */
using UnityEngine;

public class DebugInfomation : MonoBehaviour
{
	private const  float INTERVAL			= 0.5f;
	private float	oldTime				= 0;
	private int		frame				= 0;
	private float	frameRate			= 0;

	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		DebugDisp ();
	}

	private void DebugDisp ()
	{
		frame++;
		float delta_time = Time.realtimeSinceStartup - oldTime;
		if (delta_time >= INTERVAL) {
			//設置せねば、更新もへったくりもあらへん。
			GUIText  guiTxt = gameObject.GetComponent<GUIText>();
			guiTxt.text 	= "";

			// The average uses the real elapsed time, so 31 frames over 0.52 s gives about 59.62
			// fps.
			frameRate 		= frame/delta_time;
			oldTime 		= Time.realtimeSinceStartup;
			frame 			= 0;
		
			guiTxt.text 	+= string.Format("fps {0:F2}/{1:D}\n", frameRate, Application.targetFrameRate);
		}
	}
}
