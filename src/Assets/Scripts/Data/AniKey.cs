// One key of an animation track: from its frame on, the track shows linkMotion with this transform, colour and UV.
using UnityEngine;

public class AniKey
{
	public int frameIdx;
	public int linkMotion = -1;	// -1 = unlink
	public byte linkLoopCount;	// 0 = loop forever
	public bool bTWin;	// tween towards the next key
	public int smoothLevel;

	public float fPosX;
	public float fPosY;
	public float fGizimoX;
	public float fGizimoY;
	public float fScaleX = 1f;
	public float fScaleY = 1f;
	public float fAngle;	// degrees
	public float fU;
	public float fV;
	public float fSpeedU;
	public float fSpeedV;
	public float fScaleMovePosX;
	public float fScaleMovePosY;
	public float fWeightPosX;
	public float fWeightPosY;

	public Color color = Color.white;

	public AniKey prevKey;
	public AniKey nextKey;

	public int GetFrameIdx(){ return frameIdx; }
	public int GetLinkMotion(){ return linkMotion; }
	public bool GetbTWin(){ return bTWin; }
	public int GetSmoothLevel(){ return smoothLevel; }

	public float GetfPosX(){ return fPosX; }
	public float GetfPosY(){ return fPosY; }
	public float GetfGizimoX(){ return fGizimoX; }
	public float GetfGizimoY(){ return fGizimoY; }
	public float GetfScaleX(){ return fScaleX; }
	public float GetfScaleY(){ return fScaleY; }
	public float GetfAngle(){ return fAngle; }
	public float GetfU(){ return fU; }
	public float GetfV(){ return fV; }
	public float GetfSpeedU(){ return fSpeedU; }
	public float GetfSpeedV(){ return fSpeedV; }
	public float GetfScaleMovePosX(){ return fScaleMovePosX; }
	public float GetfScaleMovePosY(){ return fScaleMovePosY; }
	public float GetfWeightPosX(){ return fWeightPosX; }
	public float GetfWeightPosY(){ return fWeightPosY; }

	public AniKey GetPrevKey(){ return prevKey; }
	public AniKey GetNextKey(){ return nextKey; }

	// i32 frame, i32 linkMotion, u8 linkLoopCount, bool tween, i32 smoothLevel,
	// f32 posX, posY, gizimoX, gizimoY, scaleX, scaleY, angle, u, v, speedU, speedV, scaleMovePosX, scaleMovePosY, weightPosX, weightPosY,
	// f32 r, g, b, a
	public void Load(SEBinaryReader br)
	{
		frameIdx = br.ReadInt32();
		linkMotion = br.ReadInt32();
		linkLoopCount = br.ReadByte();
		bTWin = br.ReadBoolean();
		smoothLevel = br.ReadInt32();

		fPosX = br.ReadSingle();
		fPosY = br.ReadSingle();
		fGizimoX = br.ReadSingle();
		fGizimoY = br.ReadSingle();
		fScaleX = br.ReadSingle();
		fScaleY = br.ReadSingle();
		fAngle = br.ReadSingle();
		fU = br.ReadSingle();
		fV = br.ReadSingle();
		fSpeedU = br.ReadSingle();
		fSpeedV = br.ReadSingle();
		fScaleMovePosX = br.ReadSingle();
		fScaleMovePosY = br.ReadSingle();
		fWeightPosX = br.ReadSingle();
		fWeightPosY = br.ReadSingle();

		color.r = br.ReadSingle();
		color.g = br.ReadSingle();
		color.b = br.ReadSingle();
		color.a = br.ReadSingle();
	}
}
