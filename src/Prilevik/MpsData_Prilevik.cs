using System.Net.Sockets;
using CyleDor.Foundation.Network.NWI;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik
{
	/// <summary>
	///  @deprecated 앱에서 이 enum을 사용할 필요가 없음
	/// </summary>
	internal enum PACKET_CODE
	{
		HELLO 						= 1,
		CLOSE_CONNECTION			= 2, 
		KEEP_ALIVE					= 3,

		// 게임클라이언트에서 사용하는 패킷코드
		GET_USER_RANKING			= 4,
		GET_TOP_RANKING				= 5, 
		GET_RESET_RANKING			= 6,
	}
	
	public enum NOTIFY_EVENT_CODE
	{
		NONE						= 0,
		DISCONNECT_FROM_SERVER 		= 1,

		// 게임클라이언트에서 사용하는 NotifyEvent
		GET_USER_RANKING			= 2,
		GET_TOP_RANKING				= 3, 
		GET_RESET_RANKING			= 4,
	}
	
	/// <summary>
	///  @deprecated 앱에서 이 enum을 사용할 필요가 없음
	/// </summary>
	// 게임클라이언트에서 발생하는 CritialError 코드
	internal enum ERR_CODE
	{
		/*
		 * 호환가능한 데이터는 NwiDefine.h 값과 동일 
		 */
		 
		// success
		ERR_SUCCESS                           = 0x00000000,
		
		// error code base		
		ERR_NOT_INITIALIZED 				= 110150001,
		ERR_NO_DATA_IN_REQUEST_PARAMS 		= 110150002,
		ERR_NO_IMPLEMENTATION 				= 110150003,
		ERR_NULL_PARAMETER 					= 110150004,
		ERR_INVALID_PARAMETER_VALUE 		= 110150005,
		ERR_DATA_INCONSISTENT 				= 110150006,
		ERR_NOT_SUPPORTED					= 110150007,
		ERR_INTERNAL_EXCEPTION				= 110150008,

		ERR_NETWORK_CONNECTION				= 110151001,
		ERR_NETWORK_CANT_CONNECT			= 110151002,
		ERR_NETWORK_CANT_SEND				= 110151003,
		ERR_NETWORK_CANT_RECEIVE			= 110151004,
		ERR_NETWORK_CONNECTION_CLOSED		= 110151005,
		ERR_NETWORK_IO_READ					= 110151006,
		ERR_NETWORK_IO_WRITE				= 110151007,
		ERR_NETWORK_TIMEOUT					= 110151008,
		ERR_NETWORK_SOCKET_CLOSED			= 110151009,
		
		ERR_INVALID_PACKET_CODE				= 110152001,
		ERR_WRONG_PACKET_CODE				= 110152002,
		ERR_PACKET_DATA						= 110152003,
		ERR_PACKET_SIZE						= 110152004,

		// Codes PrilevikServer uses that had no value here (the originals are unknown)
		ERR_NETWORK_INVALID_SOCKET			= 110151010,
		ERR_NETWORK_SOCKET_ERROR			= 110151011,
		ERR_NETWORK_CONNECT					= 110151012,
		ERR_NETWORK_AUTH_TIMEOUT			= 110151013,
	}

	internal delegate void ErrorHandler(ERR_CODE errCode);

	internal delegate ERR_CODE RecvPacketHandler(SmartPacket packet);

	public delegate void PrilevikEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2);

	public delegate void PrilevikLogHandler(string message);
}
