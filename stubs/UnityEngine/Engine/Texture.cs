// Part of the stand-in for the Unity engine: Texture, Texture2D (a real pixel array), RenderTexture and the webcam; they hold state and draw nothing.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width, m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		Color m_Fill;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Resize(width, height, Color.white);
		}

		TextureFormat format { get; set; }

		// The pixel array is made on first write, so a blank placeholder costs nothing.
		void Resize(int width, int height, Color fill)
		{
			m_Width = width;
			m_Height = height;
			m_Fill = fill;
			m_Pixels = null;
		}

		Color[] pixels
		{
			get
			{
				if (m_Pixels == null)
				{
					m_Pixels = new Color[m_Width * m_Height];
					Array.Fill(m_Pixels, m_Fill);
				}
				return m_Pixels;
			}
		}

		bool hasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1; } }

		// Out-of-range coordinates are clamped or repeated according to wrapMode, as in Unity.
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Math.Clamp(x, 0, m_Width - 1);
				y = Math.Clamp(y, 0, m_Height - 1);
			}
			else
			{
				x = ((x % m_Width) + m_Width) % m_Width;
				y = ((y % m_Height) + m_Height) % m_Height;
			}
			return y * m_Width + x;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Width * m_Height == 0)
			{
				return Color.clear;
			}
			return m_Pixels == null ? m_Fill : m_Pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (m_Width * m_Height > 0)
			{
				if (!hasAlpha)
				{
					color.a = 1f;
				}
				pixels[Index(x, y)] = color;
			}
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}

		// Nothing is ever rendered, so there is nothing to read back from the active render target.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
		}

		public void Compress(bool highQuality)
		{
		}

		public byte[] EncodeToPNG()
		{
			return PngCodec.Encode(pixels, m_Width, m_Height, hasAlpha);
		}

		// PNG is decoded for real; for JPEG (or a PNG form the decoder does not handle) only the size is taken and the pixels are grey.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			bool alpha;
			Color[] pixels = PngCodec.Decode(data, out w, out h, out alpha);
			if (pixels == null && !PngCodec.ReadSize(data, out w, out h, out alpha))
			{
				return false;
			}
			format = alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			Resize(w, h, new Color(0.5f, 0.5f, 0.5f, 1f));
			if (pixels != null)
			{
				m_Pixels = pixels;
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		RenderTexture(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			return new RenderTexture(width, height);
		}
	}

	public struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	// The device's two cameras, front and back: a playing WebCamTexture shows blank frames.
	public class WebCamTexture : Texture
	{
		public WebCamTexture()
		{
			m_Width = m_Height = 16;
		}

		public WebCamTexture(string deviceName) : this()
		{
			this.deviceName = deviceName;
		}

		public static WebCamDevice[] devices
		{
			get { return new WebCamDevice[] { new WebCamDevice { name = "Front Camera", isFrontFacing = true }, new WebCamDevice { name = "Back Camera" } }; }
		}

		public string deviceName { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
