// Part of the stand-in for the Unity engine: a small PNG encoder/decoder behind Texture2D.EncodeToPNG and LoadImage.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	// Rows are stored bottom-up in a texture and top-down in a PNG. Encodes 8-bit RGB or RGBA; decodes 8-bit,
	// non-interlaced grey, grey+alpha, RGB, RGBA and palette images. JPEG and other PNGs give their size only.
	static class PngCodec
	{
		static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] s_CrcTable;

		public static byte[] Encode(Color[] pixels, int width, int height, bool alpha)
		{
			int bpp = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * bpp];
				for (int y = height - 1; y >= 0; y--)
				{
					for (int x = 0; x < width; x++)
					{
						Color c = pixels[y * width + x];
						int o = 1 + x * bpp;
						row[o] = ToByte(c.r);
						row[o + 1] = ToByte(c.g);
						row[o + 2] = ToByte(c.b);
						if (alpha)
						{
							row[o + 3] = ToByte(c.a);
						}
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(s_Signature, 0, s_Signature.Length);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		public static Color[] Decode(byte[] data, out int width, out int height, out bool alpha)
		{
			width = height = 0;
			alpha = false;
			if (!IsPng(data) || data.Length < 33)
			{
				return null;
			}
			width = ReadInt(data, 16);
			height = ReadInt(data, 20);
			int depth = data[24], type = data[25], interlace = data[28];
			alpha = type == 4 || type == 6;
			int channels = type == 0 || type == 3 ? 1 : type == 4 ? 2 : type == 2 ? 3 : type == 6 ? 4 : 0;
			if (depth != 8 || interlace != 0 || channels == 0 || width <= 0 || height <= 0)
			{
				return null;
			}
			byte[] palette = null, paletteAlpha = null;
			MemoryStream idat = new MemoryStream();
			for (int pos = 8; pos + 8 <= data.Length;)
			{
				int length = ReadInt(data, pos);
				string kind = Encoding.ASCII.GetString(data, pos + 4, 4);
				if (length < 0 || pos + 12 + length > data.Length)
				{
					return null;
				}
				if (kind == "IDAT")
				{
					idat.Write(data, pos + 8, length);
				}
				else if (kind == "PLTE")
				{
					palette = new byte[length];
					Array.Copy(data, pos + 8, palette, 0, length);
				}
				else if (kind == "tRNS")
				{
					paletteAlpha = new byte[length];
					Array.Copy(data, pos + 8, paletteAlpha, 0, length);
				}
				else if (kind == "IEND")
				{
					break;
				}
				pos += 12 + length;
			}
			if (type == 3)
			{
				if (palette == null)
				{
					return null;
				}
				alpha = paletteAlpha != null;
			}
			int stride = width * channels;
			byte[] image = new byte[stride * height];
			try
			{
				idat.Position = 0;
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				{
					byte[] prev = new byte[stride], row = new byte[stride];
					for (int y = 0; y < height; y++)
					{
						int filter = z.ReadByte();
						z.ReadExactly(row, 0, stride);
						Unfilter(filter, row, prev, channels);
						Array.Copy(row, 0, image, y * stride, stride);
						byte[] t = prev; prev = row; row = t;
					}
				}
			}
			catch (Exception e) when (e is InvalidDataException || e is EndOfStreamException)
			{
				return null;
			}
			Color[] pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int o = y * stride + x * channels;
					Color c;
					switch (type)
					{
						case 0: c = new Color(image[o] / 255f, image[o] / 255f, image[o] / 255f, 1f); break;
						case 4: c = new Color(image[o] / 255f, image[o] / 255f, image[o] / 255f, image[o + 1] / 255f); break;
						case 2: c = new Color(image[o] / 255f, image[o + 1] / 255f, image[o + 2] / 255f, 1f); break;
						case 6: c = new Color(image[o] / 255f, image[o + 1] / 255f, image[o + 2] / 255f, image[o + 3] / 255f); break;
						default:
							int i = image[o] * 3;
							c = i + 2 < palette.Length ? new Color(palette[i] / 255f, palette[i + 1] / 255f, palette[i + 2] / 255f, 1f) : Color.black;
							if (paletteAlpha != null && image[o] < paletteAlpha.Length)
							{
								c.a = paletteAlpha[image[o]] / 255f;
							}
							break;
					}
					pixels[(height - 1 - y) * width + x] = c;
				}
			}
			return pixels;
		}

		// The size of a PNG from its header, or of a JPEG from its start-of-frame marker.
		public static bool ReadSize(byte[] data, out int width, out int height, out bool alpha)
		{
			width = height = 0;
			alpha = false;
			if (IsPng(data) && data.Length >= 26)
			{
				width = ReadInt(data, 16);
				height = ReadInt(data, 20);
				alpha = data[25] == 4 || data[25] == 6;
				return width > 0 && height > 0;
			}
			if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
			{
				return false;
			}
			for (int pos = 2; pos + 9 < data.Length;)
			{
				if (data[pos] != 0xFF)
				{
					return false;
				}
				int marker = data[pos + 1];
				if (marker == 0xFF)
				{
					pos++;
					continue;
				}
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = data[pos + 5] << 8 | data[pos + 6];
					width = data[pos + 7] << 8 | data[pos + 8];
					return width > 0 && height > 0;
				}
				pos += 2 + (data[pos + 2] << 8 | data[pos + 3]);
			}
			return false;
		}

		static bool IsPng(byte[] data)
		{
			if (data == null || data.Length < s_Signature.Length)
			{
				return false;
			}
			for (int i = 0; i < s_Signature.Length; i++)
			{
				if (data[i] != s_Signature[i])
				{
					return false;
				}
			}
			return true;
		}

		static void Unfilter(int filter, byte[] row, byte[] prev, int bpp)
		{
			for (int i = 0; i < row.Length; i++)
			{
				int a = i >= bpp ? row[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
				switch (filter)
				{
					case 0: break;
					case 1: row[i] += (byte)a; break;
					case 2: row[i] += (byte)b; break;
					case 3: row[i] += (byte)((a + b) / 2); break;
					case 4:
						int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
						row[i] += (byte)(pa <= pb && pa <= pc ? a : pb <= pc ? b : c);
						break;
					default: throw new InvalidDataException("bad PNG filter");
				}
			}
		}

		static byte ToByte(float v)
		{
			return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
		}

		static int ReadInt(byte[] b, int o)
		{
			return b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3];
		}

		static void WriteInt(byte[] b, int o, int v)
		{
			b[o] = (byte)(v >> 24);
			b[o + 1] = (byte)(v >> 16);
			b[o + 2] = (byte)(v >> 8);
			b[o + 3] = (byte)v;
		}

		static void WriteChunk(Stream s, string kind, byte[] body)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, body.Length);
			Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = Crc(0xFFFFFFFF, head, 4, 4);
			crc = Crc(crc, body, 0, body.Length) ^ 0xFFFFFFFF;
			byte[] tail = new byte[4];
			WriteInt(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte[] b, int offset, int count)
		{
			if (s_CrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				s_CrcTable = table;
			}
			for (int i = offset; i < offset + count; i++)
			{
				crc = s_CrcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc;
		}
	}
}
