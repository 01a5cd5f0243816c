using System.Net.Sockets;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2;

namespace ElmeMex.Game.BigFish2
{
    /// <summary>
    /// 클라이언트에서 사용하는 기프트 타입
    /// </summary>
    public enum GIFT_TYPE
    {
        FROM_USER = 1,
        FROM_SYSTEM = 2,
        LEAVE_A_MARK = 3,
    }
    /// <summary>
    /// 인벤토리의 Item 종류
    /// </summary>
    public enum ITEM_SLOT_ID
    {
        REEL,
        ROD,
        BAIT,
        FLOAT,
        LINE,

        STAMINA,
        CHARACTER,
        CHARM,
    }
    /// <summary>
    /// ITEM_TYPE
    /// </summary>
    public enum ITEM_TYPE
    {
        CHARACTER_PLAYER    = 6,
        CHARACTER_ASSISTENT = 7,
        TOTAL = 8,
    }
}
