using CyleDor.Foundation.Network.NWI;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik
{
	/// <summary>
	/// 랭킹 데이타를 관리하기 위한 구조체
	/// </summary>
	public class UserRankingInfo
	{
		/// <summary>
		/// Fields have no defaults or checks; both strings start as null.
		/// </summary>
		public byte m_rankMode;
		public uint m_userSN;
		public uint m_ranking;
		public string m_nickname;
		public string m_param1;
		public uint m_score;
		public uint m_scoreParam;
	}
}
