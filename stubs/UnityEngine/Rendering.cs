// Stand-in for the Unity engine's rendering, audio and animation components (UnityEngine). Nothing
// is drawn or heard: each keeps the state the game sets (sprites, colours, sorting, play state) so a
// run can be read back. Textures hold real pixels; PNG and JPG go through StbImageSharp and
// StbImageWriteSharp.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum SpriteMeshType { FullRect, Tight }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		internal Color32[] m_pixels;
		/// <summary>True for a placeholder of art that is not in the repository.</summary>
		internal bool m_blank;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		/// <summary>
		/// The format and mipmap flag are ignored: every texture stores RGBA32 pixels and has no
		/// mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			m_pixels = new Color32[width * height];
		}
		internal static Texture2D Blank(string name)
		{
			return new Texture2D(4, 4) { name = name, m_blank = true };
		}

		/// <summary>
		/// Coordinates are always clamped, whatever wrapMode says; Unity repeats them when the wrap
		/// mode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
		public Color[] GetPixels()
		{
			var r = new Color[m_pixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = m_pixels[i];
			return r;
		}
		public void SetPixels(Color[] colors) { for (int i = 0; i < m_pixels.Length && i < colors.Length; i++) m_pixels[i] = colors[i]; }
		public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		/// <summary>
		/// Apply does nothing here because pixels live only in this array; Unity's Apply uploads
		/// them to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		/// <summary>Reads the pixels of the active render texture (the screen: a blank frame, since nothing is drawn).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, rt != null ? rt.m_texture.GetPixel((int)source.x + x, (int)source.y + y) : Color.black);
		}

		/// <summary>Decodes PNG or JPG bytes (rows bottom-up, as Unity keeps them).</summary>
		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = img.Width; height = img.Height;
			m_pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int s = ((height - 1 - y) * width + x) * 4;
					m_pixels[y * width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
				}
			m_blank = false;
			return true;
		}

		internal byte[] TopDownRgba()
		{
			var data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = m_pixels[(height - 1 - y) * width + x];
					int d = (y * width + x) * 4;
					data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
				}
			return data;
		}
		public byte[] EncodeToPNG()
		{
			using (var ms = new MemoryStream())
			{
				new ImageWriter().WritePng(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}
		public byte[] EncodeToJPG(int quality = 75)
		{
			using (var ms = new MemoryStream())
			{
				new ImageWriter().WriteJpg(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
				return ms.ToArray();
			}
		}
	}

	public class RenderTexture : Texture
	{
		internal Texture2D m_texture;
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width; this.height = height;
			m_texture = new Texture2D(width, height);
		}
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		/// <summary>
		/// Each call makes a new texture and ignores depth, and ReleaseTemporary does nothing;
		/// Unity reuses released textures from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depth = 0) { return new RenderTexture(width, height, depth); }
		public static void ReleaseTemporary(RenderTexture rt) { }
		public void DiscardContents() { }
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (var p in source.m_values) m_values[p.Key] = p.Value; }
		internal Material() { }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetFloat(string name, float value) { m_values[name] = value; }
		public float GetFloat(string name) { object v; return m_values.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetColor(string name, Color value) { m_values[name] = value; }
		public Color GetColor(string name) { object v; return m_values.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetTexture(string name, Texture value) { m_values[name] = value; }
		public Texture GetTexture(string name) { object v; return m_values.TryGetValue(name, out v) ? (Texture)v : null; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public bool packed { get { return false; } }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return Create(texture, rect, pivot, pixelsPerUnit);
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}

	public class Renderer : Component
	{
		internal bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		/// <summary>
		/// A plain property in this stub; Unity's material getter hands back a copy of the shared
		/// material, made for this renderer.
		/// </summary>
		public Material material { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				Vector3 s = sprite.bounds.size, l = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public void Clear() { }
	}

	public class TextMesh : Component
	{
		string m_text;
		public string text { get { return m_text; } set { Host.TraceText(name, m_text, value); m_text = value; } }
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			isPlaying = true;
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this) c.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			isPlaying = false;
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this) c.Stop(false);
		}
		public void Clear() { }
		public void Pause() { isPlaying = false; }
	}

	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal float m_time;
		public float normalizedTime { get { return m_time; } }
		public float length { get { return 1f; } }
		public int shortNameHash { get { return m_hash; } }
	}

	/// <summary>Remembers the state it was told to play and how long it has played (one second a loop).</summary>
	public class Animator : Behaviour
	{
		float m_startTime;
		public string currentState { get; private set; }
		public float speed { get; set; } = 1f;
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
			m_startTime = Time.time - normalizedTime;
			Host.Trace("animate: " + gameObject.name + " " + stateName);
		}
		/// <summary>
		/// The hash is turned into its decimal text and played as a state name, so it never maps
		/// back to the state it came from; Unity plays the state that has that hash.
		/// </summary>
		public void Play(int stateHash) { Play(stateHash.ToString()); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { m_hash = StringToHash(currentState ?? ""), m_time = (Time.time - m_startTime) * speed };
		}
		/// <summary>
		/// The value is dropped; Unity stores it as an animator parameter.
		/// </summary>
		public void SetFloat(string name, float value) { }
		public static int StringToHash(string name)
		{
			int h = 17;
			foreach (char c in name) h = h * 31 + c;
			return h;
		}
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts one second here, whatever it holds; Unity reports the clip's real
		/// length.
		/// </summary>
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		bool m_playing;
		float m_endTime;
		/// <summary>A clip that does not loop ends after its length.</summary>
		public bool isPlaying { get { return m_playing && (loop || Time.time < m_endTime); } private set { m_playing = value; } }
		public float time { get; set; }
		public void Play()
		{
			isPlaying = clip != null;
			m_endTime = Time.time + (clip != null ? clip.length : 0);
			if (clip != null) Host.Trace("sound: " + clip.name + (loop ? " (loop)" : ""));
		}
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) Host.Trace("sound: " + c.name); }
	}

	public static class AudioListener
	{
		internal static float s_volume = 1f;
		public static float volume
		{
			get { return s_volume; }
			set { if (value != s_volume) Host.Trace("volume: " + value); s_volume = value; }
		}
		public static bool pause { get; set; }
	}

	/// <summary>An orthographic camera: 100 screen pixels a world unit at the default size.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes the first active object tagged MainCamera, even if its Camera is disabled or
		/// absent; Unity gives the first enabled camera with that tag.
		/// </summary>
		public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); return g != null ? g.GetComponent<Camera>() : null; } }
		/// <summary>
		/// Unity's default orthographic size is 5; this stub starts at 5.68.
		/// </summary>
		public float orthographicSize { get; set; } = 5.68f;
		public bool orthographic { get; set; } = true;
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Color backgroundColor { get; set; }
		float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, p.z + c.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}
		/// <summary>Nothing is drawn: the target is cleared to the background colour.</summary>
		public void Render()
		{
			if (targetTexture != null) GL.Fill(targetTexture, backgroundColor);
		}
	}

	public static class Graphics
	{
		/// <summary>Copies the source's pixels into the destination, scaled to its size (the material's shader is not run).</summary>
		public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null); }
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			Texture2D src = source is RenderTexture ? ((RenderTexture)source).m_texture : source as Texture2D;
			if (dest == null || src == null) return;
			Texture2D dst = dest.m_texture;
			for (int y = 0; y < dst.height; y++)
				for (int x = 0; x < dst.width; x++)
					dst.m_pixels[y * dst.width + x] = src.m_pixels[(y * src.height / dst.height) * src.width + x * src.width / dst.width];
		}
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			if (clearColor && RenderTexture.active != null) Fill(RenderTexture.active, backgroundColor);
		}
		internal static void Fill(RenderTexture rt, Color c)
		{
			Color32 v = c;
			for (int i = 0; i < rt.m_texture.m_pixels.Length; i++) rt.m_texture.m_pixels[i] = v;
		}
	}

	/// <summary>Reads a file or streaming asset at once; an absent image is a blank texture named after its path.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string m_url;
		byte[] m_bytes;
		public WWW(string url)
		{
			m_url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			try { if (File.Exists(path)) m_bytes = File.ReadAllBytes(path); }
			catch (Exception) { }
		}
		public override bool keepWaiting { get { return false; } }
		public bool isDone { get { return true; } }
		public string error { get { return null; } }
		public string url { get { return m_url; } }
		public byte[] bytes { get { return m_bytes ?? new byte[0]; } }
		public string text { get { return m_bytes == null ? "" : System.Text.Encoding.UTF8.GetString(m_bytes); } }
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(4, 4);
				// Bytes that are missing or fail to decode give a blank 4x4 placeholder here,
				// where Unity gives a small question-mark image; either way the name is then
				// replaced by the URL's file name.
				if (m_bytes == null || !tex.LoadImage(m_bytes)) tex = Texture2D.Blank(m_url);
				tex.name = Path.GetFileName(m_url);
				return tex;
			}
		}
		public Texture2D textureNonReadable { get { return texture; } }
		public void Dispose() { }
	}
}
