// Stand-in for Unity 4's UnityEngine (Camera, Renderer, Material, Shader, textures, Mesh, Font, Gizmos): written from how src/ calls it. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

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
		public static Camera current => main;
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray();
		public static int allCamerasCount => allCameras.Length;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		public float pixelWidth => pixelRect.width;
		public float pixelHeight => pixelRect.height;
		public float aspect { get; set; } = (float)Screen.width / Screen.height;
		public RenderTexture targetTexture { get; set; }
		public bool useOcclusionCulling { get; set; } = true;
		public void Render() { }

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
		public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.forward);
		public Ray ViewportPointToRay(Vector3 v) => new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, 0f)), transform.forward);
	}

	public class Renderer : Component
	{
		Material[] _shared = new Material[0];
		Material[] _instances;

		public bool enabled { get; set; } = true;
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);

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
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class ParticleSystemRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get => colors.Select(c => (Color32)c).ToArray(); set => colors = value.Select(c => (Color)c).ToArray(); }
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount => vertices.Length;
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }
		public void SetTriangles(int[] triangles, int submesh) => this.triangles = triangles;
		public int[] GetTriangles(int submesh) => triangles;
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void Clear(bool keepVertexLayout) => Clear();
		public void MarkDynamic() { }
		public void Optimize() { }
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = default; return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (!s_shaders.TryGetValue(name, out Shader s) || s == null) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static void WarmupAllShaders() { }
		public static int PropertyToID(string name) => name.GetHashCode();
		public static int globalMaximumLOD { get; set; }
		public bool isSupported => true;
		public int maximumLOD { get; set; }
		public int renderQueue => 2000;
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; CopyPropertiesFromMaterial(source); }
		public Material(string contents) { name = "Material"; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public int passCount => 1;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

		T Get<T>(string key, T fallback) => _props.TryGetValue(key, out object v) && v is T t ? t : fallback;
		public bool HasProperty(string propertyName) => true;
		public void SetColor(string propertyName, Color color) => _props[propertyName] = color;
		public Color GetColor(string propertyName) => Get(propertyName, Color.white);
		public void SetFloat(string propertyName, float value) => _props[propertyName] = value;
		public float GetFloat(string propertyName) => Get(propertyName, 0f);
		public void SetInt(string propertyName, int value) => _props[propertyName] = (float)value;
		public int GetInt(string propertyName) => (int)GetFloat(propertyName);
		public void SetVector(string propertyName, Vector4 vector) => _props[propertyName] = vector;
		public Vector4 GetVector(string propertyName) => Get(propertyName, Vector4.zero);
		public void SetTexture(string propertyName, Texture texture) => _props[propertyName] = texture;
		public Texture GetTexture(string propertyName) => Get<Texture>(propertyName, null);
		public void SetTextureOffset(string propertyName, Vector2 offset) => _props[propertyName + "_ST.offset"] = offset;
		public Vector2 GetTextureOffset(string propertyName) => Get(propertyName + "_ST.offset", Vector2.zero);
		public void SetTextureScale(string propertyName, Vector2 scale) => _props[propertyName + "_ST.scale"] = scale;
		public Vector2 GetTextureScale(string propertyName) => Get(propertyName + "_ST.scale", Vector2.one);
		public void CopyPropertiesFromMaterial(Material mat) { foreach (var kv in mat._props) _props[kv.Key] = kv.Value; }
		public bool SetPass(int pass) => true;
	}

	public class Texture : Object
	{
		internal int _width, _height;
		public virtual int width { get => _width; set => _width = value; }
		public virtual int height { get => _height; set => _height = value; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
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
		public int mipmapCount => 1;

		Color32[] Pixels => _pixels != null && _pixels.Length == _width * _height ? _pixels : _pixels = new Color32[_width * _height];

		public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, _height - 1) * _width + Mathf.Clamp(x, 0, _width - 1)];
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < _width && y < _height) { Pixels[y * _width + x] = color; _encoded = null; } }
		public Color[] GetPixels() => Pixels.Select(c => (Color)c).ToArray();
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { _pixels = colors.Select(c => (Color32)c).ToArray(); _encoded = null; }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
		public void SetPixels32(Color32[] colors) { _pixels = (Color32[])colors.Clone(); _encoded = null; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { _width = width; _height = height; _pixels = null; _encoded = null; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Compress(bool highQuality) { }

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
		public byte[] EncodeToJPG() => EncodeToPNG();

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
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			_width = width;
			_height = height;
			this.depth = depth;
			this.format = format;
		}
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool isPowerOfTwo { get; set; }
		public bool Create() => true;
		public void Release() { }
		public bool IsCreated() => true;
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) => new RenderTexture(width, height, depthBuffer, format);
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public bool dynamic => true;
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
		public bool HasCharacter(char c) => true;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
