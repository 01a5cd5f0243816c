// Stand-in for the device's photo album, not the device's: the album plugin (Java class com.elmemex.album.SavePhotoToAlbum)
// that BF2FilePath.SaveToPhotoAlbum calls through Android's Java bridge with a JPG, served to the bridge by name
// (Host.JavaClasses). It keeps the picture as the plugin does, a JPG file in the album's folder: Folder/ALBUM/ALBUM_N.jpg (e.g. BigFish2_Studio/BigFish2_Studio_1.jpg).
using System.IO;
using UnityEngine;

namespace BF2
{
	public class Album
	{
		public const string ClassName = "com.elmemex.album.SavePhotoToAlbum";

		// The folder of the device's albums (the host sets it at each start).
		public static string Folder;

		// The plugin's class, served to the bridge (the host does it at each start, after Host.Reset).
		public static void Serve(string folder)
		{
			Folder = folder;
			Host.JavaClasses[ClassName] = new Album();
		}

		public AndroidJavaObject instance()
		{
			return new AndroidJavaObject(ClassName);
		}

		// The picture (JPG bytes) as a new file of the album.
		public bool SaveToPhotoAlbum(string albumName, byte[] jpg)
		{
			string album = Path.Combine(Folder, albumName);
			Directory.CreateDirectory(album);
			int n = Directory.GetFiles(album).Length + 1;
			File.WriteAllBytes(Path.Combine(album, albumName + "_" + n + ".jpg"), jpg);
			return true;
		}
	}
}
