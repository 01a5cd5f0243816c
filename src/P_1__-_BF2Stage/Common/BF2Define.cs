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
