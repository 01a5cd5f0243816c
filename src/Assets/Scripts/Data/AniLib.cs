// The library of an ANI file: the ISP files its sprite tracks link and the ANI files its clip tracks link,
// taken from SprMotManager's cache and held (retained) while the ANI is.
public class AniLib
{
	public class SprMot
	{
		public SPRITE_DATA.SpriteData sprData;
	}

	public SprMot[] libSprMot;
	public AnimationData[] libClip;

	public SPRITE_DATA.SpriteData GetLibSpr(int idx)
	{
		if (idx < 0 || idx >= libSprMot.Length)
			return null;
		return libSprMot[idx].sprData;
	}

	public AnimationData GetLibClip(int idx)
	{
		if (idx < 0 || idx >= libClip.Length)
			return null;
		return libClip[idx];
	}

	public void Retain()
	{
		foreach (SprMot sprMot in libSprMot)
		{
			if (sprMot.sprData != null)
				sprMot.sprData.Retain();
		}
		foreach (AnimationData clip in libClip)
		{
			if (clip != null)
				clip.Retain();
		}
	}

	public void Release()
	{
		foreach (SprMot sprMot in libSprMot)
		{
			if (sprMot.sprData != null)
				sprMot.sprData.Release();
		}
		foreach (AnimationData clip in libClip)
		{
			if (clip != null)
				clip.Release();
		}
	}

	// i32 n × binstr ISP path, i32 n × binstr ANI path (Resources paths, e.g. "DATA/07_UI/OPTION.ISP").
	public void Load(SEBinaryReader br, int resGroup)
	{
		libSprMot = new SprMot[br.ReadInt32()];
		for (int i = 0; i < libSprMot.Length; i++)
		{
			string path = br.ReadBinaryString();
			libSprMot[i] = new SprMot();
			libSprMot[i].sprData = SprMotManager.GetSprPtr(resGroup, SprMotManager.GetSpriteDataIdx(resGroup, path));
			if (libSprMot[i].sprData == null)
				UnityEngine.Debug.LogWarning("AniLib: can't load sprite file " + path);
		}

		libClip = new AnimationData[br.ReadInt32()];
		for (int i = 0; i < libClip.Length; i++)
		{
			string path = br.ReadBinaryString();
			libClip[i] = SprMotManager.GetAniDataPtr(resGroup, SprMotManager.GetAniDataIdx(resGroup, path));
			if (libClip[i] == null)
				UnityEngine.Debug.LogWarning("AniLib: can't load animation file " + path);
		}

		Retain();
	}
}
