using System;

/// <summary>
/// 状態関数にシグナルを送る簡易ステートマシン
/// </summary>
public class FSMSupport
{
	/// <summary>
	/// 状態に入った時のシグナル
	/// </summary>
	public const int ENTRY_SIGNAL = 0;

	/// <summary>
	/// ENTRY_SIGNALの別名
	/// </summary>
	public const int SIGNAL_INIT = ENTRY_SIGNAL;

	private Action<int> _state;

	/// <summary>
	/// 状態を変えてENTRY_SIGNALを送る(nullで停止)
	/// </summary>
	public void ChangeState(Action<int> state)
	{
		_state = state;
		if (_state != null)
		{
			_state(ENTRY_SIGNAL);
		}
	}

	/// <summary>
	/// 今の状態にシグナルを送る
	/// </summary>
	public void Dispatch(int signal)
	{
		if (_state != null)
		{
			_state(signal);
		}
	}
}
