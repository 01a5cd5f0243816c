/*
 * Declares the numeric codes and callback signatures of the online layer: point and coin kinds,
 * ranking modes, socket connection states, user state and account type, length and count limits,
 * version parts, a packet handler that returns an error code, and handlers for server events and
 * log messages.
 */
using UnityEngine;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2 {
/// <summary>
/// Numbering starts at 1, so a default POINT_TYPE (0) matches no named member.
/// </summary>
public enum POINT_TYPE {
    USER_POINT_SINGLE = 1,
    USER_POINT_MULTI = 2,
    USER_POINT_AQUA = 3,                    //ウォーターガン用ポイント
    USER_POINT_POPULARITY = 4,          //人気度ポイント
    USER_COIN = 5,                      //コイン
    USER_PAID = 6                           //有料コイン
}

/// <summary>
/// Values run without gaps from 1 to 52, but FISH_165 sits between FISH_160 (21) and FISH_170 (23),
/// so from there on a member's number no longer follows its name.
/// </summary>
public enum RANK_MODE {
    MULTI = 1,
    SINGLE = 2,
    CASTING = 3,
    SYTATIA = 4,
    TREASURE = 5,
    FISH_010 = 6,
    FISH_020 = 7,
    FISH_030 = 8,
    FISH_040 = 9,
    FISH_050 = 10,
    FISH_060 = 11,
    FISH_070 = 12,
    FISH_080 = 13,
    FISH_090 = 14,
    FISH_100 = 15,
    FISH_110 = 16,
    FISH_120 = 17,
    FISH_130 = 18,
    FISH_140 = 19,
    FISH_150 = 20,
    FISH_160 = 21,
    FISH_165 = 22,
    FISH_170 = 23,
    FISH_180 = 24,
    FISH_190 = 25,
    FISH_200 = 26,
    FISH_210 = 27,
    FISH_220 = 28,
    FISH_230 = 29,
    FISH_240 = 30,
    FISH_250 = 31,
    FISH_260 = 32,
    FISH_270 = 33,
    FISH_280 = 34,
    FISH_290 = 35,
    FISH_300 = 36,
    FISH_310 = 37,
    FISH_320 = 38,
    FISH_330 = 39,
    FISH_340 = 40,
    FISH_350 = 41,
    FISH_360 = 42,
    FISH_370 = 43,
    FISH_380 = 44,
    FISH_390 = 45,
    FISH_400 = 46,
    FISH_410 = 47,
    FISH_420 = 48,
    FISH_430 = 49,
    FISH_440 = 50,
    SHARK = 51,
    RESET = 52
}

internal enum SOCKET_STATE
{
    NONE = 0,
    CONNECTING = 1,
    LOGIN = 2,
    RELOGIN = 3,
    READY = 4
}


public enum USER_STATE_CODE
{
    DISCONNECT = 0,
    LOGIN = 1
}

public enum USER_TYPE_CODE
{
    TEST = 0,
    GUEST = 1,
    FACEBOOK = 2,
    BOT = 3,
    SYSTEM = 9
}

/// <summary>
/// Members may share a value, as USER_ID_MIN and PASSWORD_MIN both do with 4.
/// </summary>
public enum SIZE {
    DATETIME = 14,
    USER_ID_MIN = 4,
    USER_ID_MAX = 50,
    PASSWORD_MIN = 4,
    PASSWORD_MAX = 18,
    NICKNAME_MIN = 2,
    NICKNAME_CLI_MAX = 19,      //Unicode(全角10文字) + NULL
    INVENTORY_SLOT_MAX = 12,
    FRIEND_LIST_MAX = 300
}

internal enum VERSION
{
    VER1 = 3,    //!< 3
    VER2 = 0,    //!< 0
    VER3 = 1309,
    VER4 = 1601  //!< クライアント変更日
}


internal delegate ERR_CODE RecvPacketHandler( SmartPacket packet );

/// <summary>
/// Both parameters are plain objects, so a handler must cast them to whatever the given code
/// carries.
/// </summary>
public delegate void ServerEventHandler( NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2 );
public delegate void ServerLogHandler(string message);

}// namespace
