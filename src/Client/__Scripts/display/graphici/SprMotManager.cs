// Loads the engine's ISP (sprite) and ANI (animation) files from Resources and shares them: a file is loaded once per group
// (slot in a ResourceList) and found again by its path. Data is reference-counted by its users (Retain/Release) and
// leaves the cache on its last release. A missing file, or one of the other kind, gives -1 (and null from Get*Ptr).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SprMotManager
{
	private static List<ResourceList> listGroup = new List<ResourceList>();
	private static HashSet<string> setLoadingAni = new HashSet<string>();	// ANI files being read (a library loop gives -1)

	public static int GetSpriteDataIdx(int group, string path)
	{
		ResourceList res = GetGroup(group);
		string key = GetKey(path);
		if (res == null || key == null || key.EndsWith("." + AnimationData.FILE_TAG))
			return -1;

		for (int i = 0; i < res.arrSprData.Count; i++)
		{
			SPRITE_DATA.SpriteData cached = res.arrSprData[i] as SPRITE_DATA.SpriteData;
			if (cached != null && cached.name == key)
				return i;
		}

		SEBinaryReader br = OpenFile(key, SPRITE_DATA.SpriteData.FILE_TAG);
		if (br == null)
			return -1;
		SPRITE_DATA.SpriteData data = new SPRITE_DATA.SpriteData();
		data.name = key;
		data.resGroup = group;
		try
		{
			if (!data.Load(br))
			{
				Debug.LogWarning("SprMotManager: unknown version of " + key);
				return -1;
			}
		}
		catch (Exception e)
		{
			Debug.LogError("SprMotManager: can't read " + key + ": " + e.Message);
			return -1;
		}
		finally
		{
			br.Close();
		}
		return AddToSlot(res.arrSprData, data);
	}

	public static SPRITE_DATA.SpriteData GetSprPtr(int group, int idx)
	{
		ResourceList res = GetGroup(group);
		if (res == null || idx < 0 || idx >= res.arrSprData.Count)
			return null;
		return res.arrSprData[idx] as SPRITE_DATA.SpriteData;
	}

	public static int GetAniDataIdx(int group, string path)
	{
		ResourceList res = GetGroup(group);
		string key = GetKey(path);
		if (res == null || key == null || key.EndsWith("." + SPRITE_DATA.SpriteData.FILE_TAG))
			return -1;

		for (int i = 0; i < res.arrAniData.Count; i++)
		{
			AnimationData cached = res.arrAniData[i] as AnimationData;
			if (cached != null && cached.path == key)
				return i;
		}

		string loadingKey = group + ":" + key;
		if (setLoadingAni.Contains(loadingKey))
			return -1;
		SEBinaryReader br = OpenFile(key, AnimationData.FILE_TAG);
		if (br == null)
			return -1;
		AnimationData data = new AnimationData();
		data.path = key;
		data.resGroup = group;
		setLoadingAni.Add(loadingKey);
		try
		{
			if (!data.Load(br))
			{
				Debug.LogWarning("SprMotManager: unknown version of " + key);
				return -1;
			}
		}
		catch (Exception e)
		{
			Debug.LogError("SprMotManager: can't read " + key + ": " + e.Message);
			return -1;
		}
		finally
		{
			setLoadingAni.Remove(loadingKey);
			br.Close();
		}
		return AddToSlot(res.arrAniData, data);
	}

	public static AnimationData GetAniDataPtr(int group, int idx)
	{
		ResourceList res = GetGroup(group);
		if (res == null || idx < 0 || idx >= res.arrAniData.Count)
			return null;
		return res.arrAniData[idx] as AnimationData;
	}

	// The last Release of a data takes it out of the cache.
	internal static void Forget(SPRITE_DATA.SpriteData data)
	{
		Forget(GetGroup(data.resGroup), data, true);
	}

	internal static void Forget(AnimationData data)
	{
		Forget(GetGroup(data.resGroup), data, false);
	}

	// A Retain of a data that had left the cache puts it back, unless the file has been loaded again meanwhile.
	internal static void Revive(SPRITE_DATA.SpriteData data)
	{
		ResourceList res = GetGroup(data.resGroup);
		if (res == null || res.arrSprData.Contains(data))
			return;
		foreach (object cached in res.arrSprData)
		{
			if (cached != null && ((SPRITE_DATA.SpriteData)cached).name == data.name)
				return;
		}
		AddToSlot(res.arrSprData, data);
	}

	internal static void Revive(AnimationData data)
	{
		ResourceList res = GetGroup(data.resGroup);
		if (res == null || res.arrAniData.Contains(data))
			return;
		foreach (object cached in res.arrAniData)
		{
			if (cached != null && ((AnimationData)cached).path == data.path)
				return;
		}
		AddToSlot(res.arrAniData, data);
	}

	// Files start with a 4-byte tag: "ISP\0" or "ANI\0".
	private static string ReadFileTag(SEBinaryReader br)
	{
		byte[] tag = br.ReadBytes(4);
		if (tag.Length != 4 || tag[3] != 0)
			return string.Empty;
		return System.Text.Encoding.ASCII.GetString(tag, 0, 3);
	}

	private static SEBinaryReader OpenFile(string key, string fileTag)
	{
		SEBinaryReader br = SEBinaryReader.GetBinaryReaderFromResources(key);
		if (br == null)
			return null;
		string tag = ReadFileTag(br);
		if (tag == fileTag)
			return br;
		br.Close();
		if (tag != SPRITE_DATA.SpriteData.FILE_TAG && tag != AnimationData.FILE_TAG)
			Debug.LogWarning("SprMotManager: " + key + " is not a sprite or animation file");
		return null;
	}

	// Resources path, upper case, without ".bytes": "Data/Helper/MASK.ISP" → "DATA/HELPER/MASK.ISP".
	private static string GetKey(string path)
	{
		if (string.IsNullOrEmpty(path))
			return null;
		string key = path.Trim().Replace('\\', '/').ToUpperInvariant();
		if (key.EndsWith(".BYTES"))
			key = key.Substring(0, key.Length - 6);
		return key;
	}

	private static ResourceList GetGroup(int group)
	{
		if (group < 0)
			return null;
		while (listGroup.Count <= group)
			listGroup.Add(new ResourceList());
		return listGroup[group];
	}

	private static int AddToSlot(ArrayList list, object data)
	{
		int idx = list.IndexOf(null);
		if (idx < 0)
			return list.Add(data);
		list[idx] = data;
		return idx;
	}

	private static void Forget(ResourceList res, object data, bool bSprite)
	{
		if (res == null)
			return;
		ArrayList list = bSprite ? res.arrSprData : res.arrAniData;
		int idx = list.IndexOf(data);
		if (idx >= 0)
			list[idx] = null;
	}
}
