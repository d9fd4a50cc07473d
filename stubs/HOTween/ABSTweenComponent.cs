// Stands in for HOTween 1's ABSTweenComponent: the timeline, loops, callbacks and controls Tweener and Sequence share.
using System;
using System.Collections;

namespace Holoville.HOTween
{
	public abstract class ABSTweenComponent
	{
		internal float _delay;
		internal float _duration;
		internal Action _onStart;
		internal Action _onUpdate;
		internal Action _onStepComplete;
		internal Action _onComplete;
		/// <summary>Sequence の中にあるときは Sequence が時間を進める</summary>
		internal bool _sequenced;
		internal bool _killed;
		internal bool _paused;
		internal bool _started;
		/// <summary>終わったら HOTween から外す</summary>
		internal bool _autoKill = true;
		bool _complete;
		/// <summary>遅延を含む開始からの時間</summary>
		float _time;
		float _elapsed;
		int _loop;

		public int loops { get; set; } = 1;
		public LoopType loopType { get; set; }
		public float timeScale { get; set; } = 1f;
		public float duration { get { return _duration; } }
		public float elapsed { get { return _elapsed; } }
		public bool isComplete { get { return _complete; } }

		public float position
		{
			get { return Math.Max(0f, _time - _delay); }
			set { GoTo(value + _delay); }
		}

		/// <summary>遅延とループを含めた長さ (無限ループは無限)</summary>
		internal float FullDuration
		{
			get { return loops < 0 && _duration > 0f ? float.PositiveInfinity : _delay + _duration * Math.Max(loops, 1); }
		}

		internal void SetParms<T>(ABSTweenComponentParms<T> parms) where T : ABSTweenComponentParms<T>
		{
			loops = parms.loops;
			loopType = parms.loopType;
			_onStart = parms.onStart;
			_onComplete = parms.onComplete;
			_autoKill = parms.autoKill;
		}

		public void Play()
		{
			_paused = false;
		}

		public void PlayForward()
		{
			// Only clears the pause flag, the same as Play, because this stub keeps no play
			// direction; in HOTween, PlayForward also turns a tween that was playing backwards
			// round to play forward.
			_paused = false;
		}

		public void Pause()
		{
			_paused = true;
		}

		/// <summary>はじめに戻して再生する</summary>
		public void Restart()
		{
			if (_killed)
			{
				return;
			}
			HOTween.Remove(this);
			HOTween.Add(this);
			GoTo(0f);
			Play();
		}

		public void Kill()
		{
			if (_killed)
			{
				return;
			}
			_killed = true;
			HOTween.Remove(this);
			OnKilled();
		}

		public void Complete()
		{
			if (!_killed && loops >= 0)
			{
				GoTo(FullDuration);
			}
		}

		public void GoToAndPlay(float p_time, bool p_skipDelay)
		{
			GoTo(p_skipDelay ? p_time + _delay : p_time);
			Play();
		}

		/// <summary>終わるか消されるまで待つ (StartCoroutine に渡す)</summary>
		public IEnumerator WaitForCompletion()
		{
			while (!_complete && !_killed)
			{
				yield return null;
			}
		}

		internal void Update(float deltaTime)
		{
			if (!_paused && !_killed && !_complete)
			{
				GoTo(_time + deltaTime * timeScale);
			}
		}

		/// <summary>開始から t 秒の位置へ動かし、その間のコールバックを呼ぶ</summary>
		internal void GoTo(float t)
		{
			if (_killed)
			{
				return;
			}
			float full = FullDuration;
			t = Math.Clamp(t, 0f, full);
			if (_started && t == _time)
			{
				return;
			}
			_time = t;
			if (t < _delay)
			{
				if (_started)
				{
					Render(0f, false);
				}
				_complete = false;
				return;
			}
			if (!_started)
			{
				_started = true;
				Startup();
				if (_killed)
				{
					return;
				}
				_onStart?.Invoke();
			}
			bool complete = t >= full;
			int lastLoop = loops < 0 ? int.MaxValue : Math.Max(loops, 1) - 1;
			int loop = _duration > 0f ? (int)Math.Min((t - _delay) / _duration, lastLoop) : loops < 0 ? 0 : lastLoop;
			_elapsed = complete ? _duration : t - _delay - loop * _duration;
			Render(_elapsed, loop % 2 == 1 && loopType != LoopType.Restart);
			if (_killed)
			{
				return;
			}
			_onUpdate?.Invoke();
			if (loop > _loop && !complete)
			{
				_onStepComplete?.Invoke();
			}
			_loop = loop;
			if (complete && !_complete)
			{
				_complete = true;
				if (!_sequenced && _autoKill)
				{
					HOTween.Remove(this);
				}
				_onStepComplete?.Invoke();
				_onComplete?.Invoke();
			}
			else if (!complete)
			{
				_complete = false;
			}
		}

		/// <summary>はじめて動くときに開始値を読む</summary>
		internal abstract void Startup();

		/// <summary>ループ内の時間 elapsed の姿にする (backwards は Yoyo の戻り)</summary>
		internal abstract void Render(float elapsed, bool backwards);

		internal abstract bool HasTarget(object target);

		internal virtual void OnKilled()
		{
		}
	}
}
