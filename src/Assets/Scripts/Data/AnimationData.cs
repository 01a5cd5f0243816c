// The data of one ANI file: its library, its animations (Animation_) and the track count an AnimationPlay needs,
// shared through SprMotManager and reference-counted.
public class AnimationData
{
	public const string FILE_TAG = "ANI";
	public const int FILE_VERSION = 1;

	public Animation_[] aniInfos;
	public int maxTrack;
	public AniLib aniLib;
	public bool bDontRendering;	// set at run time: an AnimationPlay of this data links no children

	internal string path;
	internal int resGroup = -1;
	private int refCount = 0;
	private bool bHoldLib = true;	// the library is held while the data is cached or used

	public AniLib GetAniLib(){ return aniLib; }
	public int GetAniInfoCount(){ return aniInfos.Length; }

	public Animation_ GetAniInfo(int idx)
	{
		if (idx < 0 || idx >= aniInfos.Length)
			return null;
		return aniInfos[idx];
	}

	public int GetRandomAniIndex()
	{
		return UnityEngine.Random.Range(0, aniInfos.Length);
	}

	public AnimationData Retain()
	{
		if (refCount++ == 0)
		{
			SprMotManager.Revive(this);
			if (!bHoldLib)
			{
				aniLib.Retain();
				bHoldLib = true;
			}
		}
		return this;
	}

	// The last release drops the data from SprMotManager's cache and lets go of its library.
	public void Release()
	{
		if (refCount <= 0)
			return;
		if (--refCount == 0)
		{
			SprMotManager.Forget(this);
			if (bHoldLib)
			{
				bHoldLib = false;
				aniLib.Release();
			}
		}
	}

	// "ANI\0" (read by SprMotManager), i32 version, AniLib, i32 maxTrack, i32 n × animation:
	//   i32 n × AniTrack, i32 n × event (i32 type, i32 frame, payload; frame order), f32 boundaryRect L T R B, i32 n × i32 sortLinkTrack (parents first)
	public bool Load(SEBinaryReader br)
	{
		if (br.ReadInt32() != FILE_VERSION)
			return false;

		aniLib = new AniLib();
		aniLib.Load(br, resGroup);
		try
		{
			maxTrack = br.ReadInt32();
			aniInfos = new Animation_[br.ReadInt32()];
			for (int i = 0; i < aniInfos.Length; i++)
			{
				aniInfos[i] = LoadAnimation(br);
				if (maxTrack < aniInfos[i].GetTrackCnt())
					maxTrack = aniInfos[i].GetTrackCnt();
			}
		}
		catch
		{
			aniLib.Release();
			throw;
		}
		return true;
	}

	private static Animation_ LoadAnimation(SEBinaryReader br)
	{
		Animation_ animation = new Animation_();

		animation.aniTracks = new AniTrack[br.ReadInt32()];
		for (int i = 0; i < animation.aniTracks.Length; i++)
		{
			animation.aniTracks[i] = new AniTrack();
			animation.aniTracks[i].Load(br);
		}

		animation.events = new AnimationEventBase[br.ReadInt32()];
		for (int i = 0; i < animation.events.Length; i++)
			animation.events[i] = AnimationEventBase.LoadEvent(br);

		animation.boundaryRect.Load(br);

		animation.sortLinkTracks = new int[br.ReadInt32()];
		for (int i = 0; i < animation.sortLinkTracks.Length; i++)
			animation.sortLinkTracks[i] = br.ReadInt32();

		return animation;
	}
}
