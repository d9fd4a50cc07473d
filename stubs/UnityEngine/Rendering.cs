// Stand-in for Unity 4's UnityEngine (Camera, Renderer, Material, Shader, textures, Mesh, Gizmos): written from how src/ calls it. Nothing is drawn.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera[] cams = allCameras;
				return cams.FirstOrDefault(c => c.CompareTag("MainCamera"));
			}
		}
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray();

		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		/// <summary>
		/// The ratio is taken once from the screen when the camera is made, and rect is ignored; in
		/// Unity the aspect follows the camera's viewport size until it is set by hand.
		/// </summary>
		public float aspect { get; set; } = (float)Screen.width / Screen.height;

		// A simple orthographic mapping: the view is 2*orthographicSize high around the camera's position.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = orthographicSize * 2f, w = h * aspect;
			return new Vector3(l.x / w + 0.5f, l.y / h + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographicSize * 2f, w = h * aspect;
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * w, (v.y - 0.5f) * h, v.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		/// <summary>
		/// The ray starts on the camera's own plane (local z of 0), while Unity starts it on the
		/// near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.forward);
	}

	public class Renderer : Component
	{
		Material[] _shared = new Material[0];
		Material[] _instances;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get => _shared.FirstOrDefault(); set { _shared = new[] { value }; _instances = null; } }
		public Material[] sharedMaterials { get => _shared; set { _shared = value ?? new Material[0]; _instances = null; } }
		/// <summary>This renderer's own copies of its materials (a blank one if it has none).</summary>
		public Material[] materials
		{
			get
			{
				if (_instances == null)
				{
					_instances = _shared.Length == 0 ? new[] { new Material((Shader)null) } : _shared.Select(m => m == null ? null : new Material(m)).ToArray();
					_shared = _instances;
				}
				return _instances;
			}
			set => _shared = _instances = value;
		}
		public Material material { get => materials[0]; set => materials = new[] { value }; }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Here mesh hands back the shared mesh itself and makes a new one only when none is set;
		/// Unity's mesh instead gives this filter its own copy of the shared mesh the first time it
		/// is read.
		/// </summary>
		public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			// Any non-empty name yields a shader, kept once per name, so Find never reports a
			// missing shader; Unity returns null for a name it does not know.
			if (!s_shaders.TryGetValue(name, out Shader s) || s == null) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; CopyPropertiesFromMaterial(source); }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

		T Get<T>(string key, T fallback) => _props.TryGetValue(key, out object v) && v is T t ? t : fallback;
		/// <summary>
		/// True for every name, whatever the shader, while Unity answers from the shader's
		/// properties.
		/// </summary>
		public bool HasProperty(string propertyName) => true;
		public void SetColor(string propertyName, Color color) => _props[propertyName] = color;
		public void SetVector(string propertyName, Vector4 vector) => _props[propertyName] = vector;
		public void SetTexture(string propertyName, Texture texture) => _props[propertyName] = texture;
		public Texture GetTexture(string propertyName) => Get<Texture>(propertyName, null);
		public void SetTextureOffset(string propertyName, Vector2 offset) => _props[propertyName + "_ST.offset"] = offset;
		public Vector2 GetTextureOffset(string propertyName) => Get(propertyName + "_ST.offset", Vector2.zero);
		public void SetTextureScale(string propertyName, Vector2 scale) => _props[propertyName + "_ST.scale"] = scale;
		public Vector2 GetTextureScale(string propertyName) => Get(propertyName + "_ST.scale", Vector2.one);
		public void CopyPropertiesFromMaterial(Material mat) { foreach (var kv in mat._props) _props[kv.Key] = kv.Value; }
	}

	public class Texture : Object
	{
		internal int _width, _height;
		public virtual int width { get => _width; set => _width = value; }
		public virtual int height { get => _height; set => _height = value; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public int anisoLevel { get; set; } = 1;
	}

	public sealed class Texture2D : Texture
	{
		Color32[] _pixels;
		byte[] _encoded;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			_width = width;
			_height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		Color32[] Pixels => _pixels != null && _pixels.Length == _width * _height ? _pixels : _pixels = new Color32[_width * _height];

		public void Apply() { }
		/// <summary>
		/// ReadPixels leaves the pixels untouched here, while Unity copies them from the active
		/// render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		/// <summary>Keeps the bytes; the size comes from a PNG header (JPEG and others keep the current size).</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			_encoded = data;
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			// The pixels are cleared rather than decoded, so after loading they all read as zero;
			// Unity fills them from the image.
			_pixels = null;
			return true;
		}

		/// <summary>The loaded bytes if untouched since LoadImage, else a real PNG of the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			if (_encoded != null && _encoded.Length > 3 && _encoded[1] == 'P') return _encoded;
			var raw = new MemoryStream();
			Color32[] px = Pixels;
			for (int y = _height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < _width; x++) { Color32 c = px[y * _width + x]; raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
			}
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			Png.BigEndian(ihdr, 0, _width); Png.BigEndian(ihdr, 4, _height);
			ihdr[8] = 8; ihdr[9] = 6;
			Png.Chunk(png, "IHDR", ihdr);
			Png.Chunk(png, "IDAT", idat.ToArray());
			Png.Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static class Png
		{
			static readonly uint[] s_crc = Enumerable.Range(0, 256).Select(n =>
			{
				uint c = (uint)n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				return c;
			}).ToArray();

			internal static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

			internal static void Chunk(Stream s, string type, byte[] data)
			{
				var head = new byte[8];
				BigEndian(head, 0, data.Length);
				for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
				s.Write(head, 0, 8);
				s.Write(data, 0, data.Length);
				uint crc = 0xFFFFFFFFu;
				foreach (byte b in head.Skip(4).Concat(data)) crc = s_crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
				var tail = new byte[4];
				BigEndian(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
				s.Write(tail, 0, 4);
			}
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			_width = width;
			_height = height;
			this.depth = depth;
			this.format = format;
		}
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public void Release() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Blit copies nothing here; Unity draws the source into dest.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
