/*
 * A button whose label shows ON or OFF for whether its weather effect is playing.
 */
using UnityEngine;

/// <summary>
/// アセット確認ツールの天候エフェクトの切り替えボタン (再生中かをラベルに出す)
/// </summary>
public class AssetsCheckWeatherButton : UchihimeButtonBase
{
	[SerializeField]
	private UILabel _stateLabel;

	public void UpdateLabel(bool isPlaying)
	{
		_stateLabel.text = isPlaying ? "ON" : "OFF";
	}
}
