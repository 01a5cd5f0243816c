/*
 * Defines the numbers shared with the server: PACKET_CODE numbers the packets sent and received,
 * NOTIFY_EVENT_CODE numbers the events raised to game code, and ERR_CODE numbers the failures
 * passed to ErrorHandler. The three enums are numbered independently, so a packet and an event
 * with the same name usually carry different values. They have to be mapped by name or by an
 * explicit table, because a cast between them lands on the wrong member. The same type names also
 * exist in the Prilevik ranking namespace with other values, so the namespace in scope decides
 * what a number means.
 */
using System.Net.Sockets;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2;

namespace ElmeMex.Game.BigFish2
{
    /// <summary>
    /// VrnaSvrPacketType
    /// </summary>
    internal enum PACKET_CODE
    {
        /// <summary>
        /// Codes 1 to 3 match HELLO, CLOSE_CONNECTION and KEEP_ALIVE in the Prilevik PACKET_CODE,
        /// but from 4 on the two enums diverge: 4 is CHECK_USER_ID here and GET_USER_RANKING there.
        /// </summary>
        HELLO = 1,
        CLOSE_CONNECTION = 2,
        KEEP_ALIVE = 3,
    
        /// <summary>
        /// Single-player and account codes run without gaps from 4 to 69, so the next free value in
        /// this block is 70.
        /// </summary>
        CHECK_USER_ID       = 4,
        CHECK_NICKNAME      = 5,
        GET_GUEST_ID        = 6,
        REGISTER_USER       = 7,
        LOGIN               = 8,
        SYNC                = 9,
        LOGOUT              = 10,
        CONVERT_USER        = 11,
        READ_NOTICE         = 12,
        CHANGE_NICKNAME     = 13,
        NOTIFY_MISSION_UPDATED = 14,

        // 아이템 설명. 아이템 구매 Occasion 관련 패킷
        BUY_GOODS                       = 15,
        NOTIFY_INVENTORY_SLOT_UPDATED   = 16,
        NOTIFY_BUY_GOODS_COMPLETED      = 17,

        //아이템 슬롯 기준 내 아이템 착용 , 해제 , 사용을 수행
        MOVE_ITEM       = 18,
        USE_ITEM        = 19, // Sell, Fish Food 증정
        EQUIP_ITEM      = 20, //해당 슬롯으로 이동
        ACTIVATE_ITEM   = 21,

        //아이템 위치 관련
        GET_AQUARIUM_INFO   = 22, // 유저 수족관을 구성하는 모든 정보를 가져온다. (여기서 맵 또는 OBJECTTYPE 이 지정된다.) 
        GET_AQUARIUM_DETAIL = 23, //Map ID 만 포함

        USE_AQUARIUM_ITEM   = 24, // 아이템 추가, 어항으로 이동
        POSITION_ITEM       = 25, // 아이템 위치 이동/회전
        CHANGE_FISH_STATE   = 26, // 물고기 상태 (잠자기 <-> 활동 중)
        SELL_ITEM_IN_AQUARIUM   = 27, // 수족관내 물건 팔기, fishing game cleanup 에 수족관 안 아이템 과 물고기가 개별적으로 전송 되는 것을 해결 하기 위하여 수족관에서 사는 행위를 정의 추가함.

        //아이템 위치 업데이트 시 FISH 와 기타 아이템 분리
        NOTIFY_AQUA_OBJECT_UPDATED = 28,
        NOTIFY_AQUA_ITEM_UPDATED   = 29,

        NOTIFY_AQUARIUM_UPDATED = 30,

        //스테이지 정보 , 추후 fish 설치장소.
        GET_STAGE_INFO           = 31,
        GET_STAGE_DETAIL         = 32,
        NOTIFY_STAGE_UPDATED     = 33,
        
        //마지막으로 장착하여 사용하던 캐릭터가 누구인지 정보를 가지며, 아이템 부분 정보 갱신에 사용된다.
        NOTIFY_CHARACTER_UPDATED =34,

        // 하나의 아이템을 개별처리 하는 경우가 아닌 모든 아이템 정보가 한개로 처리 되는 경우 ....
        NOTIFY_INVENTORY_UPDATED    = 35,
        
        /////////////////////////////////////////////////////////////////////////////////////
        // Minigame related
        GET_MINIGAME_INFO           = 36,
        GET_RECORD                  = 37,

        NOTIFY_ITEM_SOLD            = 38, // Fish Sell Complete

        // END CHECKING
        PLAY_SINGLE_RESULT          = 39,
        PLAY_SINGLE_RECORD          = 40,

        // 미니게임 진행 결과
        PLAY_MINIGAME_RESULT        = 41,

        CREATE_COIN                 = 42,

        ACHIEVE_MISSION             = 43,

        ACQUIRE_ITEM                = 44,
        
        UPDATE_LEVEL                = 45, //Level up 
        
        NOTIFY_POINT_UPDATED        = 46,

        GET_GIFT_BOX                = 47,
        RECEIVE_GIFT                = 48,
        NOTIFY_GIFT_ARRIVED         = 49,

        CHANGE_COUNTRY_CODE         = 50,

        SELL_ITEM_IN_INVENTORY      = 51,

        MOVE_FISH                   = 52,

        SET_USER_DATA               = 53,

        BUY_MULTIPLE_GOODS          = 54,

        RESURRECT_FISH              = 55, // 유저레벨에 맞추어 물고기 레벨을 intendHere 보정 하여 부활 시킴.
        
        NOTIFY_RANK_UPDATED         = 56,

        ADD_FRIENDS                 = 57,
        GET_FRIEND_LIST             = 58,
        /// <summary>
        /// No NOTIFY_EVENT_CODE member has this name, so code 59 has no same-named event to map to.
        /// </summary>
        GET_FRIEND_LIST_REPLY       = 59,
        ADD_FRIEND_WITH_NICKNAME    = 60,
        NOTIFY_FRIEND_ONLINE_UPDATED= 61,

        REQUEST_MATCHING            = 62,
        NOTIFY_FRIEND_REQUESTED_MATCHING    = 63,
        NOTIFY_FRIEND_POINT_UPDATED = 64,
        
        GET_USER_AQUARIUM           = 65,
        
        DO_ACTION                   = 66,
        
        GET_CFGIFT_BOX              = 67,
        RECEIVE_CFGIFT              = 68,
        
        USE_AQUARIUM_ITEM_TO_OTHER  = 69, 
        
        /////////////////////////////////////////////////////////////////////
        // multi game
        //
        JOIN_LOBBY                  = 101,
        LEAVE_LOBBY                 = 102,
        MAKE_ROOM                   = 103,
        FIND_ROOM                   = 104,
        NOTIFY_USER_ENTERED_ROOM    = 105,
        NOTIFY_OPPO_ENTERED_ROOM    = 106,


        EXIT_ROOM                   = 107,
        /// <summary>
        /// The numbering skips 108, so casting 108 to PACKET_CODE gives an unnamed value for which
        /// Enum.IsDefined returns false.
        /// </summary>
        NOTIFY_ROOM_FROZEN          = 109,

        SET_READY                   = 110,
        NOTIFY_OPPO_SET_READY       = 111,

        NOTIFY_GAME_STARTED         = 112,

        SIGNAL_OTHERS               = 113,
        NOTIFY_OPPO_SIGNALED        = 114,
        NOTIFY_USER_LEFT_LOBBY      = 115,

        PLAY_MULTI_START              = 116,
        NOTIFY_OPPO_PLAYED_START      = 117,

        PLAY_MULTI_END              = 118,
        NOTIFY_OPPO_PLAYED_END      = 119,

        PLAY_MULTI_ITEM             = 120,
        NOTIFY_OPPO_PLAYED_ITEM     = 121,

        NOTIFY_GAME_CLOSED          = 122,
        NOTIFY_ROOM_TIMEOUT         = 123,
        
        ACQUIRE_MULTI_ITEM          = 124,
    }
    /// <summary>
    /// NOTIFY_EVENT_CODE
    /// </summary>
    public enum NOTIFY_EVENT_CODE
    {
        /// <summary>
        /// NONE is 0, so an unassigned NOTIFY_EVENT_CODE field defaults to NONE rather than to a
        /// real event.
        /// </summary>
        NONE                    = 0,
        DISCONNECT_FROM_SERVER  = 1,
        /// <summary>
        /// Codes 2 to 6 have no same-named PACKET_CODE member.
        /// </summary>
        LOWER_CLIENT_VERSION    = 2,
        VRNA_SEND_PACKET_THREAD = 3,
        VRNA_WATCH_PACKET_THREAD = 4,
        MKRA_SEND_PACKET_THREAD = 5,
        MKRA_WATCH_PACKET_THREAD = 6,
        
        /// <summary>
        /// Same-named members differ in value from PACKET_CODE: CHECK_USER_ID is 4 there and 7
        /// here. Casting PACKET_CODE.LOGIN (8) to this enum therefore gives CHECK_NICKNAME, not
        /// LOGIN.
        /// </summary>
        CHECK_USER_ID   = 7,
        CHECK_NICKNAME  = 8,
        GET_GUEST_ID    = 9,
        REGISTER_USER   = 10,
        LOGIN           = 11,
        SYNC            = 12,
        LOGOUT          = 13,
        CONVERT_USER    = 14,
        READ_NOTICE     = 15,
        CHANGE_NICKNAME = 16,
        NOTIFY_MISSION_UPDATED = 17,

        /// <summary>
        /// The friend and matching events sit at 18 to 24, while their packets are 57 to 64, so the
        /// two enums also differ in order.
        /// </summary>
        ADD_FRIENDS                 = 18,
        GET_FRIEND_LIST             = 19,
        ADD_FRIEND_WITH_NICKNAME    = 20,
        NOTIFY_FRIEND_ONLINE_UPDATED= 21,
        
        REQUEST_MATCHING            = 22,
        NOTIFY_FRIEND_REQUESTED_MATCHING = 23,
        NOTIFY_FRIEND_POINT_UPDATED = 24,

        /// <summary>
        /// From MOVE_ITEM to NOTIFY_RANK_UPDATED each event is its packet value plus 10 (MOVE_ITEM
        /// 18 becomes 28, NOTIFY_RANK_UPDATED 56 becomes 66). The two members after BUY_GOODS are
        /// in swapped order compared with PACKET_CODE, so no single offset covers this block.
        /// </summary>
        BUY_GOODS = 25,
        NOTIFY_BUY_GOODS_COMPLETED = 26,
        NOTIFY_INVENTORY_SLOT_UPDATED = 27,
        MOVE_ITEM = 28,
        USE_ITEM = 29,
        EQUIP_ITEM = 30,
        ACTIVATE_ITEM = 31,
        GET_AQUARIUM_INFO = 32,
        GET_AQUARIUM_DETAIL = 33,
        USE_AQUARIUM_ITEM = 34,
        POSITION_ITEM = 35,
        CHANGE_FISH_STATE = 36,
        SELL_ITEM_IN_AQUARIUM = 37,
        NOTIFY_AQUA_OBJECT_UPDATED = 38,
        NOTIFY_AQUA_ITEM_UPDATED = 39,
        NOTIFY_AQUARIUM_UPDATED = 40,
        GET_STAGE_INFO = 41,
        GET_STAGE_DETAIL = 42,
        NOTIFY_STAGE_UPDATED = 43,
        NOTIFY_CHARACTER_UPDATED = 44,
        NOTIFY_INVENTORY_UPDATED = 45,
        GET_MINIGAME_INFO = 46,
        GET_RECORD = 47,
        NOTIFY_ITEM_SOLD = 48,
        PLAY_SINGLE_RESULT = 49,
        PLAY_SINGLE_RECORD = 50,
        PLAY_MINIGAME_RESULT = 51,
        CREATE_COIN = 52,
        ACHIEVE_MISSION = 53,
        ACQUIRE_ITEM = 54,
        UPDATE_LEVEL = 55,
        NOTIFY_POINT_UPDATED = 56,
        GET_GIFT_BOX = 57,
        RECEIVE_GIFT = 58,
        NOTIFY_GIFT_ARRIVED = 59,
        CHANGE_COUNTRY_CODE = 60,
        SELL_ITEM_IN_INVENTORY = 61,
        MOVE_FISH = 62,
        SET_USER_DATA = 63,
        BUY_MULTIPLE_GOODS = 64,
        RESURRECT_FISH = 65,
        NOTIFY_RANK_UPDATED = 66,
        /// <summary>
        /// From here to USE_AQUARIUM_ITEM_TO_OTHER the offset drops to plus 2 (GET_USER_AQUARIUM 65
        /// becomes 67).
        /// </summary>
        GET_USER_AQUARIUM = 67,
        DO_ACTION = 68,
        GET_CFGIFT_BOX = 69,
        RECEIVE_CFGIFT = 70,         
        USE_AQUARIUM_ITEM_TO_OTHER = 71, 
        /// <summary>
        /// Multiplayer events are the packet value minus 29 up to EXIT_ROOM (JOIN_LOBBY 101 becomes
        /// 72) and minus 30 from NOTIFY_ROOM_FROZEN on, because the packet numbering skips 108.
        /// </summary>
        JOIN_LOBBY = 72,
        LEAVE_LOBBY = 73,
        MAKE_ROOM = 74,
        FIND_ROOM = 75,
        NOTIFY_USER_ENTERED_ROOM = 76,
        NOTIFY_OPPO_ENTERED_ROOM = 77,
        EXIT_ROOM = 78,
        NOTIFY_ROOM_FROZEN = 79,
        SET_READY = 80,
        NOTIFY_OPPO_SET_READY = 81,
        NOTIFY_GAME_STARTED = 82,
        SIGNAL_OTHERS = 83,
        NOTIFY_OPPO_SIGNALED = 84,
        NOTIFY_USER_LEFT_LOBBY = 85,
        PLAY_MULTI_START = 86,
        NOTIFY_OPPO_PLAYED_START = 87,
        PLAY_MULTI_END = 88,
        NOTIFY_OPPO_PLAYED_END = 89,
        PLAY_MULTI_ITEM = 90,
        NOTIFY_OPPO_PLAYED_ITEM = 91,
        /// <summary>
        /// The last three do not follow the packet order. ACQUIRE_MULTI_ITEM is the last packet
        /// (124) but comes first here, and NOTIFY_GAME_CLOSED comes before NOTIFY_ROOM_TIMEOUT as a
        /// packet (122, 123) but after it here.
        /// </summary>
        ACQUIRE_MULTI_ITEM = 92,
        NOTIFY_ROOM_TIMEOUT = 93,
        NOTIFY_GAME_CLOSED = 94,
        
		/// <summary>
		/// Ranking events 95 to 100 have no PACKET_CODE member. The Prilevik NOTIFY_EVENT_CODE
		/// numbers GET_USER_RANKING to GET_RESET_RANKING as 2 to 4, so an event moving between the
		/// namespaces must be translated, and GET_MAP_RANKING and GET_AQUA_RANKING have no Prilevik
		/// counterpart.
		/// </summary>
		DISCONNECT_FROM_PRILEVIK = 95,
		GET_USER_RANKING = 96,
		GET_TOP_RANKING = 97,
		GET_RESET_RANKING = 98,
		GET_MAP_RANKING = 99,
		GET_AQUA_RANKING = 100,
    }

    /// <summary>
    /// This delegate takes the ERR_CODE declared below, while the Prilevik namespace declares an
    /// ErrorHandler of the same shape over its own ERR_CODE. C# does not convert one delegate type
    /// into another, so an instance of one cannot be passed where the other is expected.
    /// </summary>
    internal delegate void ErrorHandler(ERR_CODE errCode);

    /// <summary>
    /// Values are grouped by their leading digits: 120150xxx general, 120151xxx network, 120152xxx
    /// packet and thread, 120153xxx application. The Prilevik ERR_CODE reuses many of the same
    /// endings under 110 (ERR_NOT_INITIALIZED is 110150001 there and 120150001 here), so a raw
    /// number shows which enum it came from. Like names do not always share an ending:
    /// ERR_NETWORK_CONNECT is 110151012 there and 120151002 here.
    /// </summary>
    public enum ERR_CODE
    {
        /*
            * 호환가능한 데이터는 NwiDefine.h 값과 동일 
            */

        // success
        ERR_SUCCESS = 0x00000000,

        /// <summary>
        /// These five codes fall outside the 12015xxxx groups below, so a range check on those
        /// groups does not cover them.
        /// </summary>
        ERR_VRNA_SVR_PACKET_TRANS_NUM = 120120307,
        ERR_VRNA_SVR_CLIENT_VERSION	= 120120601, 	
        ERR_VRNA_SVR_DUPLICATED_LOGIN = 120120606, 	
        ERR_VRNA_SVR_WRONG_SERVER_ID	= 120120608,
        ERR_MKRA_SVR_PACKET_TRANS_NUM = 120220307,
        
        // error code base		
        ERR_NOT_INITIALIZED = 120150001,
        ERR_NO_DATA_IN_REQUEST_PARAMS = 120150002,
        ERR_NO_IMPLEMENTATION = 120150003,
        ERR_NULL_PARAMETER = 120150004,
        ERR_INVALID_PARAMETER_VALUE = 120150005,
        ERR_DATA_INCONSISTENT = 120150006,
        ERR_NOT_SUPPORTED = 120150007,
        ERR_INTERNAL_EXCEPTION = 120150008,

        ERR_NETWORK_CONNECTION = 120151001,
        ERR_NETWORK_CANT_CONNECT = 120151002,
        ERR_NETWORK_CANT_SEND = 120151003,
        ERR_NETWORK_CANT_RECEIVE = 120151004,
        ERR_NETWORK_CONNECTION_CLOSED = 120151005,
        ERR_NETWORK_IO_READ = 120151006,
        ERR_NETWORK_IO_WRITE = 120151007,
        ERR_NETWORK_TIMEOUT = 120151008,
        ERR_NETWORK_SOCKET_CLOSED = 120151009,

        ERR_INVALID_PACKET_CODE = 120152001,
        ERR_WRONG_PACKET_CODE = 120152002,
        ERR_PACKET_DATA = 120152003,
        ERR_PACKET_SIZE = 120152004,
        ERR_DATA_NULL = 120152005,
        ERR_SEND_PACKET_THREAD_TERMINATED = 120152006,
        ERR_WATCH_PACKET_THREAD_TERMINATED = 120152007,
        ERR_NOT_SET_CONFIG_DATA = 120152008,
        ERR_DHA_SERVER_NOT_INITIALIZED = 120152009,
        
        ////////////////////////////////////////////////////////////
        // AppError
        //  _062   - server/mkra/Constants.java 값에 의거    ( 6 = MKRA 서버 , 2 = PRIMETIME 이라는 의미 )
        //  _03    - MPS을 위하여 할당
        //  __????  - KErrorCode.lua 값에 의거 하나 사용 안함
        ERR_TOO_MANY_DATA = 120153001,
        ERR_USER_NOT_LOGIN_YET = 120153002,
        ERR_ALREADY_LOGINED_BUT_USER_IS_NULL = 120153003,

        ERR_FIRST_CALL_GET_AQUARIUM_INFO = 120153004,
        ERR_INVALID_AQUA_NUM = 120153005,

        ERR_FIRST_CALL_GET_STAGE_INFO = 120153006,
        ERR_INVALID_MAP_CODE = 120153007,

        ERR_USER_NOT_LOGIN = 120153008,
        ERR_STAGEBOX_IS_NULL = 120153009,
        
        ERR_FRIEND_SN_IS_NOT_MINE = 120153010,
        ////////////////////////////////////////////////////////////

        // Codes the clients use that had no value here. Four are the same codes under another name: where MakaraServer
        // names them, VarunaServer has the values (120151002, 120152006, 120152007) or ERR_TIMEOUT_PACKET for ERR_NETWORK_TIMEOUT.
        ERR_NETWORK_CONNECT = ERR_NETWORK_CANT_CONNECT,
        ERR_TIMEOUT_PACKET = ERR_NETWORK_TIMEOUT,
        ERR_INVALIDE_THREAD_EVENT = ERR_SEND_PACKET_THREAD_TERMINATED,
        ERR_INVALIDE_WATCH_THREAD_EVENT = ERR_WATCH_PACKET_THREAD_TERMINATED,

        // The others are unknown: each takes the next free value of its group.
        ERR_NETWORK_DNS = 120151010,
        ERR_TIMEOUT_CONNECT_INGAME = 120151011,
        ERR_INVALID_CONNECT = 120151012,
        ERR_ALREADY_CONNECTED = 120151013,

        ERR_INVALIDE_SOCKET = 120152010,
        ERR_INVALID_RESULT = 120152011,

        /// <summary>
        /// These names have no ERR_ prefix but still continue the application group from 120153011.
        /// </summary>
        SERVER_IS_NOT_INITIALIZED = 120153011,
        NOT_LOGGED_IN = 120153012,
        INVALID_ARGUMENT_VALUE = 120153013,
        NULL_REFERENCED = 120153014,
        STAGE_LEVELS_EMPTY = 120153015,
        STAGE_DOES_NOT_EXIST = 120153016,
        REQ_STAGE_DETAIL_FIRST = 120153017,
        INVALID_AQUATORIUM_NUM = 120153018,
        AQUARIUM_INFO_EMPTY = 120153019,
        FRIEND_DOES_NOT_EXIST = 120153020,
        FRIEND_CNT_FULL = 120153021,
    }
}
