/*
 * Carries a ranking query both ways. A request writes game code, user serial and wanted count. A
 * response yields game code, result code and, on success, a count-prefixed list of UserRankingInfo
 * entries. CreateFrom turns a read stream into a packet, or into null when decoding fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using CyleDor.Foundation.Network.NWI;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik.Packet
{
	/// <summary>
	/// 특정 게임의 최신 20분 랭킹 정보를 요청/응답하기 위한 패킷
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public class GetResetRankingPacket : SmartPacket
	{
		public uint		m_gameCode;
		public byte		m_topRecordNum;
		public uint		m_userSN;
		public byte		m_rankingCnt;
		// for server
		public byte		m_topRankCnt;

		public uint		m_resultCode;
		public int		m_userIndex;		// 해당 데이타가 존재하는 Pseudo(Flat) 배열 상의 Index
		public uint		m_userRanking;		// 해당 데이타가 존재하는 General 배열 상의 Index
		public uint		m_totalUsers;

		public List<UserRankingInfo>		m_infos;

		public GetResetRankingPacket()
		: base((ushort)PACKET_CODE.GET_RESET_RANKING, Encoding.ANSI)
		{
		}

		/// <summary>
		/// Only a request, marked by m_resultCode 0, is written; a nonzero result code writes
		/// nothing and returns false.
		/// </summary>
		public override bool DoEncoding(ISmartStream writeStream)
		{
			// 응답이 포함되지 않은 경우
			if (m_resultCode == 0)
			{
				writeStream.Write(m_gameCode);
				writeStream.Write(m_userSN);
				writeStream.Write(m_rankingCnt);
				return true;
			}
			return false;
		}

		public override bool DoDecoding(ISmartStream readStream)
		{
			// The two unbraced ifs chain, so the block runs only once both the game code and the
			// result code were read.
			if (readStream.Read(ref m_gameCode))
			if (readStream.Read(ref m_resultCode))
			{
				// A nonzero result code returns true with no entries read and m_infos left null.
				if (m_resultCode == 0 && readStream.Read(ref m_rankingCnt))
				{
					bool pass = true;
					m_infos = new List<UserRankingInfo>();
					// The byte counter covers the one-byte count (at most 255). Each entry's six
					// fields must be read in this fixed order. A failed read stops the loop and
					// returns false.
					for (byte i = 0; i < m_rankingCnt; i++)
					{
						UserRankingInfo info = new UserRankingInfo();
						if (readStream.Read(ref info.m_userSN)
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
		/// A null return means DoDecoding failed; a non-null packet may still carry a nonzero
		/// m_resultCode.
		/// </summary>
		public static GetResetRankingPacket CreateFrom(ISmartStream readStream)
		{
			GetResetRankingPacket packet = new GetResetRankingPacket();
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
