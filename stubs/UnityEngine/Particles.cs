// Stand-in for Unity 4's UnityEngine (ParticleSystem): written from how src/ calls it. Nothing is emitted; playback keeps time.
namespace UnityEngine
{
	/// <summary>
	/// A blank effect plays once: duration 1 s, lifetime 1 s, not looping (a prefab's real settings are unknown).
	/// </summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
		}

		double _playStart = -1, _stopTime = -1;

		public float duration { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;

		float Elapsed => _playStart < 0 ? 0f : (float)(Time.s_time - _playStart) * playbackSpeed;
		public bool isPlaying => _playStart >= 0 && _stopTime < 0 && (loop || Elapsed < startDelay + duration);
		public bool isStopped => !isPlaying;
		public int particleCount => IsAlive(false) && enableEmission ? 1 : 0;

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			_playStart = Time.s_time;
			_stopTime = -1;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() => Stop(true);
		public void Stop(bool withChildren)
		{
			if (isPlaying) _stopTime = Time.s_time;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}

		public bool IsAlive(bool withChildren)
		{
			bool alive = isPlaying;
			if (!alive && _playStart >= 0)
			{
				double end = _stopTime >= 0 ? _stopTime : _playStart + (startDelay + duration) / playbackSpeed;
				alive = Time.s_time < end + startLifetime / playbackSpeed;
			}
			if (!alive && withChildren)
				foreach (ParticleSystem p in Children()) alive |= p.IsAlive(false);
			return alive;
		}

		ParticleSystem[] Children()
		{
			var all = gameObject.GetComponentsInChildren<ParticleSystem>(true);
			return System.Array.FindAll(all, p => p != this);
		}

		internal override void OnEngineEnable() { if (playOnAwake) Play(false); }
	}
}
