/*
 * Holds a player's friend list and per-map scores decoded from the network stream, and ranks
 * friends by map. FriendGroup decodes a two-byte count of FriendInfo records, then a FriendRequest
 * list of pending friend IDs. Each FriendInfo wraps a FriendUser record with its map-point table,
 * plus an online flag. Later updates find a friend by user serial and change its online flag or
 * map points in place. GetRankedFriends copies the friends, adds an entry for the local user built
 * from live server data, and sorts everyone with RankFIComp by each map's first point, highest
 * first.
 */
using System;
using System.Collections.Generic;

using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	/// <summary>
	/// Orders friends by descending Point1 for one map code. Compare(x, y) compares y against x, so
	/// a friend with 80 sorts before one with 50. A friend with no entry for the map counts as 0.
	/// </summary>
	internal class RankFIComp : IComparer<FriendInfo>
	{
		private uint m_mapCode;

		public RankFIComp(uint mapCode)
		{
			m_mapCode = mapCode;
		}

		public int Compare(FriendInfo x, FriendInfo y)
		{
			return y.FriendUserInfo.GetPoint(m_mapCode).CompareTo(x.FriendUserInfo.GetPoint(m_mapCode));
		}
	}

	/// <summary>
	/// Two scores for one map. For map code 1 the local entry stores aqua points in Point1 and
	/// popularity in Point2. For other maps Point1 is the stage's map point and Point2 is 0. Only
	/// Point1 is used for ranking.
	/// </summary>
	public struct MapPointInfos
	{
		public uint Point1 { get; set; }
		public uint Point2 { get; set; }
	}

	public class FriendUser : SimpleStreamSerializable, INwiSerializable
	{
		public uint		m_userSN;
		public USER_TYPE_CODE m_typeCode;
		public string	m_userID;
		public string	m_nickname;
		public ushort	m_countryCode;
		public byte		m_level;
		public uint		m_pointSingle;
		public uint		m_pointMulti;
		public uint		m_pointAqua;
		/// <summary>
		/// Keyed by map code. It is filled while decoding, and UpdatePoint replaces entries one at
		/// a time.
		/// </summary>
		public Dictionary<uint, MapPointInfos> m_mapPoints = new Dictionary<uint, MapPointInfos>();

		public FriendUser()
			: base(21830, 1, 1)
		{
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			return false;
		}

		/// <summary>
		/// Fields are read in fixed wire order: serial (4 bytes), type (1), ID and nickname
		/// strings, country (2), level (1), three 4-byte point totals, then a one-byte count of map
		/// entries, so at most 255 maps. Each entry is a 4-byte map code and two 4-byte points. A
		/// repeated map code makes Dictionary.Add throw; that is caught and reported as false, like
		/// any other decoding exception.
		/// </summary>
		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try
			{
				m_userSN = decoder.Decode4();
				m_typeCode = (USER_TYPE_CODE)decoder.Decode1();
				m_userID = decoder.DecodeString();
				m_nickname = decoder.DecodeString();
				m_countryCode = (ushort)decoder.Decode2();
				m_level = (byte)decoder.Decode1();
				m_pointSingle = decoder.Decode4();
				m_pointMulti = decoder.Decode4();
				m_pointAqua = decoder.Decode4();

				byte cnt = decoder.Decode1();
				for (byte i = 0; i < cnt; i++)
				{
					MapPointInfos info = new MapPointInfos();
					uint mapCode = decoder.Decode4();
					info.Point1 = decoder.Decode4();
					info.Point2 = decoder.Decode4();
					m_mapPoints.Add(mapCode, info);
				}
			}
			catch (System.Exception)
			{
				return false;
			}

			return decoder.IsValid();
		}

		public uint UserSN { get { return m_userSN; } }
		public USER_TYPE_CODE TypeCode { get { return m_typeCode; } }
		public string UserID { get { return m_userID; } }
		public string Nickname { get { return m_nickname; } }
		public ushort CountryCode { get { return m_countryCode; } }
		public byte Level { get { return m_level; } }
		public uint PointSingle { get { return m_pointSingle; } }
		public uint PointMulti { get { return m_pointMulti; } }
		public uint PointAqua { get { return m_pointAqua; } }
		/// <summary>
		/// Returns a copy, so callers cannot change the stored table. MapPointInfos is a struct, so
		/// the point values are copied too.
		/// </summary>
		public Dictionary<uint, MapPointInfos> MapPoints { get { return new Dictionary<uint, MapPointInfos>(m_mapPoints); } }

		/// <summary>
		/// Copies identity fields only; the point totals and the map table are left as they are.
		/// </summary>
		internal void SetData(User user)
		{
			this.m_userSN = user.UserSN;
			this.m_typeCode = user.TypeCode;
			this.m_userID = user.UserID;
			this.m_nickname = user.Nickname;
			this.m_countryCode = user.CountryCode;
			this.m_level = user.Level;
		}

		/// <summary>
		/// Inserts or overwrites the entry for the map, whereas decoding fails on a repeated map
		/// code.
		/// </summary>
		internal void UpdatePoint(uint mapCode, uint point1, uint point2)
		{
			MapPointInfos info = new MapPointInfos();
			info.Point1 = point1;
			info.Point2 = point2;
			m_mapPoints[mapCode] = info;
		}

		/// <summary>
		/// A missing map leaves info at its default, so the result is 0 rather than an exception.
		/// </summary>
		public uint GetPoint(uint mapCode)
		{
			MapPointInfos info;
			m_mapPoints.TryGetValue(mapCode, out info);
			return info.Point1;
		}

		/// <summary>
		/// Produces a FriendUser with identity fields from the User and an empty map table.
		/// </summary>
		public static explicit operator FriendUser(User user)
		{
			FriendUser friendUser = new FriendUser();
			friendUser.SetData(user);
			return friendUser;
		}
	}

	public class FriendInfo : SimpleStreamSerializable, INwiSerializable
	{
		private FriendUser m_user;
		private bool m_isOnline;

		private ProxyServer m_server;

		public FriendInfo()
			: base(18002, 1, 1)
		{
		}

		/// <summary>
		/// Builds the ranking entry for the local user. The server must be non-null, since its Me
		/// or StageBox is read here.
		/// </summary>
		public FriendInfo(User user, uint mapCode, ProxyServer server)
			: base(18002, 1, 1)
		{
			m_server = server;
			m_user = new FriendUser();
			//set
			m_user.SetData(user);
			//point
			if (mapCode == 1)
			{
				// Map code 1 takes its scores from the local player's aqua points and popularity.
				m_user.UpdatePoint(mapCode, m_server.Me.PointAqua, m_server.Me.Popularity);
			}
			else
			{
				Stage stage = null;
				// Any other map takes its score from the matching stage. If StageBox has no such
				// stage, no entry is stored and GetPoint reports 0.
				if (m_server.StageBox.Stages.TryGetValue(mapCode, out stage))
				{
					m_user.UpdatePoint(mapCode, stage.MapPoint, 0);
				}
			}
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			return false;
		}

		/// <summary>
		/// The nested FriendUser is decoded from the same stream first, so the online byte follows
		/// the friend's data. Any nonzero value means online.
		/// </summary>
		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try
			{
				m_user = new FriendUser();
				m_user.DeSerialize(stream);
				m_isOnline = (decoder.Decode1() > 0) ? true : false;
			}
			catch (System.Exception)
			{
				return false;
			}

			return decoder.IsValid();
		}

		internal void SetServer(ProxyServer server)
		{
			m_server = server;
		}

		internal void UpdateOnline(bool isOnline)
		{
			m_isOnline = isOnline;
		}

		internal void UpdatePointMap(uint mapCode, uint point1, uint point2)
		{
			m_user.UpdatePoint(mapCode, point1, point2);
		}

		public FriendUser FriendUserInfo
		{
			get
			{
				return m_user;
			}
		}

		public bool IsOnline
		{
			get
			{
				return m_isOnline;
			}
		}
	}

	/// <summary>
	/// A list of friend IDs, encoded as a two-byte count followed by one string per ID.
	/// </summary>
	public class FriendRequest : SimpleStreamSerializable, INwiSerializable
	{
		private List<string> m_friendIDs = new List<string>();

		public FriendRequest()
			: base(18002, 1, 1)
		{
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			try
			{
				ushort friendCnt = (ushort)m_friendIDs.Count;
				encoder.Encode2(friendCnt);
				foreach (string id in m_friendIDs)
				{
					encoder.EncodeString(id);
				}
				encoder.CheckFunction();

				return true;
			}
			catch (System.Exception)
			{
			}

			return false;
		}

		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try
			{
				// Cleared first so that decoding into a reused instance replaces the list rather
				// than appending to it.
				m_friendIDs.Clear();

				ushort friendCnt = decoder.Decode2();
				for (ushort i = 0; i < friendCnt; i++)
				{
					m_friendIDs.Add(decoder.DecodeString());
				}
			}
			catch (System.Exception)
			{
				return false;
			}

			return decoder.IsValid();
		}

		/// <summary>
		/// Returns the live list, not a copy; FriendGroup copies it before handing it out.
		/// </summary>
		public List<string> FriendIDs
		{
			get
			{
				return m_friendIDs;
			}
		}
	}

	public class FriendGroup : SimpleStreamSerializable, INwiSerializable
	{
		private ProxyServer m_server;
		private User m_mine;
		/// <summary>
		/// Keyed by user serial, so each friend appears once.
		/// </summary>
		private Dictionary<uint, FriendInfo> m_friends = new Dictionary<uint, FriendInfo>();
		private FriendRequest m_requestedFriends = new FriendRequest();

		public FriendGroup()
			: base(17987, 1, 1)
		{
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			try
			{
				ushort friendCnt = (ushort)m_friends.Count;
				encoder.Encode2(friendCnt);
				foreach (KeyValuePair<uint, FriendInfo> item in m_friends)
				{
					item.Value.Serialize(stream);
				}
				encoder.CheckFunction();

				return true;
			}
			catch (System.Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the friend table from scratch: a two-byte count, that many FriendInfo records,
		/// then the pending request list. A repeated serial makes Dictionary.Add throw. Like any
		/// nested decoding exception, that turns into a false result.
		/// </summary>
		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try
			{
				m_friends.Clear();

				ushort friendCnt = decoder.Decode2();
				for (ushort i = 0; i < friendCnt; i++)
				{
					FriendInfo info = new FriendInfo();
					info.DeSerialize(stream);
					m_friends.Add(info.FriendUserInfo.UserSN, info);
				}
				m_requestedFriends.DeSerialize(stream);
			}
			catch (System.Exception)
			{
				return false;
			}

			return decoder.IsValid();
		}

		public Dictionary<uint, FriendInfo> Friends
		{
			get
			{
				return m_friends;
			}
		}

		public List<string> RequestedFriendIDs
		{
			get
			{
				// Returns a fresh copy so callers can change it freely.
				return new List<string>(m_requestedFriends.FriendIDs.ToArray());
			}
		}

		internal void SetMe(User me)
		{
			m_mine = me;
		}

		/// <summary>
		/// Passes the server to friends already present. Entries added later through AddFriendInfo
		/// do not receive it here.
		/// </summary>
		internal void SetServer(ProxyServer server)
		{
			m_server = server;

			foreach (KeyValuePair<uint, FriendInfo> item in m_friends)
			{
				item.Value.SetServer(server);
			}
		}

		/// <summary>
		/// Throws if a friend with the same serial is already present.
		/// </summary>
		internal void AddFriendInfo(FriendInfo fi)
		{
			m_friends.Add(fi.FriendUserInfo.UserSN, fi);
		}

		/// <summary>
		/// Unknown serials are ignored, here and in UpdatePointMap.
		/// </summary>
		internal void UpdateOnline(uint friendSN, bool isOnline)
		{
			FriendInfo fi;
			if (m_friends.TryGetValue(friendSN, out fi))
			{
				fi.UpdateOnline(isOnline);
			}
		}

		internal void UpdatePointMap(uint friendSN, uint mapCode, uint point1, uint point2)
		{
			FriendInfo fi;
			if (m_friends.TryGetValue(friendSN, out fi))
			{
				fi.UpdatePointMap(mapCode, point1, point2);
			}
		}

		/// <summary>
		/// The result is a new list, so sorting does not touch the stored dictionary. Ties keep no
		/// guaranteed order, since List.Sort is not stable.
		/// </summary>
		public List<FriendInfo> GetRankedFriends(uint mapCode)
		{
			List<FriendInfo> friends = new List<FriendInfo>();
			foreach (KeyValuePair<uint, FriendInfo> item in Friends)
			{
				friends.Add(item.Value);
			}

			// If SetMe was called, SetServer must also have been called, because the local entry
			// reads live scores from the server. The local entry is always marked online.
			if (m_mine != null)
			{
				FriendInfo myFI = new FriendInfo(m_mine, mapCode, m_server);
				myFI.UpdateOnline(true);
				friends.Add(myFI);
			}

			friends.Sort(new RankFIComp(mapCode));

			return friends;
		}
	}
}
