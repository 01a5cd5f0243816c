// Part of the stand-in for the Unity engine: Resources, assets read from the host's Resources folder (or its prefab table) by path without extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, List<string>> index;
		static string indexedPath;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// As Unity: the first asset at that path (any case) of the asked type; null when there is none.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path.Replace('\\', '/').Trim('/').ToLowerInvariant();
			Func<GameObject> factory;
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && Host.Prefabs.TryGetValue(key, out factory))
			{
				return Cached(key + "|prefab", () =>
				{
					Host.buildingAsset++;
					try
					{
						return factory();
					}
					finally
					{
						Host.buildingAsset--;
					}
				});
			}
			List<string> files;
			if (Index().TryGetValue(key, out files))
			{
				foreach (string file in files)
				{
					Object asset = Cached(file, () => LoadFile(file));
					if (systemTypeInstance.IsInstanceOfType(asset))
					{
						return asset;
					}
				}
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { done = true };
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in loaded)
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
				{
					loaded.Remove(pair.Key);
					break;
				}
			}
		}

		static Object Cached(string key, Func<Object> load)
		{
			Object asset;
			if (!loaded.TryGetValue(key, out asset))
			{
				asset = load();
				loaded[key] = asset;
			}
			return asset;
		}

		// Images load as Texture2D, sounds as AudioClip (a WAV with its length), fonts as Font, any other file (X.bytes, X.txt, TABLE.HTB.bytes) as a TextAsset.
		static Object LoadFile(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					Texture2D texture = new Texture2D(2, 2);
					texture.LoadImage(File.ReadAllBytes(file));
					texture.name = name;
					return texture;
				case ".wav":
					return new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file)) };
				case ".ogg":
				case ".mp3":
					return new AudioClip { name = name };
				case ".ttf":
				case ".otf":
					return new Font { name = name };
				default:
					return new TextAsset { name = name, data = File.ReadAllBytes(file) };
			}
		}

		// A PCM WAV's seconds: its data chunk's size over the bytes a second its fmt chunk gives (0, unknown, without them).
		static float WavLength(byte[] wav)
		{
			int bytesPerSecond = 0;
			for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
			{
				string id = Encoding.ASCII.GetString(wav, at, 4);
				if (id == "fmt ")
				{
					bytesPerSecond = BitConverter.ToInt32(wav, at + 16);
				}
				else if (id == "data" && bytesPerSecond > 0)
				{
					return BitConverter.ToInt32(wav, at + 4) / (float)bytesPerSecond;
				}
			}
			return 0f;
		}

		static Dictionary<string, List<string>> Index()
		{
			if (index == null || indexedPath != Host.ResourcesPath)
			{
				index = new Dictionary<string, List<string>>();
				indexedPath = Host.ResourcesPath;
				if (indexedPath != null && Directory.Exists(indexedPath))
				{
					foreach (string file in Directory.GetFiles(indexedPath, "*", SearchOption.AllDirectories))
					{
						string relative = Path.GetRelativePath(indexedPath, file).Replace('\\', '/');
						string key = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length).ToLowerInvariant();
						if (!index.ContainsKey(key))
						{
							index[key] = new List<string>();
						}
						index[key].Add(file);
					}
				}
			}
			return index;
		}

		internal static void Reset()
		{
			index = null;
			loaded.Clear();
		}
	}
}
