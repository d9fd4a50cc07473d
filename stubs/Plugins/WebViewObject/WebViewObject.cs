// Stands in for gree/unity-webview's WebViewObject: no web view here; it records and logs the URL it is asked to show.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	/// <summary>最後に LoadURL された URL</summary>
	public string Url { get; private set; }

	public bool Visibility { get; private set; }

	/// <summary>callback はページの JavaScript からの呼び出し用。ページが無いので呼ばれない</summary>
	public void Init(Action<string> callback)
	{
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("WebViewObject.LoadURL: " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool visibility)
	{
		Visibility = visibility;
	}
}
