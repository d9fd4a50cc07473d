/*
 * Runs queued actions one at a time; each action receives the task and ends by calling Success or
 * Fail. ContinueWithTask queues an action and starts it at once when nothing is running and
 * nothing has failed. Success starts the next action, and when the queue empties, or Fail clears
 * it, the stored OnComplete callback runs once. If OnComplete is set while no action is running,
 * it runs immediately.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 非同期処理を順につなぐタスク
/// 各処理は Success() か Fail() を呼んで終わる。Fail() で残りの処理は行わない
/// </summary>
public class Task
{
	private Queue<Action<Task>> _actions = new Queue<Action<Task>>();
	private Action<Task> _onComplete;
	private bool _running;
	private bool _failed;

	/// <summary>
	/// 最初の処理を開始する
	/// </summary>
	public static Task StartNew(Action<Task> action)
	{
		return new Task().ContinueWithTask(action);
	}

	/// <summary>
	/// 前の処理が成功したら行う処理を追加する
	/// </summary>
	public Task ContinueWithTask(Action<Task> action)
	{
		_actions.Enqueue(action);
		if (!_running && !_failed)
		{
			// An action that calls Success synchronously makes Next run the rest of the queue
			// within this call.
			Next();
		}
		return this;
	}

	/// <summary>
	/// 全て成功したか途中で失敗したときに呼ぶ処理
	/// </summary>
	public void OnComplete(Action<Task> action)
	{
		_onComplete = action;
		if (!_running)
		{
			Complete();
		}
	}

	public void Success()
	{
		_running = false;
		Next();
	}

	public void Fail()
	{
		_running = false;
		_failed = true;
		_actions.Clear();
		Complete();
	}

	private void Next()
	{
		if (_actions.Count == 0)
		{
			Complete();
			return;
		}
		_running = true;
		_actions.Dequeue()(this);
	}

	private void Complete()
	{
		if (_onComplete != null)
		{
			Action<Task> action = _onComplete;
			// Cleared before the call, so a nested Success or Fail inside the callback can't run
			// it a second time.
			_onComplete = null;
			action(this);
		}
	}
}
