using UnityEngine;

public delegate bool deleMethodProcessBasicButtons( BF2Touch touch ); // ProcessButton의 리턴값은 bTouched 로써 버튼을 터치했는 가를 리턴.
public delegate void deleMethodProcessBasicButtonsLate( BF2Touch touch ); // Scene을 옮기기전에, 모든 Process가 돌고난 뒤 작동해야 할 경우 사용.
public delegate void deleMethodProcessScroll( BF2Touch touch );
public delegate void deleMethodProcessScrollInButtons( BF2Touch touch );
public delegate void deleMethodUpdateScrollList();

// delegate ==============================

public delegate void delegateClickButton();

// enums ==============================

public enum enACCOUNT_TYPE
{
	UNKNOWN		= 0,

	GUEST		= 1,
	FACEBOOK	= 2,

	NONE		= 7777,
}

public enum enACHIEVEMENT_CLASS
{
	// 업적의 성격
	BASIC = 0,
	BRONZE,
	SILVER,
	GOLD,
}

public enum enACHIEVEMENT_KIND
{
	ACHIEVEMENT = 0,
	QUEST,
	LEVEL,
}

public enum enACHIEVEMENT_STATE
{
	// 업적의 상태
	NONE = 0,
	COMPLETE,
	MAX,
}

public enum enACTIVATE_MESSAGE
{
    READ = 4,
    NON_READ = 7,
	ACTIVE = 10,
}

public enum enADD_AQUARIUM_ITEM_RESULT
{
	ERROR,
	MOVE_OTHER_AQUARIUM,
	AQUARIUM_INVENTORY_FULL,
	SUCCESS,
}

public enum enANGLER
{
	JOE,
	BRANDEN,
	ARIEL,
	MAX,
	NONE,
}

public enum enANGLER_ACTION_STATE
{
	NONE = 0,
	STAND,
	CASTING_PREPARE,
	CASTING,
	WAITING_BITE,
	NIBBLE,
	BITE,
	HOOKING,
	FISHING,
	SUCCESS,
	MISSING,
	MINIGAME_END,
	CASTING_PREPARE_LONGCAST,
	CASTING_LONGCAST,
	FISHING_TREASURE,
	MAX,
}

public enum enANGLER_ANI
{
	STAND_DEFAULT = 0,				// 0
	STAND_FISHING,					// 1
	STAND_TIRED,					// 2
	CASTING_PREPARE,
	CASTING_FAST,
	CASTING_SLOW,
	CASTING_CANCEL,					// 6
	FISHING_BITE,
	FISHING_BIG_EAT_BAIT,			// 8
	FISHING_SMALL_EAT_BAIT,
	FISHING_LEFT,
	FISHING_CENTER,
	FISHING_RIGHT,
	FISHING_F_LEFT,					// 13
	FISHING_F_CENTER,
	FISHING_F_RIGHT,
	FISHING_B_LEFT,
	FISHING_B_CENTER,
	FISHING_B_RIGHT,				// 18
	WIN,
	LOSE,
	FISHING_REEL_LEFT,
	FISHING_REEL_CENTER,
	FISHING_REEL_RIGHT,				// 23
	FISHING_F_REEL_LEFT,
	FISHING_F_REEL_CENTER,
	FISHING_F_REEL_RIGHT,
	FISHING_B_REEL_LEFT,
	FISHING_B_REEL_CENTER,			// 28
	FISHING_B_REEL_RIGHT,
	FISHING_HOOKING,
	FISHING_LIHGTNING_SHOCK,
	CASTING_PREPARE_STAY,
	SHARK_CENTER,					// 33
	SHART_LEFT,
	SHARK_RIGHT,
	SHARK_DEATH,
	SHARK_NICE_LEFT,
	SHARK_NICE_RIGHT,				// 38

	LONGCAST_STAND,
	LONGCAST_PREPARE,
	LONGCAST_STAY,
	LONGCAST_CASTING_FAST,
	LONGCAST_CASTING_SLOW,			// 43
	LONGCAST_CANCEL,
	FISHING_SUCCESS_NORMAL,
	FISHING_SUCCESS_FAT,
	FISHING_SUCCESS_JAWS,
	FISHING_SUCCESS_MARLIN,			// 48

	FISHING_FAST_REELING,
	SHARK_NICE_CENTER,				// 50
}

public enum enANGLER_EMOTICON_ANI
{
	TREASURE1,
	CONFUSE,
	EXHAUST,
}

public enum enANGLER_FISHING_DIRECTION
{
	CENTER = 0,
	RIGHT = 1,
	LEFT = -1,
}

public enum enANGLER_FISHING_FORWARD
{
	NONE = 0,
	FORWARD = 1,
	BACK = 2,
}
public enum enANI_EVENT_TYPE
{
    NONE = -1,
    SOUND = 0,

    VOLUME_CHANGE = 1,

    CUSTUM = 2,
    MAX,
}

public enum enAQUA_DEFINE
{
	AQUA_1 = 0,
	AQUA_2,
	AQUA_3,
	AQUA_MAX,
	LAYER2_RATE = 80,
	EDIT_RATE = 80,
	SLOT_MAX = 100,
	FISH_NUM_MAX = 30,
}

public enum enASSISTANT
{
	AL = 0,
	ELECTRA,
	MAX,
	NONE,
}

public enum enASSISTANT_ACTION_STATE
{
	NONE = 0,
	STAND,
	MOVE_IN,
	MOVE_OUT,
	MAX,
}

public enum enASSISTANT_ANI
{
	STAND_1 = 0,
	STAND_2,
	STAND_3,
	SPECIAL,			// 3
	WIN,
	LOSE,
	GOOD,
	BAD,
	CATCH_FISH,			// 8
	CATCH_BIG_FISH,
	CATCH_SHARK_FISH,
	CATCH_MARLIN_FISH,
	STAND_4,			// 12
	STAND_5,
	STAND_6,
	STAND_7,
	TENSION_WARNING,	// 16
	MOVE_OUT,
	MOVE_IN,
	TOUCH,				// 19
}

public enum enBONUS_FISH_GROUP_TYPE
{
	RANDOM = 0,
	GREEN = 2,
	RED = 3,
}

public enum enCASTING_BUTTON_STATE
{
	NONE = -1,

	READYTOCAST_IN = 0,
	READYTOCAST_TOUCH,
	READYTOCAST_FADEOUT,
	CAST_FADEIN,
	CAST_IN,
	CAST_TOUCH,
	CAST_OUT,
}

public enum enCASTING_GAUGE_STATE
{
	NONE = 0,
	SHOW,
	READY,
	STOP,
	POWER,
	ACC,
	COMPLETE,
	HIDE,
}

public enum enCUSTUM_RESPONSE_ID
{
	LOGIN_CHECK,
	GLS,
}

public enum enDAYS
{
	_7DAYS = 7,
	_30DAYS = 30,
}

public enum enEFFECT_TUBE_SIZE
{
	NONE,
	SMALL,
	BIG
}

// SESoundManager.PlayClip(enSoundType.ETC, ..) 의 클립 번호.
public enum enETCSound
{
	TOP_MEMBER = 0,
}


public enum enFACEBOOK_ERROR_CODE
{
	UNKNOWN	= 0,

	OAuth = 190,
	API_Session = 102,
	API_Unknown = 1,
	API_Service = 2,
	API_Too_Many_Calls = 4,
	API_User_Too_Many_Calls = 17,
	API_Permission_Denied = 10,
	API_Permission_RANGE_S = 200,
	API_Permission_RANGE_E = 299,
}

public enum enFACEBOOK_ERROR_SUB_CODE
{
	UNKNOWN				= 0,

	// http://developers.facebook.com/docs/reference/api/errors/
	/**
	 * Some permissions require the person to use the latest version of your app.
	 * Redirect the person to the app store to update the app by opening a URL of
	 * the form http://m.facebook.com/appcenter/your_app_namespace. Use native
	 * code to launch the native app store if one was specified on Marketplace.
	 * Note that this behavior extends only to core Facebook applications like
	 * paper, pages manager, groups, events and ads manager and does not extend to
	 * 3rd party app stores.
	 */
	APP_NOT_INSTALLED	= 458,
	/**
	 * Checkpoints require a person to take an action on the site to verify
	 * account ownership. This error code will appear when a checkpoint blocks
	 * the request. You should have a strategy to bring the person back to the
	 * app after completing the checkpoint (for example, bring them back to the
	 * last page successfully loaded in your app server).
	 */
	User_Checkpointed	= 459,
	/**
	 * Encountered this error when password changed.
	 */
	Password_Changed	= 460,

	Expired				= 463,
	Unconfirmed_User	= 464,
}

public enum enFACEBOOK_REPONSE_ID
{
	LOGIN,
	REQUEST_GRAPH,
	FRIENDLIST,
}

public enum enFISHING_FLOAT_ANI
{
	BASE = 0,
	TOUCH,
	BITE_NORMAL,
	BITE_BIG,
	END,
	DEV,
	SMALL_BASE,
	SMALL_TOUCH,
	SMALL_BITE_NORMAL,
	SMALL_BITE_BIG,
	SMALL_END,
	THROW,
}

public enum enFISHING_FLOAT_STATE
{
	THROW = 0,
	WAITING,
	NIBBLE,
	BITE,
}

public enum enFISHING_GAUGE_LAYOUT_STATE
{
	NONE = 0,
	SHOW,
	HIDE,
}

public enum enFISHING_GAUGE_TYPE
{
	STAMINA = 0,
	GOOD,
	BAD,
}

public enum enFISHING_GUT_STATE
{
	NONE = 0,
	CASTING,
	WAITING,
	BITE,
	SWIM,
	HEAD_SHAKE,
	LINE_BREAK_RECOVER,
	MISSING,
}

public enum enFISHING_REEL_STATE
{
	NONE = 0,
	HIDE,
	SHOW,
}

public enum enFISH_FOOD
{
	FRAME = 2,
	SLOT_MAX = 5,
	GIVE_COUNT_MAX = 10,
	BUCKET_COUNT_MAX = 999,
}

public enum enFISH_GRADE
{
    SMALL = 0,
	MEDIUM,
	BIG,
	GIANT,
	MONSTER,
	
	MAX,
}

public enum enFISH_MASTERY
{
	NOVICE = 0,
	ADEPT,
	EXPERT,
	MASTER,

	MAX
}

// UI_TENSION_INDICATOR.ANI 의 애니메이션 번호. CYCLE0 ~ CYCLE1 은 Random.Range(CYCLE0, HIGH) 로 고른다.
public enum enFISH_TENSION_ANI
{
	START = 0,
	CYCLE0,
	CYCLE1,
	HIGH,
	NORMAL,
}

enum enFLOAT_CAMERA_STATE
{
	NONE = 0,
	SHOW,
	HIDE,
}

public enum enGLOBAL_INPUT_STATE
{
	DONE = 0,
	CANCEL,
}

public enum enGUI_FISHING_FONT_ANI
{
	GREAT = 0,
	PERFECT,
	EXCELLENT,
	FANTASTIC,
	GODLIKE,
	FEVERTIME,
	FEVER_ON,
	FEVER_ON_30SEC,
	RAMPAGE,
	GROGGY,
	HOOK_IT,
	MISSEDIT,
	GOOD,
	BAD,
	STAMINA_UP,
	STAMINA_DOWN,
	COMBO_5,
	COMBO_10,
	COMBO_20,
	COMBO_20_1,
	COMBO_20_2,
	COMBO_20_3,
	UNSTABLE_BAD,
	EXP_NOVICE,
	EXP_ADEPT,
	MASTERY_ADEPT,
	MASTERY_EXPERT,
	MINIGAME_CASTING_GOOD,
	MINIGAME_CASTING_BAD,
	CUSTUM_MESSAGE_GOOD,
	BIG_FISH,
	WOW,
	MULTI_RANKING,
	GOOD_FAST,
	SHAKING,
	NEW_RECORD,
    RANK_UP,
	CUSTUM_MESSAGE_GOOD_LONG,
	MASTERY_MASTER,
	EXP_EXPERT,

	SHOW_TIME = 999999,
	MAX = 1000000,
}

public enum enGUI_FISHING_LAYER_INDEX
{
	LAYER_EFFECT = 0,
}

public enum enGUI_GLOBAL_DIALOG_BTN
{
	YES = 3,
	NEUTRAL = 4,
	NO = 5,
}

public enum enGUI_GLOBAL_SPEECH_POINT
{
	TOP_LEFT = 0,
	TOP_RIGHT = 1,
	BOTTOM_LEFT = 2,
	BOTTOM_RIGHT = 3,
	RIGHT_UP = 4,
	RIGHT_DOWN = 5,
	LEFT_UP = 6,
	LEFT_DOWN = 7,
}

public enum enGUI_GLOBAL_SPEECH_TYPE
{
	NORMAL = 0,
	WARNING = 1,
	HELP = 2,
}

public enum enGUI_WATER_DEPTH_STATE
{
	NONE = 0,
	SHOW,
	READY,
	CHANGING_DEPTH,
	HIDE,
}

public enum enIAP_RESPONSE_ID
{ 
	PURCHASE ,
	USABLE_LIST,
	APPROVE_USE,
	CONSUME,
}

public enum enINAPP_APPROVE_USE_RESULT
{
	UNKNOWN		= 0,

	SUCCESS				= 1,
	OVERLAPPING			= 2,
}

public enum enINAPP_PURCHASE_RESULT
{
	UNKNOWN		= 0,

	SUCCESS				= 1,
	OVERLAPPING			= 2,
}

public enum enINPUT_LAYER
{
	NONE = int.MinValue, // 최하단. SetGlobalInputLayer() 할 때 Default값.

	WAITING_SERVER_REPONSE = int.MinValue + 1,
	WAITING = int.MinValue + 2,
	DIALOG_POPUP = -100000,

	SYTATIA_EXPLAIN = -90000, 	// 부표 설명 팝업
 	// DA 메세지 이벤트 : 대화처리
	CUSTUM_GUI_NAME_CHECK_DIALOG_POPUP			= -120000,	// 대화처리 - 이름 입력 팝업
	CUSTUM_GUI_DIALOG_POPUP_END					= -110000,// 대화처리 - 대화 마지막 페이지
	CUSTUM_GUI_DIALOG_POPUP_START = CUSTUM_GUI_DIALOG_POPUP_END + 20000	,// 대화처리 - 대화 시작
	DISABLE_INPUT_EXCEPT_DIALOG,	// 팝업 및 다이얼로그 이벤트 기능 활성화 (마지막 기능이 사라질때 다른 기능도 작동하게 코드가 있으므로 그에 대응하기 위해 기능이 있어야함)
	POPUP_SYTATIA,
	POPUP_ELECTRA,
	POPUP_DISCOUNT_COUPON, // 쿠폰 할인율 적용 팝업
	MULTI_CHALLENGE_FIND_ROOM,
	MULTI_CHALLENGE_WINDOW,
	MULTI_CHALLENGE_WINDOW_REQUEST,

	INVENTORY_EXIT = -80000,
	INVENTORY_CHARACTER,
	INVENTORY_CHAR_IMAGE,
	INVENTORY_CHAR_TAB_JOE,
	INVENTORY_CHAR_TAB_ARIEL,
	INVENTORY_CHAR_TAB_BRENDAN,
	INVENTORY_TAB_TOUCH,
	INVENTORY_TAB,
	INVENTORY_MAX = INVENTORY_EXIT + 20000,

	MESSENGER_GIFTMONEY_FRIENDLIST = -59999,
	MESSENGER_FRIENDLIST,
	MESSENGER_INVITATION_MESSAGE,
	MESSENGER_SENDMESSAGE,
	MESSENGER_MAIN,
	MESSENGER_INPUT_MAX,

	CUSTOM_GUI_SCROLL_END = -50000,
	CUSTOM_GUI_SCROLL_START = CUSTOM_GUI_SCROLL_END + 10000,

	GLS_MESSAGE_NOTICE = -39999,
	SYSTEM_MESSAGE_NOTICE,
	AQUA_OFTHEWEEK,

	MAINMENU_START = 100,
	USERINFO_TOP,
	USERINFO_SCROLL,
	USERINFO,
	CREDIT,
	ACHIEVEMENT_LIST,
	RANKING_TYPE_SELECT,
	RANKING_DETAIL,
	RANKING_WORLD_RECORD,
	RANKING_MAIN,
	MAINMENU_TITLE_BTNS,
	MAINMENU_USERINFO,
	MAINMENU_SINGLE_BTNS,
	MAINMENU_MULTI_BTNS,
	MAINMENU_OPTION_BTNS,

	INGAME_START = 200,
	INGAME_CREDIT,

	MULTI_WAITING,

	STAGE_PLAYINFO,
	STAGE_PLAYINFO_MINIGAME,

	REWARD,
	LEVEL_UP,
	STAGE_GRADE,
	STAGE_CLEAR,
	MULTI_RESULT,
	MINIGAME_GRADE,
	MINIGAME_CASTING_RESULT,
	MINIGAME_SHARK_RESULT,
	GAME_OVER,
	INGAME_PAUSE,
	INGAME_SYSTEM_BTN,
	STAGE_TUTORIAL,
	FISHING_SUCCESS_RESULT,

	PROANGLER,
	PROASSISTANT,
	CAST_WATER_DEPTH,

	MULTI_ITEM,
	
	MINIGAME_SHARK,
	MINIGAME_SHARK_TALK,
	CASTING_TARGET,
	CASTING_BUTTON,
	REEL,
	ROD_CONTROL,
	STICK_CONTROL,
	STAGE_CELL,
	STAGE_ZOOM_INOUT,

	WORLDMAP_START = 300,
	WORLDMAP_FLOAT,
	WORLDMAP_WHOLEVIEW,
	WORLDMAP_QUICK_MATCH_FINDING,
	WORLDMAP_QUICK_MATCH,
	WORLDMAP_DETAIL,
	WORLDMAP_DETAIL_MINIGAME,
	WORLDMAP_DETAIL_PHOTO_STUDIO,
	WORLDMAP_LOCK,
	WORLDMAP_LOCK_MINIGAME,

	AQUA_START = 400,
	AQUA_TUTORIAL,
	AQUA_EDITOR,
	AQUA_FISHFOOD,
	AQUA_ACTIVE,
	AQUA_FISH,
	AQUA_TOMBSTONE,
	AQUA_ITEM,
	AQUA_MAINMENU,

	SHOP_START = 500,
	SHOP_CATEGORY,
	SHOP_MAIN,

	SETTING_START = 600,
	SETTING_EFFECT,
	SETTING_BGM,
	SETTING_VIBRATION,
	SETTING_RIGHTHAND,
	SETTING_LANGUAGE,
	SETTING_TWO_HAND_PLAY,

	WALL_OF_FISH_START = 700,
	WALL_OF_FISH_DRAG,

	TUTORIAL = 800,
	TUTORIAL_GUIDE,
	TUTORIAL_MAIN,

	CHARACTER_SELECT_START = 900,
	CHARACTER_SELECT_CHARS,

	PHOTO_START = 1000,
	PHOTO_MAIN,
	PHOTO_TAKESHOT,
	PHOTO_PRINT,

	TEST = 10000000,
	MAX = int.MaxValue,

}

public enum enITEM_ID_EVENT
{
	BROWN_TREASURE_BOX = 508010010,
	GRAY_TREASURE_BOX = 508010020,
	WHITE_TREASURE_BOX = 508010030,
	DATA_ITEM_GAIN_COIN_ID = 1000000,
}

public enum enLEVEL_MESSAGE_ANI
{
	NOVICE = 0,
	BRONZE,
	SILVER,
	GOLD,
	PLATINUM,
	CROWN,
	GUEST,
	OFFLINE,
	MESSAGE_ACTIVE,
	MESSAGE,
	MASTER_MULTI,
	FRIEND_LIST,
	FRIEND_LIST_ACTIVE,
}

// STRING 테이블 ID.
public enum enLOCALIZING_TABLE_INDEX
{
	lvIndex_noSelectUser = 0,
	lvIndex_manySelectUser,
	lvIndex_friendGift,
	lvIndex_idTab,
	lvIndex_singleScoreTab,
	lvIndex_multiStepTab,
	lvIndex_aquariumPointTab,
	lvIndex_onlineTab,
	lvIndex_addFriend,
	lvIndex_giftCoin,
	lvIndex_matchRequest,
	lvIndex_visit,
	lvIndex_enterUserNickName,
	lvIndex_limitInvitationTarget,
	lvIndex_noFindUserForNickName,

	lv401060290 = 401060290,
}

public enum enLOCAL_NOTIFICATION_TYPE
{
	NONE = 0,
	FISH_LIFE,
}

public enum enMAINMENU_LEVEL
{
	TITLE = 0,
	SINGLE,
	MULTI,
	OPTION,
	AQUA,
	SWITCH,
}

public enum enMAIN_MENU_TITLE_BTN_ANI
{
	NORMAL = 0,
	CLICK,
	IN,
	OUT,
}
