// One track of an animation: what it links (a sprite motion or a clip of the ANI's library), its parent track and its keys.
using UnityEngine;

public class AniTrack
{
	public string name;
	public AniKey[] aniKey;
	public GridWeightVertex gridWeightVertex;	// null = a plain sprite; otherwise a wave grid (SpritePlay_WaterEffect)

	private int linkType;	// ANIKEY_LINK_TYPE: 0 sprite motion, 1 clip, 2 particle
	private int linkIndex;	// index in AniLib's sprites or clips
	private int linkTrackIdx = -1;	// parent track, -1 = none
	private bool bMotionContinues;

	private Bezier guideLine;	// null = no guide line
	private bool bGuideAutoAngle;

	public AniKey GetKey(int idx)
	{
		if (aniKey == null || idx < 0 || idx >= aniKey.Length)
			return null;
		return aniKey[idx];
	}
	public int GetKeyCnt(){ return aniKey == null ? 0 : aniKey.Length; }

	public int GetLinkType(){ return linkType; }
	public int GetLinkIndex(){ return linkIndex; }
	public int GetLinkTrackIdx(){ return linkTrackIdx; }
	public bool GetMotionContinues(){ return bMotionContinues; }

	public bool HasGuideLine(){ return guideLine != null; }
	public bool bHasGuideLine(){ return guideLine != null; }
	public bool GetbGuideAutoAngle(){ return bGuideAutoAngle; }

	// frameIdx counts from the track's first key.
	public void GetGuideLineCurvePoint(int frameIdx, ref Vector2 outPos)
	{
		if (guideLine != null)
			guideLine.GetCurvePoint(frameIdx, ref outPos);
	}

	// The direction of the guide line at frameIdx, in degrees (as Matrix2D.SetRotate takes them).
	public float GetGuideLineCurveAngle(int frameIdx)
	{
		if (guideLine == null)
			return 0f;
		int frame0 = frameIdx;
		int frame1 = frameIdx + 1;
		int lastFrame = guideLine.GetConstantSpeedTotalFrame() - 1;
		if (frame1 > lastFrame)
		{
			frame1 = lastFrame;
			frame0 = lastFrame - 1;
		}
		if (frame0 < 0)
			frame0 = 0;
		Vector2 pos0 = Vector2.zero;
		Vector2 pos1 = Vector2.zero;
		guideLine.GetCurvePoint(frame0, ref pos0);
		guideLine.GetCurvePoint(frame1, ref pos1);
		if (pos0.x == pos1.x && pos0.y == pos1.y)
			return 0f;
		return Mathf.Atan2(pos1.y - pos0.y, pos1.x - pos0.x) * Mathf.Rad2Deg;
	}

	// binstr name, i32 linkType, i32 linkIndex, i32 linkTrackIdx, bool motionContinues,
	// bool hasGrid [i16 rangeStart, i16 rangeEnd, i32 widthSplit, i32 heightSplit, f32 minWeight, f32 maxWeight, i8 weightType, f32 linearGizimoX, f32 linearGizimoY],
	// bool hasGuideLine [bool autoAngle, i32 smoothLevel, i32 n × 3 × (f32 x, f32 y)],
	// i32 n × AniKey (frame order)
	public void Load(SEBinaryReader br)
	{
		name = br.ReadBinaryString();
		linkType = br.ReadInt32();
		linkIndex = br.ReadInt32();
		linkTrackIdx = br.ReadInt32();
		bMotionContinues = br.ReadBoolean();

		if (br.ReadBoolean())
		{
			gridWeightVertex = new GridWeightVertex();
			gridWeightVertex.rangeStart = br.ReadInt16();
			gridWeightVertex.rangeEnd = br.ReadInt16();
			gridWeightVertex.widthSpllitCount = br.ReadInt32();
			gridWeightVertex.heightSpllitCount = br.ReadInt32();
			gridWeightVertex.minWeight = br.ReadSingle();
			gridWeightVertex.maxWeight = br.ReadSingle();
			gridWeightVertex.weightType = br.ReadSByte();
			gridWeightVertex.linearGizimoX = br.ReadSingle();
			gridWeightVertex.linearGizimoY = br.ReadSingle();
		}

		int guideSmoothLevel = 0;
		if (br.ReadBoolean())
		{
			guideLine = new Bezier();
			bGuideAutoAngle = br.ReadBoolean();
			guideSmoothLevel = br.ReadInt32();
			int pointCount = br.ReadInt32();
			for (int i = 0; i < pointCount; i++)
			{
				BezierControlPoint point = new BezierControlPoint();
				for (int v = 0; v < point.vec.Length; v++)
					point.vec[v] = new Vector2(br.ReadSingle(), br.ReadSingle());
				guideLine.AddControlPoint(point);
			}
		}

		aniKey = new AniKey[br.ReadInt32()];
		for (int i = 0; i < aniKey.Length; i++)
		{
			aniKey[i] = new AniKey();
			aniKey[i].Load(br);
			if (i > 0)
			{
				aniKey[i].prevKey = aniKey[i - 1];
				aniKey[i - 1].nextKey = aniKey[i];
			}
		}

		// The guide line (two control points at least) is walked at constant speed over the track's frames.
		if (guideLine != null && (guideLine.GetControlPointCount() < 2 || aniKey.Length == 0))
			guideLine = null;
		if (guideLine != null)
			guideLine.CalculateConstantSpeed(aniKey[aniKey.Length - 1].frameIdx - aniKey[0].frameIdx + 1, guideSmoothLevel);
	}
}
