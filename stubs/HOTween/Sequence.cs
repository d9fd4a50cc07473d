// Stands in for HOTween 1's Sequence (written from how src/ calls it): tweens, intervals and callbacks on one timeline.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		/// <summary>時間 start に置いたトゥイーンかコールバック</summary>
		class Item
		{
			internal float start;
			internal ABSTweenComponent tween;
			internal Action callback;
			internal bool called;
		}

		readonly List<Item> _items = new List<Item>();
		/// <summary>前に描いたときのシーケンス内の時間</summary>
		float _lastTime;

		/// <summary>作ったときは止まっている (Play で動く)</summary>
		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms p_parms)
		{
			SetParms(p_parms);
			_paused = true;
			HOTween.Add(this);
		}

		public void Append(ABSTweenComponent p_twMember)
		{
			Insert(_duration, p_twMember);
		}

		public float AppendInterval(float p_duration)
		{
			_duration += p_duration;
			return _duration;
		}

		[OverloadResolutionPriority(1)]
		public void AppendCallback(TweenDelegate.TweenCallback p_callback)
		{
			_items.Add(new Item { start = _duration, callback = () => p_callback() });
		}

		public void AppendCallback(TweenDelegate.TweenCallbackWParms p_callback, params object[] p_callbackParms)
		{
			_items.Add(new Item { start = _duration, callback = () => p_callback(new TweenEvent(p_callbackParms)) });
		}

		public void Insert(float p_time, ABSTweenComponent p_twMember)
		{
			HOTween.Remove(p_twMember);
			p_twMember._sequenced = true;
			_items.Add(new Item { start = p_time, tween = p_twMember });
			float span = p_twMember.FullDuration;
			_duration = Math.Max(_duration, p_time + (float.IsInfinity(span) ? p_twMember.duration : span));
		}

		/// <summary>中身を消して空にする</summary>
		public void Clear()
		{
			OnKilled();
			_items.Clear();
			_duration = 0f;
			_lastTime = 0f;
		}

		internal override void Startup()
		{
		}

		internal override void Render(float elapsed, bool backwards)
		{
			float time = backwards ? _duration - elapsed : elapsed;
			if (time < _lastTime)
			{
				// 戻るときは後ろから開始の姿に戻す
				for (int i = _items.Count - 1; i >= 0; i--)
				{
					Item item = _items[i];
					if (item.start > time || time <= 0f)
					{
						item.called = false;
						if (item.tween != null && item.tween._started)
						{
							item.tween.GoTo(0f);
						}
					}
				}
			}
			_lastTime = time;
			foreach (Item item in _items.ToArray())
			{
				if (item.start > time || _killed)
				{
					continue;
				}
				if (item.tween != null)
				{
					item.tween.GoTo(time - item.start);
				}
				else if (!item.called)
				{
					item.called = true;
					item.callback();
				}
			}
		}

		internal override bool HasTarget(object target)
		{
			return _items.Exists(item => item.tween != null && !item.tween._killed && item.tween.HasTarget(target));
		}

		internal override void OnKilled()
		{
			foreach (Item item in _items)
			{
				item.tween?.Kill();
			}
		}
	}
}
