/*
 * Placeholder display that registers under the EMPTY state with the parent HomeSceneManager and
 * only shows or hides itself during transitions.
 */
using UnityEngine;

// 空のダミーディスプレイ.
public class HomeEmptyDisplay : DisplayBase
{
	HomeSceneManager _manager;

	public override void OnStart()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>( this.gameObject );
		_manager.RegistDisplay( HomeSceneManager.DisplayState.EMPTY, this );

		// Starts hidden after registering, and stays hidden until the manager begins enabling it.
		SetActive(false);
	}

	/// <summary>
	/// 有効化処理開始.
	/// </summary>
	public override void OnEnableStart()
	{
		SetActive(true);
	}

	/// <summary>
	/// 有効化処理完了時.
	/// </summary>
	public override void OnEnableComplete()
	{
	}

	/// <summary>
	/// 無効化処理完了時.
	/// </summary>
	public override void OnDisableComplete()
	{
		// Hidden again only after the disable transition completes, so it stays visible while that
		// transition runs.
		SetActive(false);
	}
}
