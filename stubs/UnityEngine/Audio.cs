// Stand-in for Unity 4's UnityEngine (AudioClip, AudioSource): written from how src/ calls it. Nothing is heard; playback keeps time.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>A blank clip lasts one second.</summary>
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		double _playStart = -1;
		float _startOffset;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;

		float Elapsed => _playStart < 0 ? 0f : _startOffset + (float)(Time.s_unscaled - _playStart) * pitch;
		public bool isPlaying => _playStart >= 0 && clip != null && (loop || Elapsed < clip.length);
		public float time
		{
			get => clip == null || _playStart < 0 ? 0f : loop ? Elapsed % clip.length : Mathf.Min(Elapsed, clip.length);
			set { _startOffset = value; if (_playStart >= 0) _playStart = Time.s_unscaled; }
		}

		public void Play() { _playStart = Time.s_unscaled; _startOffset = 0f; }
		public void Stop() { _playStart = -1; }

		internal override void OnEngineEnable() { if (playOnAwake && clip != null) Play(); }
	}
}
