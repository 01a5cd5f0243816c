/*
 * Top-ranking request and reply packet. The request sends a game code, a list of game modes
 * prefixed by their count, and a ranking count. The reply carries a result code and, on success, a
 * list of entries, each tagged with a rank mode.
 */
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik.Packet
{
    class GetTopRankingPacket : CloneableSmartPacket
    {
        public uint m_resultCode;
        public uint m_gameCode;
        /// <summary>
        /// Must be non-null before DoEncoding, which reads its Count.
        /// </summary>
        public List<byte> m_gameModes;
        public byte m_rankingCnt;
        public UserRankingInfo[] m_infos;

        public GetTopRankingPacket()
        {
            m_code = (uint)PACKET_CODE.GET_TOP_RANKING;
        }

        public override object Clone()
        {
            GetTopRankingPacket cloned = new GetTopRankingPacket();
            cloned.m_gameCode = m_gameCode;
            // The list reference is shared, not copied, so later changes to either packet's list
            // show in both.
            cloned.m_gameModes = m_gameModes;
            cloned.m_rankingCnt = m_rankingCnt;
            return cloned;
        }

        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode4(m_gameCode);
            // The count goes out as a byte ahead of the modes themselves.
            ossStream.Encode1((byte)m_gameModes.Count);
            foreach (byte gameMode in m_gameModes)
            {
                ossStream.Encode1(gameMode);
            }
            ossStream.Encode1(m_rankingCnt);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            // Unlike the request, the reply holds no game code. Entries are read only on
            // ERR_SUCCESS, and the signature check decides the return value.
            m_resultCode = issStream.Decode4();

            if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS)
            {
                byte cnt = issStream.Decode1();
                m_infos = new UserRankingInfo[cnt];
                for (byte i = 0; i < cnt; i++)
                {
                    m_infos[i] = new UserRankingInfo();
                    m_infos[i].m_rankMode = issStream.Decode1();
                    m_infos[i].m_userSN = issStream.Decode4();
                    m_infos[i].m_nickname = issStream.DecodeUnicodeToString();
                    m_infos[i].m_param1 = issStream.DecodeAnsiToString();
                    m_infos[i].m_score = issStream.Decode4();
                }
            }

            return issStream.CheckSignature();
        }
    }
}
