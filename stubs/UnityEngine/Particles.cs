// Stand-in for Unity 4's UnityEngine (ParticleSystem): written from how src/ calls it. Nothing is emitted; playback keeps time.
namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	/// <summary>
	/// A blank effect plays once: duration 1 s, lifetime 1 s, not looping (a prefab's real settings are unknown).
	/// </summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get; set; }
			public float rotation { get; set; }
			public float angularVelocity { get; set; }
			public Color32 color { get; set; }
			public float randomValue { get; set; }
		}

		double _playStart = -1, _stopTime = -1;
		bool _paused;

		public float duration { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float gravityModifier { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public int maxParticles { get; set; } = 1000;
		public int randomSeed { get; set; }
		public ParticleSystemSimulationSpace simulationSpace { get; set; }

		float Elapsed => _playStart < 0 ? 0f : (float)(Time.s_time - _playStart) * playbackSpeed;
		public float time { get => Elapsed - startDelay; set => _playStart = Time.s_time - (value + startDelay) / playbackSpeed; }
		public bool isPlaying => _playStart >= 0 && _stopTime < 0 && !_paused && (loop || Elapsed < startDelay + duration);
		public bool isPaused => _paused;
		public bool isStopped => !isPlaying && !_paused;
		public int particleCount => IsAlive(false) && enableEmission ? 1 : 0;

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			_playStart = Time.s_time;
			_stopTime = -1;
			_paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() => Stop(true);
		public void Stop(bool withChildren)
		{
			if (isPlaying) _stopTime = Time.s_time;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		public void Pause() => Pause(true);
		public void Pause(bool withChildren)
		{
			_paused = true;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false);
		}
		public void Clear() => Clear(true);
		public void Clear(bool withChildren)
		{
			if (!isPlaying) _playStart = _stopTime = -1;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Clear(false);
		}
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		public void Emit(int count) { }
		public int GetParticles(Particle[] particles) => 0;
		public void SetParticles(Particle[] particles, int size) { }

		/// <summary>Playing, or its last particles still living (a lifetime after the end or a Stop).</summary>
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren)
		{
			bool alive = isPlaying || _paused;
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
