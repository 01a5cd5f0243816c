using UnityEngine;


public enum SEUIType
{
	NONE = 0,

	FishInfoDialog,
	AquariumMainUI,
	AquariumEditorUI,
	FishCoinShop,
	ShopCategory_Test,
}


public interface Facebook_ProfilePictureLoadInterface
{
	void FacebookProfilePictureLoaded(string id, Texture tex);
}

public enum SHOP_TAB_INDEX
{
	NONE = -1,

	ITEM = 0,
	MAP,
	MEMBERS,
	AQUARIUM,
	BANK,

	MAX
}
public enum SHOP_CATEGORY_TAB_ID
{
	CHARACTER = 501,
	MAP = 502,
	EQUIP = 503,

	COIN = 506,
}

public enum STRING_STYLE
{
	NONE = 0,
	BOLD,
	ITALIC,
	BOLD_ITALIC,
	
	MAX,
}
public enum STRING_OUTLINE_STYLE
{
	NONE = 0,
	OUTLINE,
	SHADOW,
	
	MAX,
}

public enum STRING_LANGUAGE
{
	ENGLISH = 0,
	HANGUL,
	JAPANESE,
	CHINESE,
	CHINESE_TRADITIONAL,

	MAX,
}
public enum MESSENGER_MESSAGETYPE
{
	SYSTEM = 0,		// 설정에서 클릭하면 A/S사이트 또는 약관 팝업이 열림
	MATCH,			// 매칭 없음
	PRESENT,		// 선물 있음
	VISITOR,		// 방명록 없음
}
public enum MESSENGER_TYPE
{
	MESSAGE = 0,
	GUEST_BOOK,
}
// MESSENGER.ISP 의 모션 번호 (2, 3 = 체크 버튼; 말풍선은 세 조각씩: 아래왼쪽, 가운데, 왼쪽).
public enum MESSENGER_SPR
{
	ELMEMEX = 1,
	CHECK_BUTTON_CHECK = 2,
	CHECK_BUTTON_NONE = 3,

	BALLOON_NONE_BOTTOM_LEFT = 4,
	BALLOON_NONE_MIDDLE,
	BALLOON_NONE_LEFT,

	BALLOON_TOP_LEFT = 10,
	BALLOON_MIDDLE_NONE,
	BALLOON_LEFT_UP,
}
// 읽은 말풍선: READ_MESSAGE (아래왼쪽), +1 (가운데), +2 (왼쪽).
public enum MESSENGER_SPR_BALOON_MOTION
{
	READ_MESSAGE = 7,
}
// UI_MESSAGE_BUTTON.ANI 의 애니메이션 번호 (활성 아이콘 = 번호 + 1).
public enum MESSENGER_ANI
{
	NEW_MATCH = 0,
	NEW_PRESENT = 2,
	NEW_REMOTE = 4,
}
public enum FRIENDLIST_SORT_ORDER
{
	NONE = 0,
	USER_NAME,
	SINGLE_SCORE,
	MULTI_RANK,
	AQUA_POINT,
	ONLINE,
}

public enum SHOP_STATE
{
	NORMAL = 0,
	GOOD,
	BAD,
}
public enum BUY_ITEM_RESULT
{
	ERROR = 0,
	NOT_COIN,
	SUCCESS,
	NOT_TAB,
	INVEN_FULL,
}
public enum IN_CATEGORY_FROM
{
	NONE = 0,
	MAIN_SHOP,
	AQUA_UI_FISHFOOD,
	AQUA_UI_IN_COINSHOP,
}


public enum FONTSIZE
{
	ENG = 32,
	KOR = 33,
}
public enum DIALOG
{
	BTN_Z = -10,
	TEXT_Z = -20,
}

internal enum BF_STAGE_DIFFICULT
{
	BEGINNER,
	INTERMEDIATE,
	ADVANCE,
	
	MAX,
}

// STRING 테이블 ID.
public static class GAME_STRING
{
	public const uint STRID_MAIN_TOTAL_PLAY_COUNT	= 403040010;
	public const uint STRID_MULTI_WINNING_RATE3		= 403040040;
	public const uint STRID_MULTI_ESPERA_POINT		= 403040050;
	public const uint STRID_MAIN_RANKING3			= 403040060;
	public const uint STRID_MULTI_NO_RECORD			= 403040065;
	public const uint STRID_MULTI_ERROR_INFO		= 401060410;
}

// 서버 응답 retCode (PacketHandler_GetUserAquarium 취소 = 99999999).
public enum RESULT_CODE
{
	SUCCESS = 0,
	UNKNOWN = 99999999,
}

// UI_MAIN_BACK.ANI 의 애니메이션 번호.
public static class COMMON_ANIMATION_IDX
{
	public const int SELECT = 0;
	public const int SELECT_STAND = 1;
	public const int HIDE = 2;
}

public enum ANI_IDX
{
	First = 0,
}

// PlayObjectTransition 의 Tween Level.
public static class PLAYOBJECT_PRIORITY
{
	public const int NONE = 0;
}

// GUICastingGauge.accSetLevel (0 = 퍼펙트, 1 = 굿, 2 = 미스).
public static class CastingPowerAccuracyLevel
{
	public const int PERFECT = 0;
	public const int GOOD = 1;
}
