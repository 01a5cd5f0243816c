/// <summary>
/// Defines namespace-free enums that name sprite and animation motion numbers, minigame and
/// multiplayer options, stage states and table categories, plus one small reward struct. Many are
/// simple index lists, but some repeat values, place a MAX count before further members, or match
/// another enum's numbers, so each member's value matters more than its position. Wherever a member
/// is 0, an unassigned field of that enum type reads as that member.
/// </summary>
public enum enMESSAGE_BALLOON
{
    TAIL = 0,
    TOP_IMAGE = 1,
    CENTER = 2,
    BOTTOM_IMAGE = 3,
    MAX = 4,
}

public enum enMESSAGE_LIMIT_NUMBER
{
    REPLY = 1,
    /// <summary>
    /// REPLY, VISIT_AQUARIUM and GIFT_COIN all equal 1, so they work as numeric limits rather than
    /// distinct cases, and ToString on 1 may return any of the three names.
    /// </summary>
    VISIT_AQUARIUM = 1,
    GIFT_COIN = 1,
    MATCH_USERS = 3,
    SEND_MESSAGE = 5,
}

// MESSENGER.ISP 의 모션 번호.
public enum enMESSENGER_SPRITE_ID
{
    MESSENGER_MSG_WRITE_BG = 0,
}

public enum enMINIGAME_GRADE
{
    /// <summary>
    /// GOLD is 0 and NONE is -1, so an unassigned grade field reads as GOLD, not NONE;
    /// enSTAGE_GRADE below uses the same layout.
    /// </summary>
    NONE = -1,
    GOLD = 0,
    SILVER = 1,
    BRONZE = 2,
}

public enum enMINIGAME_SHARK_ANI
{
    SHARK_TALK_IN = 0,
    SHARK_TALK_STOP = 1,
    SHARK_TALK_OUT = 2,
    BIG_SHARK_UP = 3,
    BIG_SHARK_ATTACK = 4,
    BIG_SHARK_ATTACK2 = 5,
    BIG_SHARK_BOUND = 6,
    MIDIUM_SHARK_UP = 7,
    MIDIUM_SHARK_ATTACK = 8,
    MIDIUM_SHARK_ATTACK2 = 9,
    MIDIUM_SHARK_BOUND = 10,
    SMALL_SHARK_UP = 11,
    SMALL_SHARK_ATTACK = 12,
    SMALL_SHARK_ATTACK2 = 13,
    SMALL_SHARK_BOUND = 14,
    COIN_YELLOW = 15,
    COIN_RED = 16,
    COIN_DISAPPER = 17,
    AL_DROP = 18,
}

public enum enMINIGAME_TYPE
{
    /// <summary>
    /// The values are spaced out rather than consecutive, so this enum cannot index an array
    /// directly.
    /// </summary>
    NONE = 0,
    CASTING = 10,
    LONGCAST = 30,
    TREASURE = 40,
    VSMODE = 60,
    SHARK = 70,
    PHOTO_STUDIO = 100,
}

public enum enMULTI_ACCESS_TYPE
{
    /// <summary>
    /// SERVER and WIFI_LOCAL share 0 and cannot be told apart at run time; MAX (1) comes before
    /// NONE (2).
    /// </summary>
    SERVER = 0,
    WIFI_LOCAL = 0,
    MAX = 1,
    NONE = 2,
}

public enum enMULTI_ITEM
{
    /// <summary>
    /// MAX is 11, the count of members 0 to 10. HELP_SUPEREFFECT and PVPMODE come after it, so
    /// anything sized or looped by MAX leaves them out, and NONE is 255, the largest byte value.
    /// </summary>
    ATTACK_WAVE = 0,
    ATTACK_DOWNGRADE = 1,
    HELP_GUARD = 2,
    ATTACK_FLASH = 3,
    ATTACK_CONFUSE = 4,
    ATTACK_LIGHTING = 5,
    ATTACK_EXHASUTION = 6,
    HELP_GROUNDBAIT = 7,
    HELP_BIGFISH = 8,
    HELP_FISHES = 9,
    ATTACK_SYTATIA = 10,
    MAX = 11,
    HELP_SUPEREFFECT = 12,
    PVPMODE = 13,
    NONE = 255,
}

public enum enMULTI_LEAGUE
{
    AMA = 0,
    PRO = 1,
    STAR = 2,
    MAX = 3,
}

public enum enMULTI_MATCH_TYPE
{
    QUICK = 0,
    CUSTUM = 1,
}

public enum enMULTI_USER_INDICATOR
{
    NONE = 0,
    FISHING = 1,
    MISSING = 2,
}

public enum enNATIONAL_FLAG
{
    USA = 0,
    KOREA = 1,
    JAPAN = 2,
    ENGLAND = 3,
    FRANCE = 4,
    GERMANY = 5,
    RUSSIA = 6,
    CHINA = 7,
    ITALY = 8,
    CANADA = 9,
    SAUDI_ARABIA = 10,
    NETHERLANDS = 11,
    TURKEY = 12,
    INDONESIA = 13,
    BRAZIL = 14,
    MEXICO = 15,
    SPAIN = 16,
    AUSTRALIA = 17,
    INDO = 18,
    SWISS = 19,
    AUSTRIA = 20,
    SOUTH_AFRICA = 21,
    ARGENTINA = 22,
    TAIWAN = 23,
    IRAN = 24,
    BELGIUM = 25,
    NORWAY = 26,
    POLAND = 27,
    SWEDEN = 28,
    ARABEMIRATES = 29,
    SINGAPOLE = 30,
    FINLAND = 31,
    HONGKONG = 32,
    NIGERIA = 33,
    MALAYSIA = 34,
    DENMARK = 35,
    VENEZUELA = 36,
    THAILAND = 37,
    COLOMBIA = 38,
    NEW_ZEALAND = 39,
    PHILIPPINES = 40,
    SCOTLAND = 41,
    ICELAND = 42,
    VIETNAM = 43,
    GLOBAL = 44,
    MAX = 45,
}

public enum enNICKNAME_INPUT_TYPE
{
    MY_NAME = 0,
    GIFT = 1,
    EDIT_FISH_NAME = 2,
}

public enum enPACKET_HANDLER_BUY_GOODS_RESULT
{
    SUCCESS = 0,
    CONNECT_FAIL = 1,
    FAIL = 2,
}


public enum enPERFECT_MOVEMENT
{
    GREAT = 0,
    PERFECT = 1,
    EXCELLENT = 2,
    FANTASTIC = 3,
    GODLIKE = 4,
    MAX = 5,
}

public enum enPHOTOSTUDIO_ANI
{
    /// <summary>
    /// Each map has a small and a full motion in adjacent slots: S_MAP_n is 2n + 2 and MAP_n is 2n
    /// + 3, so S_MAP_4 is 10 and MAP_4 is 11.
    /// </summary>
    S_WORLDMAP = 0,
    WORLDMAP = 1,
    S_AQUARIUM = 2,
    AQUARIUM = 3,
    S_MAP_1 = 4,
    MAP_1 = 5,
    S_MAP_2 = 6,
    MAP_2 = 7,
    S_MAP_3 = 8,
    MAP_3 = 9,
    S_MAP_4 = 10,
    MAP_4 = 11,
    S_MAP_5 = 12,
    MAP_5 = 13,
    S_MAP_6 = 14,
    MAP_6 = 15,
    S_MAP_7 = 16,
    MAP_7 = 17,
    S_MAP_8 = 18,
    MAP_8 = 19,
    S_MAP_9 = 20,
    MAP_9 = 21,
    CAMERA = 22,
    FLASH = 23,
    PRINTING = 24,
    SYTATIA = 25,
    S_SHINGEKI = 26,
    SHINGEKI = 27,
}

public enum enPHOTOSTUDIO_SPR
{
    /// <summary>
    /// Sprite numbers differ from the enPHOTOSTUDIO_ANI members of the same name (CAMERA is 8 here
    /// and 22 there). S_MAP_n is 10 + n and MAP_n is 21 + n, so a map's full sprite is its small
    /// one plus 11: S_MAP_3 is 13 and MAP_3 is 24.
    /// </summary>
    BG = 0,
    WINDOW_LAYOUT = 1,
    SAMPLE = 2,
    TOGGLE = 3,
    ARROW = 4,
    LOCK = 5,
    FACEBOOK = 6,
    TWITTER = 7,
    CAMERA = 8,
    S_WORLDMAP = 9,
    S_AQUA = 10,
    S_MAP_1 = 11,
    S_MAP_2 = 12,
    S_MAP_3 = 13,
    S_MAP_4 = 14,
    S_MAP_5 = 15,
    S_MAP_6 = 16,
    S_MAP_7 = 17,
    S_MAP_8 = 18,
    S_MAP_9 = 19,
    WORLDMAP = 20,
    AQUA = 21,
    MAP_1 = 22,
    MAP_2 = 23,
    MAP_3 = 24,
    MAP_4 = 25,
    MAP_5 = 26,
    MAP_6 = 27,
    MAP_7 = 28,
    MAP_8 = 29,
    MAP_9 = 30,
    FRAME = 31,
    LOGO = 32,
    WHITE = 33,
}

public enum enPLAYER_LEVEL
{
    NOVICE = 0,
    BRONZE = 1,
    SILVER = 2,
    GOLD = 3,
    PLATINUM = 4,
    CROWN = 5,
    MAX = 6,
}

public enum enPLAYER_LEVEL_STEP
{
    STEP_1 = 0,
    STEP_2 = 1,
    STEP_3 = 2,
}

public enum enPLAYOBJECT_TRANSITION
{
    SCALE = 0,
    POSITION = 1,
    COLOR = 2,
    CANCEL = 3,
}

internal enum enPOPUP_FISHING_RESULT_ANI
{
    POPUP = 0,
    STAY = 1,
    POPOUT = 2,
    BIG_POPUP = 3,
    BIG_STAY = 4,
    BIG_POPOUT = 5,
}

public enum enPlayObjectType
{
    NONE = 0,
    SPR = 1,
    ANI = 2,
    FISHING_GUT = 3,
    STAGE_TRANSFORM = 4,
    GUI_CUSTUM = 5,
    ROOT = 6,
    LINE = 7,
    TEXT = 8,
}

public enum enRANKING_KIND
{
    SINGLE = 0,
    MUTLI = 1,
    AQUARIUM = 2,
    MINI_CASTING = 3,
    MINI_LONGCAST = 4,
    MINI_TREASURE = 5,
    MINI_SHARK = 6,
    FISH = 7,
}

public enum enROD_CONTROL_ANI
{
    IN = 0,
    OUT = 1,
    PUSH = 2,
    DEACTIVATE = 3,
}

public enum enSEPLAY_BUTTON_STYLE
{
    POSITIVE = 0,
    NEGATIVE = 1,
    NEUTRAL = 2,
}

// SESoundManager.PlayClip(enSoundType.CHARACTER, ..) 의 클립 번호.
public enum enSECharacter
{
    VOICE_Bad_Middle = 0,
    VOICE_Bad_Small = 1,
}

public enum enSERVER_EVENT_HANDLER_ORDER
{
    /// <summary>
    /// TO_FIRST and TO_LAST sit at -99999 and 99999 on either side of 0, so their names hold only
    /// if handlers are ordered by ascending value, and any other priority in that range falls
    /// between them.
    /// </summary>
    NOT_IMPORTANT = 0,
    TO_FIRST = -99999,
    TO_LAST = 99999,
}

public enum enSERVICE_MARKET
{
    OLLEH = 0,
    GOOGLE = 1,
    TSTORE = 2,
    APPSTORE = 3,
    /// <summary>
    /// NONE is 4, and another market follows it at 5, so NONE is neither 0 nor the last member.
    /// </summary>
    NONE = 4,
    CAFEBAZAAR = 5,
}

public enum enSHARK_TYPE
{
    /// <summary>
    /// Each value equals the matching *_SHARK_UP member of enMINIGAME_SHARK_ANI, and adding 1 to 3
    /// reaches that shark's ATTACK, ATTACK2 and BOUND. For example, MEDIUM 7 plus 3 gives 10,
    /// MIDIUM_SHARK_BOUND.
    /// </summary>
    SMALL = 11,
    MEDIUM = 7,
    BIG = 3,
}

public enum enSMART_FISH_ACTION_STATE
{
    NONE = 0,
    AWAKEUP = 1,
    SWIM = 2,
    HEAD_SHAKE = 3,
    GROGGY = 4,
    TUTORIAL_SWIM = 5,
    MAX = 6,
}

public enum enSMART_FISH_ANGLER_REACTION
{
    FAILED = -1,
    NONE = 0,
    SUCCESS = 1,
}

public enum enSMART_FISH_BEHAVIOUR
{
    NONE = 0,
    SWIM = 1,
    HEAD_SHAKE = 2,
    GROGGY = 3,
    RAMPAGE = 4,
}

public enum enSMART_FISH_DIRECTION
{
    NONE = 0,
    /// <summary>
    /// RIGHT is +1 and LEFT is -1, so the value can act as a sign in a multiplication, and NONE
    /// gives 0.
    /// </summary>
    RIGHT = 1,
    LEFT = -1,
}

public enum enSMART_FISH_JUMP_ANI
{
    DOWN = 0,
    UP = 1,
    SPLASH_START = 2,
    SPLASH_LAND = 3,
    SYTATIA_DOWN = 4,
    SYTATIA_UP = 5,
}

public enum enSMART_FISH_SHAKE
{
    NONE = 0,
    UP = 1,
    DOWN = 2,
}

public enum enSTAGE_GRADE
{
    NONE = -1,
    GOLD = 0,
    SILVER = 1,
    BRONZE = 2,
}

public enum enSTAGE_PAUSE_MENU
{
    NONE = 0,
    SHOP = 1,
    AQUARIUM = 2,
    OPTION = 3,
    EXIT = 4,
}

public enum enSTAGE_PLAY_MODE
{
    ARCADE = 0,
    SIMULATION = 1,
    MAX = 2,
    NONE = 3,
}

public enum enSTAGE_STATE
{
    IDLE = 0,
    GUIDE_FISHING_GROUP = 1,
    FISHING_GROUP_TARGET_SELECTED = 2,
}

public enum enSTAGE_TUTORIAL_ANI
{
    HOOKING = 0,
    LEFT_CONTROL = 1,
    RIGHT_CONTROL = 2,
    ARCADE_LEFT_JUMP_CONTROL = 3,
    ARCADE_RIGHT_JUMP_CONTROL = 4,
    SIMUL_LEFT_OUT_JUMP_CONTROL = 5,
    SIMUL_LEFT_IN_JUMP_CONTROL = 6,
    SIMUL_RIGHT_OUT_JUMP_CONTROL = 7,
    SIMUL_RIGHT_IN_JUMP_CONTROL = 8,
    FISH_LEFT_MOVE = 9,
    FISH_RIGHT_MOVE = 10,
    LEFT_OUT_JUMP = 11,
    RIGHT_OUT_JUMP = 12,
    LEFT_IN_JUMP = 13,
    RIGHT_IN_JUMP = 14,
    REELING = 15,
    ARROW = 16,
    PLUS = 17,
    REELING_ARCADE = 18,
    REELING_OUT = 19,
    BUTTON_IN = 20,
    BUTTON_OUT = 21,
    BUTTON_TOUCH = 22,
}

public enum enSTAGE_VIBRATE_MODE
{
    NONE = 0,
    TENSION_70 = 1,
    TENSION_90 = 2,
}

public enum enSTAR_TYPE
{
    EMPTY = 0,
    YELLOW = 1,
    RED = 2,
    YELLOW_APPEAR = 3,
    RED_APPEAR = 4,
}

public enum enSoundPublicType
{
    UI_BTN_CLICK = 0,
}

public enum enSoundType
{
    CHARACTER = 0,
    MONSTER = 1,
    NPC = 2,
    OBJECT = 3,
    GUI = 4,
    ETC = 5,
}

// SESoundManager.PlayClip(enSoundType.OBJECT, ..) 의 클립 번호 (게이지가 차는 소리 = OBJECT 9).
public enum enSoundObjectIndex
{
    GAUGE = 9,
}

// MESSENGER.ISP 의 목록 탭 모션 번호 (13 점수, 16 아이디, 19 순위/상태).
public enum enSPRITE_FRIENDLISTTABLE
{
    eMultiStep = 13,
    eID = 16,
    eFriendState = 19,
}

// UI_BACK_BUTTON.ISP 의 모션 번호.
public enum enSpriteButtonStep
{
    Normal = 0,
}

public enum enTABLE_ELEMENT_DATA_TYPE
{
    INT = 0,
    FLOAT = 1,
    RANGE_INT = 2,
    RANGE_FLOAT = 3,
    SID = 4,
    LOCALIZE = 5,
    ITEM_GAIN = 6,
    MAX = 7,
}

public enum enTABLE_EQUIP_KIND
{
    UNKNOWN = 0,
    CHARACTER = 501,
    MAP_GUIDE_BOOK = 502,
    EQUIP = 503,
    FOOD = 504,
    CHARM = 505,
    COIN_PURCHASE = 506,
    EVENT = 508,
    ETC = 509,
}

public enum enTABLE_EQUIP_SUB
{
    UNKNOWN = 0,
    /// <summary>
    /// Most sub codes are their kind times 100 plus a serial: EQUIP_REEL 50303 is EQUIP (503) times
    /// 100 plus 3. LOCAL_MAP (30101) has no parent in enTABLE_EQUIP_KIND.
    /// </summary>
    MEMBERS = 50101,
    ASSISTANT = 50102,
    LOCAL_MAP = 30101,
    GUIDE_BOOK = 50201,
    EQUIP_FISHING_POLE = 50301,
    EQUIP_FLOAT = 50302,
    EQUIP_REEL = 50303,
    EQUIP_LURE = 50304,
    EQUIP_FISHING_LINE = 50305,
    FOOD_USER = 50401,
    FOOD_FISH = 50402,
    CHARM_WOOD = 50501,
    EVENT_GOLDBOX = 50801,
    EVENT_DCCOUPON = 50802,
    ETC = 50900,
}

public enum enTIMING_EFFECT_ANI
{
    JUST_TIMING = 0,
    GOOD_TIMING = 1,
    BAD_TIMING = 2,
}

public enum enSYTATIA_STEAL_ANI
{
    SMILE = 33,
    F_SWIM_COME = 34,
    F_SWIM_OUT = 35,
    F_SWIM = 36,
    B_SWIM_COME = 37,
    B_SWIM_OUT = 38,
    B_SWIM = 39,
    ESCAPE = 40,
}

public enum enSYTATIA_STEAL_STATE
{
    IDLE = 0,
    COME = 1,
    SWIM = 2,
    STEALING = 3,
    STEALING_SUCCESS = 4,
    OUT = 5,
    STEALING_FAIL = 6,
}

public enum enTREASURE_BOX_ID
{
    /// <summary>
    /// Box IDs step by 10 in the same order as enTREASURE_BOX_TYPE, so for the three boxes (id -
    /// 508010010) / 10 gives the type, and GRAY gives 1. MAX and NONE step by 1 instead, so integer
    /// division gives 2 for both, not 3 and 4.
    /// </summary>
    BROWN = 508010010,
    GRAY = 508010020,
    WHITE = 508010030,
    MAX = 508010031,
    NONE = 508010032,
}

public enum enTREASURE_BOX_TYPE
{
    BROWN = 0,
    GRAY = 1,
    WHITE = 2,
    MAX = 3,
    NONE = 4,
}

public enum enTutorial_Main_Icon
{
    GUIDE_ARCADE = 0,
    GUIDE_SIMUL = 1,
    TUTORIAL_ARCADE = 2,
    TUTORIAL_SIMUL = 3,
}

public enum enWORLD_MAP_SELECT_DETAIL_ICON_IDX
{
    /// <summary>
    /// Each character has a deactivated and an activated icon side by side, so the k-th character,
    /// counting from 0, uses 2k and 2k + 1: JOE uses 4 and 5.
    /// </summary>
    BRENDAN_DEACTIVATE = 0,
    BRENDAN_ACTIVATE = 1,
    ARIEL_DEACTIVATE = 2,
    ARIEL_ACTIVATE = 3,
    JOE_DEACTIVATE = 4,
    JOE_ACTIVATE = 5,
    AL_DEACTIVATE = 6,
    AL_ACTIVATE = 7,
    ELECTRA_DEACTIVATE = 8,
    ELECTRA_ACTIVATE = 9,
    NO_SELECT = 10,
    ACTIVATION_RING = 11,
    MODE_SELECT = 12,
}

/// <summary>
/// As a struct it is copied on assignment and when passed by value, so changing a copy leaves the
/// original as it was. id is unsigned, count is signed, and both default to 0.
/// </summary>
public struct stRewardItem
{
    public uint id;
    public int count;
}
