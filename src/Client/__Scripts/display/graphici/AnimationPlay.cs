/*
 * Plays a keyframed 2D animation clip by evaluating, for each tick, every track's current key and
 * blending it toward the next key to produce a per-track matrix, color and UV offset. It also
 * attaches child SpritePlay or AnimationPlay objects to tracks and detaches them as keys change.
 * SetAnimationData retains the data and sizes every per-track array from its maxTrack.
 * SetAnimation then unlinks the old tracks, links keys that start at frame 0 and evaluates frame
 * zero. FixedPlay drives each tick: AnimationProc computes matrices and records link requests in
 * aniLinkInfo, then FixedPlay applies those requests, runs children, applies UV offsets and fires
 * events. A loop maximum of zero means endless looping.
 */
using System;
using UnityEngine;

public class AnimationPlay : PlayObjectBase, IPlayObjectManager
{
	private const bool VIEW_CENTER = true;

	/// <summary>
	/// Zero as a loop maximum means unlimited looping; AnimationProc and IsWillAnimationEnd test
	/// loopMax == 0 directly.
	/// </summary>
	private const byte ANIPLAY_LOOP_INFINITE = 0;

	private AnimationData animationData;

	/// <summary>
	/// -1 means no clip is selected: AnimationProc and ApplyTransform return early, and
	/// SetAnimation skips unlinking the previous clip's tracks.
	/// </summary>
	private int currAniIdx = -1;

	/// <summary>
	/// Completed passes through the clip, compared with loopMax in AnimationProc; SetMaxLoopCnt
	/// resets it to zero.
	/// </summary>
	public int loopCnt;

	private int loopMax;

	/// <summary>
	/// Next entry of the current clip's events array to fire; FixedPlay advances it and
	/// SetFrameZero rewinds it.
	/// </summary>
	private int currEventIdx;

	/// <summary>
	/// Last playable frame index: AnimationProc keeps playing while aniTotalFrame &gt;=
	/// currFrameIdx, so frames 0 through aniTotalFrame inclusive are evaluated.
	/// </summary>
	private int aniTotalFrame;

	/// <summary>
	/// Frame that the next AnimationProc call evaluates; it is incremented after evaluation only
	/// while playing.
	/// </summary>
	private int currFrameIdx;

	/// <summary>
	/// Per-track easing state, used in place of the linear blend amount when a key has a nonzero
	/// smooth level.
	/// </summary>
	private SmoothSpeed[] aniSmoothSpeed;

	/// <summary>
	/// Per-track index of the key in effect. AnimationProc moves it forward by at most one key per
	/// call, and only SetFrameZero moves it back to zero.
	/// </summary>
	private int[] aniKeyIdx;

	/// <summary>
	/// Per-track texture U offset, added to the linked sprite's default texture offset in
	/// ApplyTransform.
	/// </summary>
	public float[] aniU;

	/// <summary>
	/// Per-track texture V offset, subtracted from the default texture offset in ApplyTransform.
	/// </summary>
	public float[] aniV;

	/// <summary>
	/// Per-track color, multiplied by this object's aniColor at the end of AnimationProc.
	/// </summary>
	public Color[] aniColor_Tracks;

	/// <summary>
	/// When set, children keep ticking after this clip has ended, instead of only being refreshed.
	/// </summary>
	public bool bAlwaysChildPlay;

	/// <summary>
	/// At the end of the last loop, restarts the clip through SetResetAnimation. This is checked
	/// only when bLoopEndToFirstFrame is false.
	/// </summary>
	public bool bLoopEndToResetAnimation;

	/// <summary>
	/// At the end of the last loop, re-evaluates frame 0 and stays there.
	/// </summary>
	public bool bLoopEndToFirstFrame;

	/// <summary>
	/// Pending link request per track, consumed by FixedPlay: null means nothing to do, unLinkKey
	/// means detach the child, and any other key means link its motion.
	/// </summary>
	private AniKey[] aniLinkInfo;

	private float zLayerPos = 1f;

	/// <summary>
	/// Final per-track matrix, including the parent-track composition and this object's aniMatrix.
	/// </summary>
	public Matrix2D[] aniMatrix_Tracks;

	/// <summary>
	/// Sentinel compared by reference in aniLinkInfo to mean detach this track's child.
	/// </summary>
	public static AniKey unLinkKey = new AniKey();

	/// <summary>
	/// Child GameObjects are cached per track and deactivated rather than destroyed, so
	/// LinkAniObject can reuse them.
	/// </summary>
	private GameObject[] linkGOs_AnimationPlay;

	private GameObject[] linkGOs_SpritePlay;

	private GameObject[] linkGOs_SpritePlay_WaterEffect;

	/// <summary>
	/// Holds both plain and water-effect sprites, so the sprite getters also return water-effect
	/// children.
	/// </summary>
	private SpritePlay[] linkSPs;

	private AnimationPlay[] linkANIs;

	/// <summary>
	/// Last key applied to each track; LinkAniObject uses it to skip relinking the same key.
	/// </summary>
	private AniKey[] linkAniKeys;

	/// <summary>
	/// NONE marks a track with no child; ApplyTransform only touches tracks whose type is the
	/// sprite type (0).
	/// </summary>
	private ANIKEY_LINK_TYPE[] linkTypes;

	public string strTestMotionIndex = string.Empty;

	/// <summary>
	/// Scratch matrices reused by AnimationProc on every track; each use overwrites the values left
	/// from earlier ones.
	/// </summary>
	private Matrix2D scale = Matrix2D.Identity;

	private Matrix2D rotate = Matrix2D.Identity;

	private Matrix2D translate = Matrix2D.Identity;

	/// <summary>
	/// Frame index evaluated in the current tick, used by FixedPlay to select events.
	/// </summary>
	private int prevFrame;

	public int TotalFrame => aniTotalFrame;

	public int CurrentFrame => currFrameIdx;

	public int CurrAniIdx
	{
		get
		{
			return currAniIdx;
		}
		set
		{
			currAniIdx = value;
		}
	}

	public AnimationData GetAnimationData()
	{
		return animationData;
	}

	public void SetMotion(int idx)
	{
	}

	public bool GetbRateScreen(AniTrack aniTrack)
	{
		return true;
	}

	public void SetEndAnimationRecursively(bool bEndAnimation)
	{
	}

	/// <summary>
	/// Keeps x and y and moves only the depth; the value is also stored in zLayerPos.
	/// </summary>
	public void SetZLayer(float zLayer)
	{
		base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, zLayer);
		zLayerPos = zLayer;
	}

	public Animation_ GetAnimation()
	{
		// Also returns null when no clip is selected (index -1).
		if (currAniIdx < 0 || currAniIdx >= animationData.GetAniInfoCount())
		{
			return null;
		}
		return animationData.GetAniInfo(currAniIdx);
	}

	public Animation_ GetAnimation(int index)
	{
		if (index < 0 || index >= animationData.GetAniInfoCount())
		{
			return null;
		}
		return animationData.GetAniInfo(index);
	}

	public AniTrack GetAniTrack(int TrackIdx)
	{
		Animation_ animation = GetAnimation();
		if (animation == null)
		{
			return null;
		}
		return animation.GetTrack(TrackIdx);
	}

	/// <summary>
	/// From the first track with this name, scans toward higher track indices and returns the first
	/// active linked object. A named track with nothing attached therefore resolves to the next
	/// active track after it. Returns null when no name matches.
	/// </summary>
	public PlayObjectBase GetPlayObjectBaseFrontTrackForName(string name)
	{
		AniTrack[] aniTracks = animationData.GetAniInfo(currAniIdx).aniTracks;
		for (int i = 0; i < aniTracks.Length; i++)
		{
			if (!aniTracks[i].name.Equals(name))
			{
				continue;
			}
			for (int j = i; j < aniTracks.Length; j++)
			{
				PlayObjectBase aniTrackPlayObjectBase = GetAniTrackPlayObjectBase(j);
				if (aniTrackPlayObjectBase != null)
				{
					return aniTrackPlayObjectBase;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Like the front search, but scans from the named track toward index 0.
	/// </summary>
	public PlayObjectBase GetPlayObjectBaseBackTrackForName(string name)
	{
		AniTrack[] aniTracks = animationData.GetAniInfo(currAniIdx).aniTracks;
		for (int i = 0; i < aniTracks.Length; i++)
		{
			if (!aniTracks[i].name.Equals(name))
			{
				continue;
			}
			for (int j = i; j >= 0; j--)
			{
				PlayObjectBase aniTrackPlayObjectBase = GetAniTrackPlayObjectBase(j);
				if (aniTrackPlayObjectBase != null)
				{
					return aniTrackPlayObjectBase;
				}
			}
		}
		return null;
	}

	public int GetAniTrackIndexForName(string name)
	{
		AniTrack[] aniTracks = animationData.GetAniInfo(currAniIdx).aniTracks;
		for (int i = 0; i < aniTracks.Length; i++)
		{
			if (aniTracks[i].name.Equals(name))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Unlike GetAniTrackPlayObjectBase, does not check whether the child is active. The sprite is
	/// preferred over the animation, and a named track with neither attached lets the search
	/// continue to later tracks with the same name.
	/// </summary>
	public PlayObjectBase GetAniTrackPlayObjectBaseForName(string name)
	{
		AniTrack[] aniTracks = animationData.GetAniInfo(currAniIdx).aniTracks;
		for (int i = 0; i < aniTracks.Length; i++)
		{
			if (aniTracks[i].name.Equals(name))
			{
				if (linkSPs[i] != null)
				{
					return linkSPs[i];
				}
				if (linkANIs[i] != null)
				{
					return linkANIs[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns only children whose GameObject is active, with the sprite checked before the
	/// animation.
	/// </summary>
	public PlayObjectBase GetAniTrackPlayObjectBase(int index)
	{
		if (index < 0 || linkSPs.Length <= index)
		{
			return null;
		}
		if (linkSPs[index] != null && linkSPs[index].gameObject.activeSelf)
		{
			return linkSPs[index];
		}
		if (linkANIs[index] != null && linkANIs[index].gameObject.activeSelf)
		{
			return linkANIs[index];
		}
		return null;
	}

	public SpritePlay GetAniTrackSpritePlay(int index)
	{
		return linkSPs[index];
	}

	public AnimationPlay GetAniTrackAnimationPlay(int index)
	{
		return linkANIs[index];
	}

	public SpritePlay_WaterEffect GetAniTrackSpritePlay_WaterEffect(int index)
	{
		// The cast gives null when the track holds a plain SpritePlay.
		return linkSPs[index] as SpritePlay_WaterEffect;
	}

	public int GetCurrentTrackCnt()
	{
		Animation_ animation_ = animationData.GetAniInfo(currAniIdx);
		if (animation_ == null)
		{
			return 0;
		}
		return animation_.GetTrackCnt();
	}

	/// <summary>
	/// Converts a duration into a pass count, where one pass lasts aniTotalFrame / GAME_FRAME. For
	/// example, with aniTotalFrame 60, GAME_FRAME 30 and fTime 5, the ratio is 2.5 and the count is
	/// rounded up to 3.
	/// </summary>
	public void SetMaxLoopCntByTime(float fTime)
	{
		SetMaxLoopCnt(Mathf.CeilToInt(fTime / ((float)aniTotalFrame / (float)BF2Global.GAME_FRAME)));
	}

	public void SetMaxLoopCnt(int MaxLoopCnt)
	{
		// Resetting the count makes the new maximum apply from the current pass.
		loopCnt = 0;
		loopMax = MaxLoopCnt;
	}

	public int GetMaxLoopCnt()
	{
		return loopMax;
	}

	/// <summary>
	/// Post-multiplies a track's matrix by its parent track's matrix. AnimationProc calls this in
	/// the order given by GetSort_LinkTrack, and that order decides whether a parent's matrix
	/// already includes its own parent.
	/// </summary>
	public void GetLinkObjectMatrix_Set(int linkIdx)
	{
		Animation_ animation_ = animationData.GetAniInfo(currAniIdx);
		AniTrack track = animation_.GetTrack(linkIdx);
		if (track == null)
		{
			return;
		}
		int linkTrackIdx = track.GetLinkTrackIdx();
		AniTrack linkTrack = animation_.GetTrack(linkTrackIdx);
		if (linkTrack != null)
		{
			aniMatrix_Tracks[linkIdx] = aniMatrix_Tracks[linkIdx] * aniMatrix_Tracks[linkTrackIdx];
		}
	}

	/// <summary>
	/// Detaches by deactivating the cached GameObject and removing the child from
	/// playObjectManager, so LinkAniObject can reactivate it later. Only active children are
	/// handled. linkAniKeys is left as is.
	/// </summary>
	public void UnLinkAniObject(int layerIndex)
	{
		if (linkGOs_SpritePlay[layerIndex] != null && linkGOs_SpritePlay[layerIndex].activeSelf)
		{
			playObjectManager.Remove(linkGOs_SpritePlay[layerIndex].GetComponent<SpritePlay>());
			linkGOs_SpritePlay[layerIndex].SetActive(value: false);
			linkSPs[layerIndex] = null;
		}
		if (linkGOs_AnimationPlay[layerIndex] != null && linkGOs_AnimationPlay[layerIndex].activeSelf)
		{
			playObjectManager.Remove(linkGOs_AnimationPlay[layerIndex].GetComponent<AnimationPlay>());
			linkGOs_AnimationPlay[layerIndex].SetActive(value: false);
			linkANIs[layerIndex] = null;
		}
		if (linkGOs_SpritePlay_WaterEffect[layerIndex] != null && linkGOs_SpritePlay_WaterEffect[layerIndex].activeSelf)
		{
			playObjectManager.Remove(linkGOs_SpritePlay_WaterEffect[layerIndex].GetComponent<SpritePlay_WaterEffect>());
			linkGOs_SpritePlay_WaterEffect[layerIndex].SetActive(value: false);
			linkSPs[layerIndex] = null;
		}
		// NONE makes ApplyTransform skip this track.
		linkTypes[layerIndex] = ANIKEY_LINK_TYPE.NONE;
	}

	/// <summary>
	/// Attaches or updates the child object a key asks for on one track, creating the GameObject
	/// the first time and reusing the cached one afterward.
	/// </summary>
	public void LinkAniObject(AniKey aniKey, int layerIndex)
	{
		if (animationData.bDontRendering)
		{
			return;
		}
		if (animationData == null || aniKey == null)
		{
			return;
		}
		// Skips a key already applied to this track unless it is the track's first key (no
		// previous key), so first keys are re-applied, for example on a loop restart.
		if (linkAniKeys[layerIndex] == aniKey && aniKey.GetPrevKey() != null)
		{
			return;
		}
		AniLib aniLib = animationData.GetAniLib();
		AniTrack aniTrack = GetAniTrack(layerIndex);
		int linkIndex = aniTrack.GetLinkIndex();
		// Link type 0 attaches a sprite from the library and type 1 attaches a nested clip;
		// linkIndex selects the library entry.
		switch (aniTrack.GetLinkType())
		{
		case 0:
			// Motion -1 means detach. The key is still recorded, but linkTypes stays NONE as set
			// by UnLinkAniObject.
			if (aniKey.GetLinkMotion() == -1)
			{
				UnLinkAniObject(layerIndex);
				linkAniKeys[layerIndex] = aniKey;
				return;
			}
			SPRITE_DATA.SpriteData libSpr = aniLib.GetLibSpr(linkIndex);
			SpritePlay spritePlay = null;
			// Tracks without a grid of weight vertices use a plain SpritePlay; tracks with one use
			// SpritePlay_WaterEffect.
			if (aniTrack.gridWeightVertex == null)
			{
				if (linkGOs_SpritePlay[layerIndex] == null)
				{
					linkGOs_SpritePlay[layerIndex] = new GameObject(aniTrack.name);
					spritePlay = linkGOs_SpritePlay[layerIndex].AddComponent<SpritePlay>();
					// Children are inserted at layerIndex * 100, which keeps them ordered by track
					// index in the manager.
					playObjectManager.Insert(layerIndex * 100, spritePlay);
					spritePlay.SetSpriteDataMotion(libSpr, aniKey.GetLinkMotion());
					spritePlay.nLoopCount = aniKey.linkLoopCount;
				}
				else
				{
					spritePlay = linkGOs_SpritePlay[layerIndex].GetComponent<SpritePlay>();
					if (!linkGOs_SpritePlay[layerIndex].activeSelf)
					{
						// On reactivation the sprite data is reloaded only if the library sprite
						// changed; a motion change is handled after the branches.
						if (spritePlay.GetSpriteData() != libSpr)
						{
							spritePlay.SetSpriteDataMotion(libSpr, aniKey.GetLinkMotion());
						}
						linkGOs_SpritePlay[layerIndex].SetActive(value: true);
						playObjectManager.Insert(layerIndex * 100, spritePlay);
					}
				}
			}
			else if (linkGOs_SpritePlay_WaterEffect[layerIndex] == null)
			{
				linkGOs_SpritePlay_WaterEffect[layerIndex] = new GameObject(aniTrack.name);
				linkGOs_SpritePlay_WaterEffect[layerIndex].transform.localPosition = Vector3.zero;
				SpritePlay_WaterEffect spritePlay_WaterEffect = linkGOs_SpritePlay_WaterEffect[layerIndex].AddComponent<SpritePlay_WaterEffect>();
				spritePlay = spritePlay_WaterEffect;
				// The water effect is set up from the track's first key weight position and the
				// grid's split counts, and is set up again each time it is reactivated.
				spritePlay_WaterEffect.Setup(aniTrack.GetKey(0).GetfWeightPosX(), aniTrack.GetKey(0).GetfWeightPosY(), aniTrack.gridWeightVertex.widthSpllitCount, aniTrack.gridWeightVertex.heightSpllitCount, this, layerIndex);
				spritePlay.SetSpriteDataMotion(libSpr, aniKey.GetLinkMotion());
				spritePlay.nLoopCount = aniKey.linkLoopCount;
				playObjectManager.Insert(layerIndex * 100, spritePlay);
			}
			else
			{
				SpritePlay_WaterEffect spritePlay_WaterEffect2 = linkGOs_SpritePlay_WaterEffect[layerIndex].GetComponent<SpritePlay_WaterEffect>();
				spritePlay = spritePlay_WaterEffect2;
				if (!linkGOs_SpritePlay_WaterEffect[layerIndex].activeSelf)
				{
					linkGOs_SpritePlay_WaterEffect[layerIndex].SetActive(value: true);
					spritePlay_WaterEffect2.Setup(aniTrack.GetKey(0).GetfWeightPosX(), aniTrack.GetKey(0).GetfWeightPosY(), aniTrack.gridWeightVertex.widthSpllitCount, aniTrack.gridWeightVertex.heightSpllitCount, this, layerIndex);
					playObjectManager.Insert(layerIndex * 100, spritePlay);
				}
			}
			// Switches motion only when it differs, so the loop count is reset only on an actual
			// change.
			if (spritePlay.motionIndex != aniKey.GetLinkMotion())
			{
				spritePlay.SetMotion(aniKey.GetLinkMotion());
				spritePlay.nLoopCount = aniKey.linkLoopCount;
			}
			linkSPs[layerIndex] = spritePlay;
			spritePlay.linkTrackIndex = layerIndex;
			break;
		// A nested clip uses the key's link loop count as its loop maximum.
		case 1:
		{
			if (aniKey.GetLinkMotion() == -1)
			{
				// Unlike the sprite case this breaks rather than returns, so linkTypes and
				// linkAniKeys below are still written after unlinking.
				UnLinkAniObject(layerIndex);
				break;
			}
			AnimationData libClip = aniLib.GetLibClip(linkIndex);
			AnimationPlay animationPlay = null;
			if (linkGOs_AnimationPlay[layerIndex] == null)
			{
				linkGOs_AnimationPlay[layerIndex] = new GameObject(aniTrack.name);
				animationPlay = linkGOs_AnimationPlay[layerIndex].AddComponent<AnimationPlay>();
				playObjectManager.Insert(layerIndex * 100, animationPlay);
				animationPlay.SetAnimationData(libClip, (int)aniKey.linkLoopCount);
				animationPlay.bEndAnimation = false;
				animationPlay.SetAnimation(aniKey.GetLinkMotion());
			}
			else
			{
				animationPlay = linkGOs_AnimationPlay[layerIndex].GetComponent<AnimationPlay>();
				if (!linkGOs_AnimationPlay[layerIndex].activeSelf)
				{
					linkGOs_AnimationPlay[layerIndex].SetActive(value: true);
					playObjectManager.Insert(layerIndex * 100, animationPlay);
					if (animationPlay.animationData != libClip)
					{
						animationPlay.SetAnimationData(libClip, (int)aniKey.linkLoopCount);
					}
					animationPlay.bEndAnimation = false;
					animationPlay.SetAnimation(aniKey.GetLinkMotion());
				}
				else if (animationPlay.animationData != libClip)
				{
					animationPlay.SetAnimationData(libClip, (int)aniKey.linkLoopCount);
					animationPlay.bEndAnimation = false;
					animationPlay.SetAnimation(aniKey.GetLinkMotion());
				}
				else if (animationPlay.currAniIdx != aniKey.GetLinkMotion())
				{
					animationPlay.SetAnimation(aniKey.GetLinkMotion());
				}
			}
			linkANIs[layerIndex] = animationPlay;
			animationPlay.linkTrackIndex = layerIndex;
			break;
		}
		}
		// Recording type and key here is what later lets ApplyTransform and the repeat-key check
		// see this link.
		linkTypes[layerIndex] = (ANIKEY_LINK_TYPE)aniTrack.GetLinkType();
		linkAniKeys[layerIndex] = aniKey;
	}

	/// <summary>
	/// Rotates the vector about the z axis by angle degrees, treating it as a row vector. For
	/// example, (1, 0, 0) at 90 gives x = cos 90 = 0 and y = sin 90 = 1. With m33 = 1 and the other
	/// w terms 0, w is 1 and the division leaves the result unchanged.
	/// </summary>
	public void RotateZ(ref Vector3 outputVec, float angle)
	{
		Matrix4x4 rotation = default(Matrix4x4);
		rotation.m22 = (rotation.m33 = 1f);
		rotation.m00 = Mathf.Cos(Mathf.Deg2Rad * angle);
		rotation.m01 = Mathf.Sin(Mathf.Deg2Rad * angle);
		rotation.m10 = -Mathf.Sin(Mathf.Deg2Rad * angle);
		rotation.m11 = Mathf.Cos(Mathf.Deg2Rad * angle);
		float x = outputVec.x * rotation.m00 + outputVec.y * rotation.m10 + outputVec.z * rotation.m20 + rotation.m30;
		float y = outputVec.x * rotation.m01 + outputVec.y * rotation.m11 + outputVec.z * rotation.m21 + rotation.m31;
		float z = outputVec.x * rotation.m02 + outputVec.y * rotation.m12 + outputVec.z * rotation.m22 + rotation.m32;
		float w = outputVec.x * rotation.m03 + outputVec.y * rotation.m13 + outputVec.z * rotation.m23 + rotation.m33;
		float invW = 1f / w;
		outputVec.Set(x * invW, y * invW, z * invW);
	}

	public void SetFrameZero()
	{
		SetFrameZero(bSetAnimation: false);
	}

	/// <summary>
	/// Rewinds to frame 0 and evaluates it with bEndAnimation forced true, so AnimationProc neither
	/// runs loop logic nor advances the frame. The previous flag is restored afterward.
	/// </summary>
	public void SetFrameZero(bool bSetAnimation)
	{
		currFrameIdx = 0;
		currEventIdx = 0;
		Animation_ animation_ = animationData.GetAniInfo(currAniIdx);
		if (animation_ == null)
		{
			return;
		}
		// Needed because AnimationProc only moves key indices forward; without it each track would
		// stay on its last key.
		Array.Clear(aniKeyIdx, 0, aniKeyIdx.Length);
		bool bPrevEndAnimation = bEndAnimation;
		bEndAnimation = true;
		AnimationProc();
		bEndAnimation = bPrevEndAnimation;
		// Outside SetAnimation, queues link requests for the restart. A track whose key in effect
		// starts after frame 0 is detached, and a track without motion continuation is relinked to
		// that key. Continuing tracks keep their child as it is.
		if (!bSetAnimation)
		{
			for (int i = 0; i < animation_.aniTracks.Length; i++)
			{
				AniTrack aniTrack = animation_.aniTracks[i];
				AniKey key = aniTrack.GetKey(aniKeyIdx[i]);
				if (key.GetFrameIdx() > 0)
				{
					aniLinkInfo[i] = unLinkKey;
				}
				else if (!aniTrack.GetMotionContinues())
				{
					aniLinkInfo[i] = key;
				}
			}
		}
	}

	public bool SetResetAnimation()
	{
		return SetAnimation(currAniIdx);
	}

	/// <summary>
	/// Switches to clip index and evaluates its frame 0. The event list is cleared and the
	/// motion-change flag is set even when the index turns out to be invalid.
	/// </summary>
	public bool SetAnimation(int index)
	{
		listEventOccurIdx.Clear();
		bMotionChangeOccur = true;
		if (index < 0 || index >= animationData.aniInfos.Length)
		{
			return false;
		}
		Animation_ animation_ = animationData.aniInfos[index];
		if (animation_ == null)
		{
			return false;
		}
		// Unlinks every track of the previous clip and forgets its keys, so LinkAniObject's
		// repeat-key check cannot suppress relinking in the new clip.
		if (currAniIdx != -1)
		{
			int currentTrackCnt = animationData.aniInfos[currAniIdx].GetTrackCnt();
			for (int i = 0; i < currentTrackCnt; i++)
			{
				UnLinkAniObject(i);
				linkAniKeys[i] = null;
			}
		}
		aniTotalFrame = animation_.GetTotalFrame();
		currAniIdx = index;
		currFrameIdx = 0;
		currEventIdx = 0;
		// Keys that start at frame 0 are linked immediately, and pending requests are cleared.
		// This is why SetFrameZero is then told not to queue links.
		for (int j = 0; j < animation_.aniTracks.Length; j++)
		{
			if (animation_.aniTracks[j].aniKey[0].GetFrameIdx() == 0)
			{
				LinkAniObject(animation_.aniTracks[j].aniKey[0], j);
			}
			aniLinkInfo[j] = null;
		}
		SetFrameZero(bSetAnimation: true);
		ApplyTransform();
		// Children are refreshed without advancing, so they show their own current frame straight
		// away.
		playObjectManager.UpdateAnimationRecusively();
		return true;
	}

	public void SetAnimationData(AnimationData aniData)
	{
		SetAnimationData(aniData, 0);
	}

	/// <summary>
	/// Swaps the data with reference counting: the old data is released and the new data retained.
	/// The per-track arrays are rebuilt from maxTrack only when the data object changes. currAniIdx
	/// becomes -1, so SetAnimation must be called before anything plays.
	/// </summary>
	public void SetAnimationData(AnimationData aniData, int loopcount)
	{
		// The local holds the previous data, which is compared with aniData below.
		AnimationData animationData = this.animationData;
		if (this.animationData != null)
		{
			this.animationData.Release();
		}
		this.animationData = aniData.Retain();
		SetMaxLoopCnt(loopcount);
		currAniIdx = -1;
		if (animationData != aniData)
		{
			if (animationData != null)
			{
				// Children created for the previous data are destroyed before the track arrays are
				// replaced.
				playObjectManager.DestroyAllObject(false);
			}
			int trackCount = this.animationData.maxTrack;
			aniKeyIdx = new int[trackCount];
			aniU = new float[trackCount];
			aniV = new float[trackCount];
			aniLinkInfo = new AniKey[trackCount];
			aniColor_Tracks = new Color[trackCount];
			aniSmoothSpeed = new SmoothSpeed[trackCount];
			aniMatrix_Tracks = new Matrix2D[trackCount];
			linkGOs_SpritePlay = new GameObject[trackCount];
			linkGOs_SpritePlay_WaterEffect = new GameObject[trackCount];
			linkGOs_AnimationPlay = new GameObject[trackCount];
			linkSPs = new SpritePlay[trackCount];
			linkANIs = new AnimationPlay[trackCount];
			linkAniKeys = new AniKey[trackCount];
			linkTypes = new ANIKEY_LINK_TYPE[trackCount];
			for (int i = 0; i < trackCount; i++)
			{
				aniSmoothSpeed[i] = new SmoothSpeed();
				linkTypes[i] = ANIKEY_LINK_TYPE.NONE;
			}
		}
		bEndAnimation = false;
	}

	public static AnimationPlay CreateAnimationPlay(PlayObjectBase playParentObject, string name, int animationIdx = 0)
	{
		AnimationPlay animationPlay = CreateAnimationPlay(name, animationIdx);
		if (animationPlay != null)
		{
			playParentObject.playObjectManager.InsertToLast(animationPlay);
		}
		return animationPlay;
	}

	/// <summary>
	/// Finds the clip by name in SprMotManager group 0 and logs a warning if it is missing. T must
	/// be AnimationPlay or derive from it, because setup goes through the AnimationPlay cast.
	/// </summary>
	public static T CreateAnimationPlay<T>(string name, int animationIdx) where T : PlayObjectBase, IPlayObjectManager
	{
		AnimationData aniDataPtr = SprMotManager.GetAniDataPtr(0, SprMotManager.GetAniDataIdx(0, name));
		if (aniDataPtr == null)
		{
			Debug.LogWarning("Can't Find Animation File = " + name);
			return null;
		}
		AnimationPlay animationPlay = new GameObject().AddComponent<T>() as AnimationPlay;
		animationPlay.SetAnimationData(aniDataPtr);
		animationPlay.bEndAnimation = false;
		animationPlay.SetAnimation(animationIdx);
		return animationPlay as T;
	}

	public static AnimationPlay CreateAnimationPlay(string name, int animationIdx = 0)
	{
		// Returns null without logging when the name is not found.
		AnimationData aniDataPtr = SprMotManager.GetAniDataPtr(0, SprMotManager.GetAniDataIdx(0, name));
		if (aniDataPtr == null)
		{
			return null;
		}
		return CreateAnimationPlay(aniDataPtr, animationIdx);
	}

	public static AnimationPlay CreateAnimationPlay(PlayObjectBase playParentObject, AnimationData aniData, int animationIdx = 0)
	{
		AnimationPlay animationPlay = CreateAnimationPlay(aniData, animationIdx);
		if (animationPlay != null)
		{
			playParentObject.playObjectManager.InsertToLast(animationPlay);
		}
		return animationPlay;
	}

	public static AnimationPlay CreateAnimationPlay(AnimationData aniData, int animationIdx)
	{
		AnimationPlay animationPlay = new GameObject().AddComponent<AnimationPlay>();
		animationPlay.SetAnimationData(aniData);
		animationPlay.bEndAnimation = false;
		animationPlay.SetAnimation(animationIdx);
		return animationPlay;
	}

	public static AnimationPlay CreateAnimationPlay(AnimationData aniData, int animationIdx, string strname)
	{
		return CreateAnimationPlay(aniData, animationIdx, strname, 0f);
	}

	/// <summary>
	/// SetZLayer runs after setup so the depth is applied to the finished object.
	/// </summary>
	public static AnimationPlay CreateAnimationPlay(AnimationData aniData, int animationIdx, string strname, float layer)
	{
		AnimationPlay animationPlay = new GameObject(strname).AddComponent<AnimationPlay>();
		animationPlay.SetAnimationData(aniData);
		animationPlay.bEndAnimation = false;
		animationPlay.SetAnimation(animationIdx);
		animationPlay.SetZLayer(layer);
		return animationPlay;
	}

	protected override void Awake()
	{
		base.Awake();
		base.gameObject.isStatic = true;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Applies each sprite-linked track's UV animation as an offset from the sprite's default
	/// texture offset, with V subtracted. Tracks with U and V both zero are skipped, which leaves
	/// the material offset as it is.
	/// </summary>
	private void ApplyTransform()
	{
		if (currAniIdx == -1 || animationData.aniInfos.Length <= currAniIdx)
		{
			return;
		}
		Animation_ animation_ = animationData.aniInfos[currAniIdx];
		if (animation_ == null)
		{
			return;
		}
		for (int i = 0; i < animation_.GetTrackCnt(); i++)
		{
			if (linkTypes[i] == ANIKEY_LINK_TYPE.NONE)
			{
				continue;
			}
			if ((int)linkTypes[i] == 0)
			{
				SpritePlay spritePlay = linkSPs[i];
				if (aniU[i] != 0f || aniV[i] != 0f)
				{
					spritePlay.renderer.material.mainTextureOffset = new Vector2(spritePlay.textureOffset_Default.x + aniU[i], spritePlay.textureOffset_Default.y - aniV[i]);
				}
			}
		}
	}

	/// <summary>
	/// True only once currFrameIdx has passed aniTotalFrame, that is, after the last frame has been
	/// evaluated.
	/// </summary>
	public bool IsLastAnimation()
	{
		if (aniTotalFrame >= currFrameIdx)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Evaluates all tracks at currFrameIdx and handles the end of a pass. Returns false when
	/// nothing can be evaluated or after a reset to the first animation, which FixedPlay treats as
	/// a tick to skip.
	/// </summary>
	private bool AnimationProc()
	{
		if (animationData == null)
		{
			return false;
		}
		if (currAniIdx == -1)
		{
			return false;
		}
		Animation_ animation_ = animationData.aniInfos[currAniIdx];
		if (animation_ != null)
		{
			// With bEndAnimation set (stopped, or evaluating only for SetFrameZero and
			// UpdateAnimationRecursively), loop handling and frame advance are skipped.
			if (!bEndAnimation)
			{
				// For example, aniTotalFrame 30 plays frames 0 through 30; the loop branch runs
				// when currFrameIdx reaches 31.
				if (aniTotalFrame >= currFrameIdx)
				{
					for (int i = 0; i < animation_.GetTrackCnt(); i++)
					{
						aniSmoothSpeed[i].Play();
					}
				}
				else
				{
					// With loopMax 3, passes 1 and 2 restart and pass 3 ends. On a restart, frame
					// 0 is evaluated, the next tick plays frame 1, and prevFrame 0 makes FixedPlay
					// fire frame-0 events.
					loopCnt++;
					if (loopCnt < loopMax || loopMax == 0)
					{
						SetFrameZero();
						currFrameIdx++;
						prevFrame = 0;
						return true;
					}
					// If neither end option is set, execution falls through and evaluates tracks
					// at the current index, which then stays fixed because bEndAnimation is now
					// true.
					bEndAnimation = true;
					if (bLoopEndToFirstFrame)
					{
						SetFrameZero();
						return true;
					}
					if (bLoopEndToResetAnimation)
					{
						SetResetAnimation();
						return false;
					}
				}
			}
			Matrix2D matrix2D = Matrix2D.Identity;
			float scaleX = 0f;
			float scaleY = 0f;
			float offsetX = 0f;
			float offsetY = 0f;
			for (int j = 0; j < animation_.aniTracks.Length; j++)
			{
				AniTrack aniTrack = animation_.aniTracks[j];
				int keyIdx = aniKeyIdx[j];
				AniKey aniKey = aniTrack.GetKey(keyIdx);
				// A missing key leaves the track at identity.
				if (aniKey == null)
				{
					aniMatrix_Tracks[j].SetIdentity();
					continue;
				}
				AniKey nextKey = aniKey.GetNextKey();
				// Moves to the next key when its frame arrives, at most one key per call, so keys
				// are reached only by stepping frame by frame.
				if (nextKey != null && nextKey.GetFrameIdx() == currFrameIdx)
				{
					aniKey = aniKey.GetNextKey();
					keyIdx = ++aniKeyIdx[j];
					nextKey = aniKey.GetNextKey();
				}
				// The track has not started yet, so its matrix entry is not rewritten in this
				// call.
				if (aniKey.GetFrameIdx() > currFrameIdx)
				{
					continue;
				}
				// One frame after a track's last key, while playing, a detach is requested. For
				// example, a last key at frame 20 queues the unlink while frame 21 is evaluated.
				if (!bEndAnimation && aniKey.GetFrameIdx() + 1 == currFrameIdx && keyIdx == aniTrack.GetKeyCnt() - 1)
				{
					aniLinkInfo[j] = unLinkKey;
				}
				else if (aniKey.GetFrameIdx() == currFrameIdx)
				{
					if (currFrameIdx != 0 && keyIdx == 0)
					{
						aniLinkInfo[j] = aniKey;
					}
					else if (keyIdx > 0 && aniKey.prevKey.linkMotion != aniKey.linkMotion)
					{
						aniLinkInfo[j] = aniKey;
					}
					if (nextKey != null && aniKey.GetSmoothLevel() != 0)
					{
						aniSmoothSpeed[j].SetSmooth(nextKey.GetFrameIdx() - aniKey.GetFrameIdx(), 1f, aniKey.GetSmoothLevel());
					}
				}
				else
				{
					// Between keys, any pending request for the track is cleared.
					aniLinkInfo[j] = null;
				}
				// A tweened key with a following key is blended toward it by amt. Linearly, a key
				// at 10 and a next key at 20 give amt 0.5 at frame 15.
				if (aniKey.GetbTWin() && nextKey != null)
				{
					float amt = 0f;
					if (aniKey.GetSmoothLevel() != 0)
					{
						amt = 1f - aniSmoothSpeed[j].GetfTotalLength();
					}
					else
					{
						amt = (float)(currFrameIdx - aniKey.GetFrameIdx()) / (float)(nextKey.GetFrameIdx() - aniKey.GetFrameIdx());
					}
					// U and V are driven by speed, not by the next key: for example, fU 0, speed
					// 0.2 and amt 0.5 give 0.1.
					if (aniKey.GetfSpeedU() == 0f)
					{
						aniU[j] = aniKey.GetfU();
					}
					else
					{
						aniU[j] = aniKey.GetfU() + aniKey.GetfSpeedU() * amt;
					}
					if (aniKey.GetfSpeedV() == 0f)
					{
						aniV[j] = aniKey.GetfV();
					}
					else
					{
						aniV[j] = aniKey.GetfV() + aniKey.GetfSpeedV() * amt;
					}
					// Scale blends between keys: for example, 1 toward 2 at amt 0.25 gives 1.25.
					if (aniKey.GetfScaleX() == nextKey.GetfScaleX())
					{
						scaleX = aniKey.GetfScaleX();
					}
					else
					{
						scaleX = aniKey.GetfScaleX() + (nextKey.GetfScaleX() - aniKey.GetfScaleX()) * amt;
					}
					if (aniKey.GetfScaleY() == nextKey.GetfScaleY())
					{
						scaleY = aniKey.GetfScaleY();
					}
					else
					{
						scaleY = aniKey.GetfScaleY() + (nextKey.GetfScaleY() - aniKey.GetfScaleY()) * amt;
					}
					// A nonzero key angle is baked in with the scale; the blend toward the next
					// key's angle is added later as angleDelta.
					if (aniKey.GetfAngle() != 0f)
					{
						scale._11 = scaleX;
						scale._22 = scaleY;
						rotate.SetRotate(aniKey.GetfAngle());
						matrix2D = scale * rotate;
					}
					else
					{
						matrix2D.SetScale(scaleX, scaleY);
					}
					float posX = 0f;
					float posY = 0f;
					float pivotX = 0f;
					float pivotY = 0f;
					float guideAngle = 0f;
					// On a guide line, the position follows the curve, sampled at the number of
					// frames since the track's first key. The key's position minus its gizmo is
					// added as an offset, the pivot is the curve point, and auto-angle adds the
					// curve angle.
					if (aniTrack.HasGuideLine())
					{
						Vector2 outCurvePos = default(Vector2);
						aniTrack.GetGuideLineCurvePoint(currFrameIdx - aniTrack.GetKey(0).GetFrameIdx(), ref outCurvePos);
						offsetX = outCurvePos.x;
						offsetY = outCurvePos.y;
						posX = offsetX + aniKey.GetfPosX() - aniKey.GetfGizimoX();
						posY = offsetY + aniKey.GetfPosY() - aniKey.GetfGizimoY();
						pivotX = outCurvePos.x;
						pivotY = outCurvePos.y;
						if (aniTrack.GetbGuideAutoAngle())
						{
							guideAngle = aniTrack.GetGuideLineCurveAngle(currFrameIdx - aniTrack.GetKey(0).GetFrameIdx());
						}
					}
					else
					{
						// Without a guide line, position and pivot shift together by the blended
						// gizmo movement; the difference in key positions is not used here.
						if (nextKey.GetfGizimoX() == aniKey.GetfGizimoX())
						{
							offsetX = 0f;
							posX = aniKey.GetfPosX();
							pivotX = aniKey.GetfGizimoX();
						}
						else
						{
							offsetX = (nextKey.GetfGizimoX() - aniKey.GetfGizimoX()) * amt;
							posX = aniKey.GetfPosX() + offsetX;
							pivotX = aniKey.GetfGizimoX() + offsetX;
						}
						if (nextKey.GetfGizimoY() == aniKey.GetfGizimoY())
						{
							offsetY = 0f;
							posY = aniKey.GetfPosY();
							pivotY = aniKey.GetfGizimoY();
						}
						else
						{
							offsetY = (nextKey.GetfGizimoY() - aniKey.GetfGizimoY()) * amt;
							posY = aniKey.GetfPosY() + offsetY;
							pivotY = aniKey.GetfGizimoY() + offsetY;
						}
					}
					// Translating by pos - pivot, rotating and then adding pivot rotates about the
					// pivot. With no rotation the net translation is just pos.
					matrix2D._31 += posX - pivotX;
					matrix2D._32 += posY - pivotY;
					float angleDelta = nextKey.GetfAngle() - aniKey.GetfAngle();
					if (angleDelta != 0f || guideAngle != 0f)
					{
						rotate.SetRotate(guideAngle + angleDelta * amt);
						matrix2D *= rotate;
					}
					matrix2D._31 += pivotX;
					matrix2D._32 += pivotY;
					// The next key's scale-move offset is rotated back by angleDelta and its
					// difference from this key's offset is blended by amt. That delta is rotated
					// by the current blended angle and added to the translation.
					Vector2 scaleMove = new Vector2(nextKey.GetfScaleMovePosX(), nextKey.GetfScaleMovePosY());
					BF2Math.v2Rotate(ref scaleMove, -angleDelta);
					Vector2 scaleMoveDelta = new Vector2((scaleMove.x - aniKey.GetfScaleMovePosX()) * amt, (scaleMove.y - aniKey.GetfScaleMovePosY()) * amt);
					BF2Math.v2Rotate(ref scaleMoveDelta, guideAngle + angleDelta * amt);
					matrix2D._31 += scaleMoveDelta.x;
					matrix2D._32 += scaleMoveDelta.y;
					if (nextKey.color.Equals(aniKey.color))
					{
						aniColor_Tracks[j] = aniKey.color;
					}
					else
					{
						aniColor_Tracks[j].a = (nextKey.color.a - aniKey.color.a) * amt + aniKey.color.a;
						aniColor_Tracks[j].r = (nextKey.color.r - aniKey.color.r) * amt + aniKey.color.r;
						aniColor_Tracks[j].g = (nextKey.color.g - aniKey.color.g) * amt + aniKey.color.g;
						aniColor_Tracks[j].b = (nextKey.color.b - aniKey.color.b) * amt + aniKey.color.b;
					}
				}
				else
				{
					float keyPosX = 0f;
					float keyPosY = 0f;
					float keyAngle = 0f;
					aniU[j] = aniKey.GetfU();
					aniV[j] = aniKey.GetfV();
					keyAngle += aniKey.GetfAngle();
					scale._11 = aniKey.GetfScaleX();
					scale._22 = aniKey.GetfScaleY();
					if (aniTrack.bHasGuideLine())
					{
						Vector2 outCurvePos2 = default(Vector2);
						aniTrack.GetGuideLineCurvePoint(currFrameIdx - aniTrack.GetKey(0).GetFrameIdx(), ref outCurvePos2);
						offsetX = outCurvePos2.x + (aniKey.GetfPosX() - aniKey.GetfGizimoX());
						offsetY = outCurvePos2.y + (aniKey.GetfPosY() - aniKey.GetfGizimoY());
						keyPosX += offsetX;
						keyPosY += offsetY;
						if (aniTrack.GetbGuideAutoAngle())
						{
							keyAngle += aniTrack.GetGuideLineCurveAngle(currFrameIdx - aniTrack.GetKey(0).GetFrameIdx());
						}
					}
					else
					{
						keyPosX += aniKey.GetfPosX();
						keyPosY += aniKey.GetfPosY();
					}
					rotate.SetRotate(keyAngle);
					matrix2D = scale * rotate;
					translate._31 = keyPosX;
					translate._32 = keyPosY;
					matrix2D *= translate;
					aniColor_Tracks[j] = aniKey.color;
				}
				aniMatrix_Tracks[j].Set(matrix2D);
			}
			// Parent composition runs only after every track's local matrix is known.
			for (int k = 0; k < animation_.GetSort_LinkTrackCnt(); k++)
			{
				int linkIdx = animation_.GetSort_LinkTrack(k);
				GetLinkObjectMatrix_Set(linkIdx);
			}
			// This object's color and matrix are applied to every allocated track entry, including
			// entries beyond the current clip's track count.
			for (int l = 0; l < aniMatrix_Tracks.Length; l++)
			{
				aniColor_Tracks[l] = aniColor_Tracks[l] * aniColor;
				aniMatrix_Tracks[l] = aniMatrix_Tracks[l] * aniMatrix;
			}
			if (!bEndAnimation && aniTotalFrame >= currFrameIdx)
			{
				currFrameIdx++;
			}
		}
		return true;
	}

	/// <summary>
	/// Fast-forwards a random number of ticks, from 0 to aniTotalFrame - 1, with sound disabled.
	/// Full ticks are run, so links and events happen as in normal play.
	/// </summary>
	public void SeekFrameRandom()
	{
		int seekFrame = UnityEngine.Random.Range(0, aniTotalFrame);
		bool bPrevSoundDisable = bSoundDisable;
		bSoundDisable = true;
		for (int i = 0; i < seekFrame; i++)
		{
			FixedPlay();
		}
		bSoundDisable = bPrevSoundDisable;
	}

	/// <summary>
	/// Advances one tick of playback and then brings children, UV offsets, events and the end
	/// callback up to date.
	/// </summary>
	public virtual void FixedPlay()
	{
		bMotionChangeOccur = false;
		// Captured before evaluation: true on the tick that evaluates the last frame, and the end
		// delegate is queued at the end of that tick.
		bool bReachEnd = !bEndAnimation && aniTotalFrame == currFrameIdx;
		bool bPlaying = !bEndAnimation;
		prevFrame = currFrameIdx;
		UpdateAniMatrix();
		// After a reset to the first animation, children are not run this tick.
		if (!AnimationProc())
		{
			if (bLoopEndToResetAnimation)
			{
				return;
			}
			if (!bEndAnimation)
			{
				playObjectManager.FixedPlay();
			}
			return;
		}
		// Link requests are applied after matrices are computed, and each request is cleared once
		// used.
		if (!bEndAnimation)
		{
			int currentTrackCnt = GetCurrentTrackCnt();
			for (int i = 0; i < currentTrackCnt; i++)
			{
				AniKey aniKey = aniLinkInfo[i];
				if (aniKey != null)
				{
					if (aniLinkInfo[i] == unLinkKey)
					{
						UnLinkAniObject(i);
					}
					else
					{
						LinkAniObject(aniKey, i);
					}
					aniLinkInfo[i] = null;
				}
			}
		}
		// Stopped clips only refresh children's matrices unless bAlwaysChildPlay keeps them
		// ticking.
		if (!bEndAnimation || bAlwaysChildPlay)
		{
			playObjectManager.FixedPlay();
		}
		else
		{
			playObjectManager.UpdateAnimationRecusively();
		}
		ApplyTransform();
		// Events fire only if the clip was playing at the start of the tick. Each consecutive
		// event whose frame equals prevFrame fires, and the scan stops at the first mismatch, so
		// events are reached only when listed in frame order.
		if (bPlaying)
		{
			Animation_ animation_ = animationData.aniInfos[currAniIdx];
			for (; currEventIdx < animation_.events.Length && animation_.events[currEventIdx].frameIdx == prevFrame; currEventIdx++)
			{
				EventOccur(animation_.events[currEventIdx]);
			}
		}
		if (bReachEnd && playEndDelegate != null)
		{
			PlayObjectRoot.dicPlayEndDelegate.Add(this, playEndDelegate);
		}
	}

	/// <summary>
	/// Releases the retained data before base cleanup and drops the child references.
	/// </summary>
	protected override void OnDestroy()
	{
		if (animationData != null)
		{
			animationData.Release();
		}
		animationData = null;
		base.OnDestroy();
		linkGOs_SpritePlay = null;
		linkGOs_SpritePlay_WaterEffect = null;
		linkGOs_AnimationPlay = null;
		linkSPs = null;
		linkANIs = null;
	}

	public PlayObjectManager GetPlayObjectManager()
	{
		return playObjectManager;
	}

	public void SetLayerInManager(int nLayer)
	{
		nLayerInManager = nLayer;
	}

	public int GetLayerInManager()
	{
		return nLayerInManager;
	}

	public GameObject GetGameObject()
	{
		return base.gameObject;
	}

	/// <summary>
	/// Checks linked sprites, then linked clips, in track order; the first id other than -1 wins.
	/// </summary>
	public override int checkCollisionWithPoint(Vector2 vPos)
	{
		foreach (SpritePlay spritePlay in linkSPs)
		{
			if (!(spritePlay == null))
			{
				int collisionId = spritePlay.checkCollisionWithPoint(vPos);
				if (collisionId != -1)
				{
					return collisionId;
				}
			}
		}
		foreach (AnimationPlay animationPlay in linkANIs)
		{
			if (!(animationPlay == null))
			{
				int collisionId2 = animationPlay.checkCollisionWithPoint(vPos);
				if (collisionId2 != -1)
				{
					return collisionId2;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Starts from an inverted rectangle and merges the bounds of linked sprites and clips. A left
	/// edge still at the start value is taken as no bounds found.
	/// </summary>
	public override bool GetBoundaryRectThisOnly(out SERect rc, bool bApplyAniMatrix)
	{
		rc = new SERect(100000f, 100000f, -100000f, -100000f);
		foreach (SpritePlay spritePlay in linkSPs)
		{
			if (!(spritePlay == null) && spritePlay.GetBoundaryRectThisOnly(out var spriteRect, bApplyAniMatrix))
			{
				rc.MergeRect(spriteRect);
			}
		}
		foreach (AnimationPlay animationPlay in linkANIs)
		{
			if (!(animationPlay == null) && animationPlay.GetBoundaryRectThisOnly(out var aniRect, bApplyAniMatrix))
			{
				rc.MergeRect(aniRect);
			}
		}
		if (rc.left == 100000f)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Unlike GetBoundaryRectThisOnly, merges the bounds of every child in playObjectManager.
	/// </summary>
	public override bool GetBoundaryRect(out SERect rc, bool bApplyAniMatrix)
	{
		rc = new SERect(100000f, 100000f, -100000f, -100000f);
		foreach (PlayObjectBase playObjectBase in playObjectManager.listPlayObjectManager)
		{
			if (playObjectBase.GetBoundaryRect(out var childRect, bApplyAniMatrix))
			{
				rc.MergeRect(childRect);
			}
		}
		if (rc.left == 100000f)
		{
			return false;
		}
		return true;
	}

	public override OrientedRect getCollisionBoxWithID(int id)
	{
		return getCollisionBoxWithID(id, bApplyAniMatrix: true);
	}

	public override OrientedRect getCollisionBoxWithID(int id, bool bApplyAniMatrix)
	{
		foreach (SpritePlay spritePlay in linkSPs)
		{
			if (spritePlay == null)
			{
				continue;
			}
			OrientedRect collisionBoxWithID = spritePlay.getCollisionBoxWithID(id, bApplyAniMatrix);
			if (collisionBoxWithID != null)
			{
				return collisionBoxWithID;
			}
		}
		foreach (AnimationPlay animationPlay in linkANIs)
		{
			if (!(animationPlay == null))
			{
				OrientedRect collisionBoxWithID2 = animationPlay.getCollisionBoxWithID(id, bApplyAniMatrix);
				if (collisionBoxWithID2 != null)
				{
					return collisionBoxWithID2;
				}
			}
		}
		return null;
	}

	public override enPlayObjectType GetPlayObjectType()
	{
		return enPlayObjectType.ANI;
	}

	/// <summary>
	/// Re-evaluates the current frame without advancing, because bEndAnimation is forced true for
	/// the call. It then applies UV offsets and recurses into the children.
	/// </summary>
	public override void UpdateAnimationRecursively()
	{
		UpdateAniMatrix();
		bool bPrevEndAnimation = bEndAnimation;
		bEndAnimation = true;
		AnimationProc();
		ApplyTransform();
		bEndAnimation = bPrevEndAnimation;
		foreach (IPlayObjectManager child in playObjectManager.listPlayObjectManager)
		{
			PlayObjectBase playObjectBase = child as PlayObjectBase;
			if (!(playObjectBase == null))
			{
				playObjectBase.UpdateAnimationRecursively();
			}
		}
	}

	/// <summary>
	/// Forwarded to every linked sprite, including water-effect sprites.
	/// </summary>
	public void SetZTest()
	{
		for (int i = 0; i < linkSPs.Length; i++)
		{
			if (!(linkSPs[i] == null))
			{
				linkSPs[i].SetZTest();
			}
		}
	}

	private void AnimtionEndFalse()
	{
		bEndAnimation = false;
	}

	/// <summary>
	/// Unity's Invoke finds the method by its string name, so renaming AnimtionEndFalse breaks this
	/// call without a compile error.
	/// </summary>
	public void SetbAnimtionEndFalseWithDelay(float fDelay)
	{
		Invoke("AnimtionEndFalse", fDelay);
	}

	/// <summary>
	/// Destroys the child objects through the manager; this GameObject itself remains.
	/// </summary>
	public void Destroy()
	{
		GetPlayObjectManager().DestroyAllObject(true);
	}

	/// <summary>
	/// Shifts the origin by (480, 320) and flips y. For example, (480, 320) maps to (0, 0) and (0,
	/// 0) maps to (-480, 320).
	/// </summary>
	public void SetObjectToAniPosition(float fX, float fY)
	{
		fX -= 480f;
		fY -= 320f;
		fY *= -1f;
		SetPosition(fX, fY);
	}

	public void SetScalePixelByWidth(float fWidth)
	{
		SetScalePixelByWidth(fWidth, bApplyAniMatrix: true);
	}

	/// <summary>
	/// Scales uniformly so the current bounds reach fWidth: a 100-wide rect with fWidth 200 gives
	/// scale 2. Nothing changes when no bounds are found.
	/// </summary>
	public void SetScalePixelByWidth(float fWidth, bool bApplyAniMatrix)
	{
		if (GetBoundaryRect(out var rc, bApplyAniMatrix))
		{
			float scale = fWidth / rc.width;
			SetScale(scale);
		}
	}

	/// <summary>
	/// True during the final pass. For example, loopMax 3 with loopCnt 2 gives true, and unlimited
	/// looping never ends.
	/// </summary>
	public bool IsWillAnimationEnd()
	{
		if (loopMax == 0)
		{
			return false;
		}
		if (loopMax - 1 <= loopCnt)
		{
			return true;
		}
		return false;
	}
}
