/*
 * User-ranking request and reply packet. The request names a game code, game mode, user SN and
 * ranking count. The reply repeats the mode and user SN after the result code, and on success adds
 * a top-rank count, a ranking value, a list of entries and a final index byte.
 */
using CyleDor.Foundation.Network.NWI;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik.Packet
{
    class GetUserRankingPacket : CloneableSmartPacket
    {
        public uint m_resultCode;
        public uint m_gameCode;
        public byte m_gameMode;
        public uint m_userSN;
        public byte m_rankingCnt;

        public byte m_topRankCnt;
        public uint m_userRanking;
        public UserRankingInfo[] m_infos;
        public byte m_userIndex;

        public GetUserRankingPacket()
        {
            m_code = (uint)PACKET_CODE.GET_USER_RANKING;
        }

        /// <summary>
        /// Clones only the request fields, so no reply data is carried into the copy.
        /// </summary>
        public override object Clone()
        {
            GetUserRankingPacket cloned = new GetUserRankingPacket();
            cloned.m_gameCode = m_gameCode;
            cloned.m_gameMode = m_gameMode;
            cloned.m_userSN = m_userSN;
            cloned.m_rankingCnt = m_rankingCnt;
            return cloned;
        }

        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode4(m_gameCode);
            ossStream.Encode1(m_gameMode);
            ossStream.Encode4(m_userSN);
            ossStream.Encode1(m_rankingCnt);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            // The result code comes first, then m_gameMode and m_userSN overwrite the values that
            // were sent.
            m_resultCode = issStream.Decode4();
            m_gameMode = issStream.Decode1();
            m_userSN = issStream.Decode4();

            // On a non-success result only those three fields are read before the signature check.
            if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS)
            {
                m_topRankCnt = issStream.Decode1();
                m_userRanking = issStream.Decode4();

                // The count is one byte, so there are 0 to 255 entries; unlike the other two
                // ranking replies, these entries carry no rank mode or score parameter.
                byte cnt = issStream.Decode1();
                m_infos = new UserRankingInfo[cnt];
                for (byte i = 0; i < cnt; i++)
                {
                    m_infos[i] = new UserRankingInfo();
                    m_infos[i].m_userSN = issStream.Decode4();
                    m_infos[i].m_nickname = issStream.DecodeUnicodeToString();
                    m_infos[i].m_param1 = issStream.DecodeAnsiToString();
                    m_infos[i].m_score = issStream.Decode4();
                }
                m_userIndex = issStream.Decode1();
            }

            return issStream.CheckSignature();
        }
    }
}
