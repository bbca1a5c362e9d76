// Stand-in for Unity's rendering types (Texture, Texture2D, RenderTexture, Material, Sprite, Renderer, SpriteRenderer,
// TrailRenderer, Graphics, GL): they keep the values set on them and draw nothing.
// Host side: Sprite.Create(name, width, height, pixelsPerUnit) makes a placeholder sprite; Texture2D.LoadedImage holds
// the bytes given to LoadImage.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		RGB565 = 4
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>
		/// The format and mip-chain arguments are dropped here, while Unity's Texture2D keeps its
		/// format and mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
		}

		public byte[] LoadedImage { get; private set; }

		/// <summary>
		/// Nothing is decoded here: any non-empty data gives true, and width and height stay as
		/// they were. Unity instead decodes PNG or JPG data, resizes the texture to the image and
		/// returns false for data it cannot read.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			LoadedImage = data;
			return data != null && data.Length > 0;
		}

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			return true;
		}

		/// <summary>
		/// Nothing is copied in this stub, while Unity reads pixels from the active render target
		/// into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32)
		{
		}

		/// <summary>
		/// Depth and format are not kept here, unlike Unity's RenderTexture, which keeps both.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public class Material : Object
	{
		internal Material()
		{
		}

		/// <summary>
		/// Only the name and main texture are copied, while Unity's copy constructor copies the
		/// shader and all its properties.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
		}

		public Texture mainTexture { get; set; }
	}

	public sealed class Sprite : Object
	{
		private Sprite()
		{
		}

		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(string name, float width, float height, float pixelsPerUnit = 1f)
		{
			return new Sprite { name = name, rect = new Rect(0f, 0f, width, height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public sealed class TrailRenderer : Renderer
	{
		public void Clear()
		{
		}
	}

	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt)
		{
			RenderTexture.active = rt;
		}

		public static void DrawTexture(Rect screenRect, Texture texture)
		{
		}
	}

	public static class GL
	{
		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
		}
	}
}
