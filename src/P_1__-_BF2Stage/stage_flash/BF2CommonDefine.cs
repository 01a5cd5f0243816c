using UnityEngine;

public enum SLOT_POS
{
	START_POSX = 58,
	START_POSY = -138,
	WIDTH = 72,
	HEIGHT = 72
}

internal enum STAGE_GAMEDATA_TYPE
{
	NONE = 0,
	BF2,
}

internal enum ANIKEY_LINK_TYPE
{
	NONE = -1,
	SPRMOT,
	CLIP,
	PARTICLE,
}

public enum DIALOG_IMAGE
{
	MIN_RANGE = 40,		// 제일 작게 나올수 있는 사이즈..

	GAP_TOPBOTTOM = 60,	// 윗뚜껑과 아랫뚜껑과의 간격..
	SIZE_EDGE = 16,		// 이미지들의 최소 단위..
	SIZE_CENTER = SIZE_EDGE / 2,	// 모서리 + 가운데..

	DEFAULT_SIZEX = 780,	// 뚜껑 + 미니게임전적 + 여백..
		
		DEFAULT_X = 530,
		
		DEFAULT_HALF_X = 265,

		DEFAULT_Y = 170,
		DEFAULT_HALF_Y = 85,

		FISH_TOMBSTONE_SIZEY = 366,
}
