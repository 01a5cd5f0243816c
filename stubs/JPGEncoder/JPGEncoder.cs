// Replacement for the JPGEncoder script the game used to save a photo (outside code, not in the tree): only what src/
// calls, JPGEncoder(Texture2D, quality), doEncoding() and GetBytes(); the encoding is handed on to SixLabors.ImageSharp.
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

public class JPGEncoder
{
	Texture2D texture;
	int quality;
	byte[] bytes;

	public JPGEncoder(Texture2D texture, float quality)
	{
		this.texture = texture;
		this.quality = (int)quality;
	}

	public void doEncoding()
	{
		// Unity's texture rows go bottom up, an image's top down.
		using (Image<Rgb24> image = new Image<Rgb24>(texture.width, texture.height))
		{
			for (int y = 0; y < texture.height; y++)
			{
				for (int x = 0; x < texture.width; x++)
				{
					UnityEngine.Color c = texture.GetPixel(x, texture.height - 1 - y);
					image[x, y] = new Rgb24((byte)(Mathf.Clamp01(c.r) * 255f), (byte)(Mathf.Clamp01(c.g) * 255f), (byte)(Mathf.Clamp01(c.b) * 255f));
				}
			}
			using (MemoryStream stream = new MemoryStream())
			{
				image.SaveAsJpeg(stream, new JpegEncoder { Quality = quality });
				bytes = stream.ToArray();
			}
		}
	}

	public byte[] GetBytes()
	{
		return bytes;
	}
}
