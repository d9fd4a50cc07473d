// Stand-in for Unity 4's UnityEngine (legacy Animation, AnimationState, AnimationClip): written from how src/ calls it. States keep time; nothing moves.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) => exists != null;
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>A blank clip lasts one second.</summary>
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation _owner;
		double _lastTick;
		bool _playing;
		float _time;

		internal AnimationState(Animation owner, string name, AnimationClip clip)
		{
			_owner = owner;
			this.name = name;
			this.clip = clip;
			wrapMode = clip.wrapMode;
		}

		public string name { get; set; }
		public AnimationClip clip { get; }
		public float length => clip.length;
		/// <summary>
		/// Setting speed does not bring time up to date first, so the new speed also scales the
		/// game time passed since the last read; Unity applies it only from then on.
		/// </summary>
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float weight { get; set; } = 1f;
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public bool enabled { get => _playing; set { Tick(); _playing = value; } }
		public float time { get { Tick(); return _time; } set { Tick(); _time = value; } }
		public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
		public void AddMixingTransform(Transform mix) { }

		WrapMode Mode => wrapMode != WrapMode.Default ? wrapMode : _owner.wrapMode;

		/// <summary>Advances by the game time passed since last asked; a Once clip stops at its end.</summary>
		void Tick()
		{
			double now = Time.s_time;
			if (_playing) _time += (float)(now - _lastTick) * speed;
			_lastTick = now;
			WrapMode m = Mode;
			if (_playing && m != WrapMode.Loop && m != WrapMode.PingPong && m != WrapMode.ClampForever && (speed >= 0f ? _time >= length : _time <= 0f))
			{
				_playing = false;
				_time = 0f;
			}
		}

		internal bool IsPlaying { get { Tick(); return _playing; } }
		/// <summary>
		/// Always rewinds (to the end at negative speed), even when the state is already playing;
		/// Unity's Play does not rewind an animation that is already playing.
		/// </summary>
		internal void Play() { Tick(); _playing = true; _time = speed < 0f ? length : 0f; }
		internal void Stop() { Tick(); _playing = false; _time = 0f; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		// clips as serialized (copied by Instantiate); states are made from them on demand
		List<AnimationClip> _clips = new List<AnimationClip>();
		List<string> _clipNames = new List<string>();
		Dictionary<string, AnimationState> _states;

		AnimationClip _clip;

		/// <summary>The default clip; a placeholder hands out a blank one.</summary>
		public AnimationClip clip
		{
			get
			{
				if (_clip == null && gameObject.IsPlaceholder) AddClip(new AnimationClip { name = name }, name);
				return _clip;
			}
			set => _clip = value;
		}
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new Dictionary<string, AnimationState>();
					for (int i = 0; i < _clips.Count; i++) _states[_clipNames[i]] = new AnimationState(this, _clipNames[i], _clips[i]);
				}
				return _states;
			}
		}

		/// <summary>The state of that name; a placeholder hands out a blank clip for any name.</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (name == null) return null;
				if (!States.TryGetValue(name, out AnimationState s) && gameObject.IsPlaceholder)
				{
					AddClip(new AnimationClip { name = name }, name);
					s = States[name];
				}
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			_clips.Add(clip);
			_clipNames.Add(newName);
			States[newName] = new AnimationState(this, newName, clip);
			if (_clip == null) _clip = clip;
		}
		public void RemoveClip(string clipName)
		{
			int i = _clipNames.IndexOf(clipName);
			if (i < 0) return;
			_clips.RemoveAt(i);
			_clipNames.RemoveAt(i);
			States.Remove(clipName);
		}
		public AnimationClip GetClip(string name) => this[name]?.clip;

		public bool isPlaying => States.Values.Any(s => s.IsPlaying);
		public bool IsPlaying(string name) => States.TryGetValue(name, out AnimationState s) && s.IsPlaying;

		public bool Play() => Play(PlayMode.StopSameLayer);
		public bool Play(PlayMode mode) => clip != null && Play(DefaultName(), mode);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in States.Values)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Stop();
			s.Play();
			return true;
		}
		/// <summary>
		/// No fade: the state starts at once and the others in its layer stop at once, where Unity
		/// fades over fadeLength, 0.3 seconds by default.
		/// </summary>
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			// The weight jumps to targetWeight at once; Unity moves it there over fadeLength.
			s.weight = targetWeight;
			if (!s.IsPlaying) s.Play();
		}
		public void Stop() { foreach (AnimationState s in States.Values) s.Stop(); }
		public void Stop(string name) { if (States.TryGetValue(name, out AnimationState s)) s.Stop(); }

		string DefaultName()
		{
			int i = _clips.IndexOf(clip);
			if (i >= 0) return _clipNames[i];
			AddClip(clip, clip.name);
			return clip.name;
		}

		public IEnumerator GetEnumerator() => States.Values.ToList().GetEnumerator();

		internal override void OnEngineEnable() { if (playAutomatically && clip != null) Play(); }
	}
}
