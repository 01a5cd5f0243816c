using System.Runtime.InteropServices;

using CyleDor.Foundation.Network.NWI;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik.Packet
{
	/// <summary>
	/// Tcp Connection에 대한 Keep-Alive 비용을 줄이기 위해 
	/// 특정 일반적인 용도가 없이 주기적으로 전송되는 패킷
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public class KeepAlivePacket : SmartPacket
	{
		public KeepAlivePacket()
		: base((ushort)PACKET_CODE.KEEP_ALIVE, Encoding.ANSI)
		{
		}

		/// <summary>
		/// Writes no payload: a keep-alive carries only what the base class sends for KEEP_ALIVE.
		/// </summary>
		public override bool DoEncoding(ISmartStream writeStream)
		{
			return true;
		}

		public override bool DoDecoding(ISmartStream readStream)
		{
			return true;
		}

		/// <summary>
		/// DoDecoding always returns true, so this never returns null.
		/// </summary>
		public static KeepAlivePacket CreateFrom(ISmartStream readStream)
		{
			KeepAlivePacket packet = new KeepAlivePacket();
			if (packet.DoDecoding(readStream))
			{
				return packet;
			}
			else
			{
				return null;
			}
		}
	}
}
