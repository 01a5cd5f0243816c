/*
 * Plain data containers for an animation: Animation_ holds its tracks, events, a boundary
 * rectangle and sort-link track indices, and derives the animation's length from the tracks' last
 * keys. WeightTweenData and GridWeightVertex only carry public fields, with GridWeightVertex
 * exposing its weight type through a getter.
 */
using UnityEngine;

public class Animation_
{
	public AniTrack[] aniTracks;
	public AnimationEventBase[] events;
	public SERect boundaryRect;
	public int[] sortLinkTracks;

	// non-save
	public int GetTrackCnt(){ return aniTracks.Length; }
	/// <summary>
	/// Returns null instead of throwing for an out-of-range index, e.g. idx 3 or -1 with three
	/// tracks.
	/// </summary>
	public AniTrack GetTrack(int idx)
	{
		if(idx < 0 || idx >= aniTracks.Length) return null;
		return aniTracks[idx];
	}
	
	public int GetSort_LinkTrackCnt(){ return sortLinkTracks.Length; }
	/// <summary>
	/// Unlike GetTrack there is no range check, so an out-of-range index throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int GetSort_LinkTrack(int idx){ return sortLinkTracks[idx]; }
	
	/// <summary>
	/// Takes the largest frame index among each track's last key, so tracks of 10 and 25 frames
	/// give 25; null tracks and null last keys are skipped, and no tracks gives 0.
	/// </summary>
	public int GetTotalFrame()
	{
		int totalFrame = 0;

		for(int i=0; i<GetTrackCnt(); i++)
		{
			AniTrack track = aniTracks[i];
			if(track == null) continue;

			AniKey lastKey = track.GetKey(track.GetKeyCnt()-1);
			if(lastKey == null) continue;

			if(totalFrame < lastKey.GetFrameIdx())
				totalFrame = lastKey.GetFrameIdx();
		}

		return totalFrame;
	}
}

public class WeightTweenData
{
	public bool[] randWeightDir = new bool[4];
	public float[] randWeight = new float[4];

	public GridWeightVertex gridWeightVertex;

	public float angle;
	public float scaleX;
	public float scaleY;

	public float gizimoX;
	public float gizimoY;

	public float linkerGizimoX;
	public float linkerGizimoY;

	public float posX;
	public float posY;

	public bool wave = false;
	public float wavePosX;
	public float wavePosY;
	public float waveDistance;
	public float wavePower;
}

public class GridWeightVertex
{
	public short rangeStart;
	public short rangeEnd;

	public int widthSpllitCount;
	public int heightSpllitCount;

	public float minWeight;
	public float maxWeight;

	public sbyte weightType;

	public float linearGizimoX;
	public float linearGizimoY;

	public sbyte GetWeightType(){ return weightType; }
}
