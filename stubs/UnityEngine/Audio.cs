// Stand-in for Unity 4's UnityEngine (AudioClip, AudioSource, AudioListener): written from how src/ calls it. Nothing is heard; playback keeps time.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>A blank clip lasts one second.</summary>
		public float length { get; set; } = 1f;
		public int frequency => 44100;
		public int channels => 2;
		public int samples => (int)(length * frequency);
		public bool isReadyToPlay => true;
	}

	public class AudioSource : Behaviour
	{
		double _playStart = -1;
		float _startOffset;
		bool _paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public bool ignoreListenerVolume { get; set; }

		float Elapsed => _playStart < 0 ? 0f : _startOffset + (float)(Time.s_unscaled - _playStart) * pitch;
		public bool isPlaying => _playStart >= 0 && !_paused && clip != null && (loop || Elapsed < clip.length);
		public float time
		{
			get => clip == null || _playStart < 0 ? 0f : loop ? Elapsed % clip.length : Mathf.Min(Elapsed, clip.length);
			set { _startOffset = value; if (_playStart >= 0) _playStart = Time.s_unscaled; }
		}

		public void Play() { _playStart = Time.s_unscaled; _startOffset = 0f; _paused = false; }
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) => Play();
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { _playStart = -1; _paused = false; }
		public void Pause() { if (_playStart >= 0 && !_paused) { _startOffset = Elapsed; _paused = true; } }
		public void UnPause() { if (_paused) { _playStart = Time.s_unscaled; _paused = false; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

		internal override void OnEngineEnable() { if (playOnAwake && clip != null) Play(); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
