/*
 * Asks for the top entries of one game's overall ranking across a set of game modes. The request
 * writes game code, a one-byte mode count, each mode, then the wanted count. The response gives
 * game code, result code and, on success, entries that each begin with their rank mode. CreateFrom
 * returns null when decoding fails.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using CyleDor.Foundation.Network.NWI;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik.Packet
{
	/// <summary>
	/// 특정 게임의 전체 랭킹 상위 Top-N 정보를 얻어오기 위한 패킷
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public class GetTopRankingPacket : SmartPacket
	{
		public uint				m_gameCode;
		public List<byte>		m_gameModes;
		public byte				m_rankingCnt;

		public uint				m_resultCode;

		public List<UserRankingInfo>		m_infos;

		public GetTopRankingPacket()
		: base((ushort)PACKET_CODE.GET_TOP_RANKING, Encoding.ANSI)
		{
		}

		public override bool DoEncoding(ISmartStream writeStream)
		{
			// 응답이 포함되지 않은 경우
			if (m_resultCode == 0)
			{
				// Writing happens only while m_resultCode is 0. m_gameModes must be non-null here,
				// since its Count is read.
				writeStream.Write(m_gameCode);
				// The mode count is written as its low byte only, ahead of the modes it counts.
				writeStream.Write((byte)(m_gameModes.Count & 0xFF));
				foreach (byte gameMode in m_gameModes)
				{
					writeStream.Write(gameMode);
				}
				writeStream.Write(m_rankingCnt);
				return true;
			}
			return false;
		}

		public override bool DoDecoding(ISmartStream readStream)
		{
			if (readStream.Read(ref m_gameCode))
			if (readStream.Read(ref m_resultCode))
			{
				// A nonzero result code returns true without reading entries, leaving m_infos
				// null.
				if (m_resultCode == 0 && readStream.Read(ref m_rankingCnt))
				{
					bool pass = true;
					m_infos = new List<UserRankingInfo>();
					for (byte i = 0; i < m_rankingCnt; i++)
					{
						UserRankingInfo info = new UserRankingInfo();
						// m_rankMode comes first in each entry, unlike the other ranking
						// responses. Any failed read ends the loop and returns false.
						if (readStream.Read(ref info.m_rankMode)
							&& readStream.Read(ref info.m_userSN)
							&& readStream.Read(ref info.m_ranking)
							&& readStream.Read(ref info.m_nickname)
							&& readStream.Read(ref info.m_score)
							&& readStream.Read(ref info.m_scoreParam)
							&& readStream.Read(ref info.m_param1))
						{
							m_infos.Add(info);
						}
						else
						{
							pass = false;
							break;
						}
					}
					return pass;
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when DoDecoding reports failure.
		/// </summary>
		public static GetTopRankingPacket CreateFrom(ISmartStream readStream)
		{
			GetTopRankingPacket packet = new GetTopRankingPacket();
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
