using UnityEngine;

// 아쿠아 맵 버전
public enum AQUA_FILE
{
	VERSION		= 1000000000,
	VERSION_1	= 1000000001,
	VERSION_2	= 1000000002,
	VERSION_3	= 1000000003,
	VERSION_4   = 1000000004,
	VERSION_5   = 1000000005,
	VERSION_6   = 1000000006,
	VERSION_7   = 1000000007,
	VERSION_8   = 1000000008,	// AQUA_MGR(배경, 꾸미기) 상점 아이템 타입 추가
	VERSION_9	= 1000000009,
	VERSION_10	= 1000000010,
	VERSION_11	= 1000000011,
	VERSION_12  = 1000000012,
	VERSION_13  = 1000000013,
	MAX			= 1000000014,

	LAST_VERSION = VERSION_13,
}

public enum AQUA_FISH_MAX
{
	_1 = 30,    // 어항 갯수 확장 (0번어항)
	_2 = 25,    // 어항 갯수 확장 (1번어항)
	_3 = 20,    // 어항 갯수 확장 (2번어항)
	_4 = 15,    // 어항 갯수 확장 (3번어항)
	_5 = 10,	// 어항 갯수 확장 (4번어항)
}

public enum AQUA_FISH_VIEW_MAX
{
	_1 = 10,    // 어항 출력 갯수 (0번어항)
	_2 = 9,    // 어항 출력 갯수 (1번어항)
	_3 = 8,    // 어항 출력 갯수 (2번어항)
	_4 = 7,    // 어항 출력 갯수 (3번어항)
	_5 = 6,	// 어항 출력 갯수 (4번어항)
}

public enum AQUA_CAMERA_LEVEL
{
	EXTEND    =  -1,	// 화면 상위
	REDUCTION =   1,	// 화면 하위

	MIN = EXTEND,
	_1  = 0,
	_2  = 1,
	_3  = 2,
	_4  = 3,
	_5  = 4,
	MAX = 5,
}

// 어항 번호 (0번 어항 다음).
public enum AQUARIUM_NUM
{
	AQUARIUM_1 = 1,
	AQUARIUM_2 = 2,
}

// AQUARIUM_OBJECT_01.ANI 의 애니메이션 번호.
public class EditorAquarium
{
	public class AquariumObject
	{
		public enum eAction
		{
			BUBBLE = 0,
		}
	}
}

public enum OBJ_ZOOM_LEVEL
{
	_1 = 1,
	_2 = 2,
	_3 = 3,
	_4 = 4,
	_5 = 5,
}

public enum OBJ_ZOOM_RATE
{
	_1 = 40,
	_2 = 50,
	_3 = 60,
	_4 = 80,
	_5 = 100,
}

public enum AQUAITEM_AQUA_MGR
{
	SCALE_EXTEND = 140600010,	// 어항 루프 늘림
}

public enum BF2STAGE_CELL
{
	WIDTH	= 30,
	WIDTH_H = 15,
	HEIGHT	= 30,
	HEIGHT_H= 15,
	HEIGHT_SMALL	= 15,
	HEIGHT_SMALL_H	= 8,

	START_WIDTH  = 120,
	START_HEIGHT = 60,

	WIDTH_COUNT  = 28,
	HEIGHT_TOTAL_COUNT = 20,
	HEIGHT_COUNT = 8,
	HEIGHT_SMALL_COUNT = 12,

	BOUNDARY_PIXEL = 240,
	BOUNDARY_START_INDEX = BOUNDARY_PIXEL - 16,

	WIDTH_TOTAL_PIXEL	= 840,
	HEIGHT_TOTAL_PIXEL	= HEIGHT * HEIGHT_COUNT + HEIGHT_SMALL * HEIGHT_SMALL_COUNT,
	HEIGHT_TOTAL_MAX_PIXEL	= 600,
}

public enum BF2STAGE_LAYER
{
	BG	= 0,
	B3	= 1,
	B2	= 2,
	B1	= 3,
	B0_5	= 4,
	C	= 5,
	F1	= 6,
	F1_5= 7,		// 장애물...캐릭터에 영향을 받는 어항 오브젝트.. 2015.04.14 추가..
	F2	= 8,		// Forground.. 캐릭터에 영향을 받지 않는 아쿠아 오브젝트.. 2015.04.14 추가..
	MINIGAME = 9,
	MAX = 10
}

public enum AQUA_ITEM_TYPE
{
	NONE = 0,
	BG = 1,
	SHINE = 2,
	OBJECT = 3,
	PATTERN_OBJECT = 4,
	AQUA_MANAGER = 5		// 어항 루프 늘림
}
public enum AQUA_ITEM
{
	EXTEND = 140600010,		// 어항 루프 늘림

	THEME_MIN = 140200000,
	
	THEME_BASIC =	140200010,
	THEME_DESERT = 140200050,
	THEME_ATLANTIS = 140200080,
	THEME_SPACE = 140200110,
	THEME_CHOCO = 140200140,

	THEME_MAX = 140201000,

	SHINE_MIN = 140500000,
	
	SHINE_BASIC = 140500010,
	SHINE_01 = 140500020,
	SHINE_02 = 140500030,
	SHINE_03 = 140500040,
	SHINE_04 = 140500050,
	SHINE_05 = 140500060,

	SHINE_MAX = 140500100
}

public enum AQUA_STRING
{
	// AQUA_FISH.cs
	NOTHING_COIN_INCART = 404070010,	// 별사탕이 부족합니다.
	INCART_PUSH_CANCEL	= 404070020,    // 사려고 했던 상품을 바구니에 넣을까요?

	// AquaInfo.cs
	BUYALL_ITEM			= 404060010,    // 한 아이템의 모든수량 일괄 구매 유도
	EXTEND_AQUARIUM_NOTICE = 404060020, // 어항을 확장하시겠습니까?
	ADD_AQUARIUM		= 404070030,    // 갯수 확장 + %d (생선 태마파크에서 별사탕으로 구매하실 수 있습니다.)
	EXTEND_AQUARIUM		= 404060030,    // 갯수 확장 + %d
	MAX_EXTEND_AQUARIUM	= 404060040,    // 최대 확장함
	MAX_FISH_COUNT		= 404060050,    // 갯수 제한 %d
	EXTEND_AQUARIUM_END = 404060060,	// 갯수 확장 예약 끝

	// AQUA_UI_DECORATION.cs
	NOTHING_COIN		= 404070040,    // 별사탕이 부족합니다.
	FISH_CREATECOIN		= 404060070,    // '%s'의 생일을 축하해요!	(물고기)
										//	생일 축하 기념으로 별사탕	%d 개가 지급되었어요.

	SELL_ITEMOBJECT		= 404060080,    // 상품의 학명 개(%d)와(과) 별사탕 %d개가 추가되었습니다.

	FISH_DYING			= 404060090,    //'%s'이(가) 오랜시간을 먹지 못해 그만..

	TOMBSTONE_MESSAGE	= 404080010,		// 죽은 물고기 메세지
	DEAD_FISH_MSG_EAT10UNDER = 404080020,	// 10번 이하 먹이를 줬을 때 나오는 메시지
	DEAD_FISH_MSG_EAT30UNDER = 404080030,	// 30번 이하 먹이를 줬을 때 나오는 메세지
	DEAD_FISH_MSG_EAT30OVER	 = 404080040,	// 30번 이상 먹이를 줬을 때 나오는 메세지

	FISH_MOVE_OTHER_AQUA = 404060100,	// 물고기옮겨라
	FISH_FOOD_MAX		 = 404060110,	// 먹이가 가득참
	FISH_FOOD_BUY_INSHOP = 404070050,	// 먹이 구매
	FISH_SELL			 = 404070060,	// 판매
	AQUA_EXTEND_CLICK	 = 404070070,	// 어항을 느려서 별사탕이 부족합니다~~

	ROLLING_MESSAGE		= 404020010,		// 흘러가는 메세지 사용

	FISH_DONT_MOVE		= 404060120,	// 물고기 못 옮김
}
public enum DATE_TIME_TICK : long
{
	HOUR = 36000000000L,
	MINUTE = 600000000L,
	SECOND = 10000000L,

	DAY_7 = HOUR * 24 * 7,
}

public enum FISH_ANIMOTION
{
	INFO = 0,	// 물고기 기본 동작 <물고기가 무리지을때 반드시 동일해야합니다.>

	MOVE,		// 물고기 움직임
	FAST_MOVE,	// 물고기 빠른 움직임

	WALL_OF_FISH,	// 물고기 벽


}

public enum FISH_STOMACH
{
	SECOND = 60,
	MINUTE = 60,
	CLOCK = 24,
	DAY = SECOND * MINUTE * CLOCK,	// Include 60(Second)  * 60(Minute) * 24(Hour) --> 86,400

	ANGRY = 0,
	NORMAL = (3 * DAY), // 3 Day --> 259,200
	HAPPY = (4 * DAY),	// 4 Day --> 345,600
	DAY_7 = (7 * DAY),
	DAY_30 = (30 * DAY),

	MAX = (DAY * 7),
}

public enum FISH_STATE
{
	HAPPY = 0,
	NORMAL,
	ANGRY,
	DEAD,
}

public enum FISH_HUNGRY_FLAG
{
	NOT = 0,	// 행복
	SET,		// 짜증으로 변경..
	UNSET,		// 화남으로 변경..

	COUNT = 30,
}

public enum FISHFOOD_RATE
{
	NORMAL = 1,
	ADV_1 = 2,
	ADV_2 = 3,
	ADV_3 = 6,
	PREMIUM = 12,
}

internal enum FISHINFO
{
	STAYCOUNT = 20,
}

public enum FISH_AFFECTION
{
	FOOD_COUNT_10 = 10,
	FOOD_COUNT_30 = 30,
}
internal enum FISHZOOMSTATE
{
	NONE = 0,
	ZOOMIN,				// 커짐
	STAY,				// 멈춤
	ZOOMOUT,			// 작아짐
}
public enum FISH_Y_RANGE
{
	TOP = 0,				// 어항 천장
	BOTTOM_80RATE = 426,		// 어항 80%의 높이..

	GAP_Y = 40,
}

internal enum INFO_TEXT_MOTION
{
	LINE_BREAK = 0,		// Is not motion.. It's line break..
	FISH_ESCAPED,		// 물고기가 도망갔어요..이런..
						// It's escaped you..
	AWESOME,			// 굉장해요..
					// AWESOME..
	GREAT,				// 대단해요..
					// GREAT..
	GOOD_JOB,			// 잘했어요..
					// GOOD_JOB..
	BAD,				// 실수예요..
					// BAD..
	HOOK_IT,			// 바늘을 걸지 못했어요..
					// HOOK_IT..
	NICE_MOVE,			// 훌륭해요..
					// NICE_MOVE..
	SHAKE_ROD,			// 흔들어주세요..
					// SHAKE_ROD..
	YOU_MISSED,			// 놓쳤어요..
					// YOU_MISSED..
	BAD_TUT,			// 실수예요..
					// BAD..
	NICE_MOVE_TUT,		// 훌륭해요..
					// NICE_MOVE..
	GRATE_MG,			// Mini Game Only..
					// GREAT..
	AWESOME_MG,			// Mini Game Only..
					// AWESOME..
}

public enum ACTIVE_ITEM
{
	LAYER = 200000,
}

public enum INVEN_CHARACTER_IDX
{
	BRENDAN_NORMAL = 0,
	BRENDAN_ACTION = 1,
	BRENDAN_BLACK = 2,

	JOE_NORMAL = 3,
	JOE_ACTION = 4,
	JOE_BLACK = 5,

	ARIEL_NORMAL = 6,
	ARIEL_ACTION = 7,
	ARIEL_BLACK = 8,

}

public enum INVENTORY_INFO
{
	EQUIP_SLOT_MAX = 6,	// 장비슬롯 갯수..
		
	TAB_MAX = 4,		// 인벤토리의 탭갯수..
	
	SLOT_WIDTH  = 4,
	SLOT_HEIGHT = 3,
	
	SLOT_MAX = SLOT_WIDTH * SLOT_HEIGHT,	// 12..
	COUNT_MAX = 100,
}

public enum INVENTORY_ACTIVE_ITEM
{
	NONE = -1,

	LURE,
	GUIDE_BOOK,
	ETC,
}


public enum INVENTORY_TAB_STATE
{
	IDX_ACTIVE = 2,
	IDX_NORMAL = 3,
	IDX_NOT = 4,
}

public enum SCROLL_TYPE
{
	VERTICAL = 0,
	HORIZONTAL = 1,
}

public enum SCROLL_SORT_TYPE
{
	FRONT = 0,
	BEGIN = 1,
	REVERSE = 2,
}

public enum SCROLL_INVEN_SLOT_SPECIAL
{
	BG = 0,
	SHINE = 1,

	MAX,
}

public enum MESSENGER_MESSAGE_PIXEL
{
	WIDTH = 450,
}

// 버튼 사운드...
public enum BUTTON_SOUND
{
	NONE = -1,

	OK = 0,
	NO = 1,
	ETC = 2,
}

// SESoundManager.PlayClip 의 클립 번호.
public enum GUI_SOUND_TYPE
{
	BUTTON = 28,
}

public enum ETC_CLIPS
{
	UI_BOSS_APPEAR = 0,
}

public enum SoundClip_NPC
{
	TOBYSTEAL_GIGAROACH_JUMP = 0,
}

public enum LINE_EQUATION_PARALLEL
{
	NONE = 0,
	X = 1,
	Y = 2,
}

// 맵 기본 데이터..
public enum LOCAL_MAP_INDEX
{
	WATERFALL = 0,
	BLUFFS = 1,
	LIGHTHOUSE = 2,
	ICEBERG = 3,
	SHARK_ZONE = 4,
	BLUEHOLE = 5,

	MAX
}

// UI_LOCALMAP_INFO.ISP 의 낚시꾼 버튼 모션 번호 (TOP = 아리엘, MID = 브랜든, BOT = 조), CURSOR 는 UI_LOCALMAP_INFO.ANI.
public enum LOCAL_MAP_ANGLER_BUTTON
{
	MID_LOCK_ON = 0,
	MID_LOCK_OFF = 1,
	TOP_LOCK_ON = 2,
	TOP_LOCK_OFF = 3,
	BOT_LOCK_ON = 4,
	BOT_LOCK_OFF = 5,

	CURSOR = 11,
}

// UI_LOCALMAP_INFO.ANI 의 애니메이션 번호.
public enum MODE_SELECT_CURSOR
{
	ICON = 12,
}

public enum KUMA_SPEECH
{
	DELAY_TIME = 10,
}

internal enum MAP_TIME_TYPE
{
	DAY = 0,
	NIGHT = 1,
	AUTO = 2,

	MAX,
}

internal enum MAP_BGM_PLAY_TYPE
{
	SEQUENCE = 0,
	RANDOM = 1,
}

internal enum MAP_WEATHER_TYPE
{
	FINE = 0,
	CLOUD,
	RAIN,
	THUNDER,
	SNOW,

	MAX,
}

public enum ARIEL_IDX
{
	NOT = 6,
	NORMAL = 9,
	ACTIVE = 12,
};

public enum BRENDAN_IDX
{
	NOT = 7,
	NORMAL = 10,
	ACTIVE = 13,
};

public enum JOE_IDX
{
	NOT = 5,
	NORMAL = 8,
	ACTIVE = 11,
};

public enum INVEN_FILE
{
	VERSION = 100,
	VERSION_2,
	MAX,

	LAST_VERSION = VERSION_2,
}

// DoAction 의 actionId.
public enum BF2_ACTION_TYPE
{
	LIKE = 0,
}
