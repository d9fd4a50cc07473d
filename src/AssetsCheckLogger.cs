/*
 * Shows a short scrolling log on this object's child UILabels, with the newest line in slot 0.
 * Start gathers the labels in child order, and Log pushes each line down a slot and drops the
 * last.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetsCheckLogger : MonoBehaviour {

	public enum AssetsCheckLogType {
		Normal,
		Success,
		Warning,
		Error,
	}

	[SerializeField]
	static private List<UILabel> logLabel;
	
	private void Start() {
		logLabel = new List<UILabel>();

		foreach(Transform t in transform) {
			UILabel label = t.GetComponent<UILabel>();
			logLabel.Add(label);
		}
	}

	/// <summary>
	/// Needs Start to have filled logLabel with at least one label first.
	/// </summary>
	static public void Log(string log, AssetsCheckLogType type = AssetsCheckLogType.Normal) {
		// Copies from the bottom up, so no line is overwritten before it moves down.
		for(int i = logLabel.Count - 1; i > 0; i--) {
			logLabel[i].text  = logLabel[i - 1].text;
			logLabel[i].color = logLabel[i - 1].color;
		}

		switch(type) {
		case AssetsCheckLogType.Normal:
			logLabel[0].color = Color.white;
			break;
		case AssetsCheckLogType.Success:
			logLabel[0].color = Color.green;
			break;
		case AssetsCheckLogType.Warning:
			logLabel[0].color = Color.yellow;
			break;
		case AssetsCheckLogType.Error:
			logLabel[0].color = Color.red;
			break;
		}
		logLabel[0].text = log;
	}

}
