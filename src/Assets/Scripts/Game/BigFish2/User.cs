using System;
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	// The user: filled by the game for REGISTER_USER / LOGIN / CONVERT_USER (type, ID, password, nickname, country),
	// and by the server's LOGIN reply (this blob, read only), then kept up to date by the replies and notifications.
	// Layout ('US'): u32 userSN, u64 sessionId, u8 typeCode, str userID, str nickname, u16 countryCode, u8 level, u32 coin,
	//   u32 pointSingle, u32 pointMulti, u32 pointAqua, u32 popularity,
	//   u32 rankMySingle, u32 rankTotalSingle, u32 rankMyMulti, u32 rankTotalMulti,
	//   u64 aquaLastCheckedDate (packed as Converter.GetUlong), u8 flags (bit0 paid by goods, bit1 paid by product),
	//   u8 n, n x u32 player character code (the first is the one chosen at registration),
	//   ItemSlots object, u8 n, n x Inventory object (inventory numbers 0..n-1), u16 n, n x UserMission object.
	public class User : SimpleStreamSerializable, INwiSerializable
	{
		private ProxyServer m_server;
		private bool m_isSync;

		private uint m_userSN;
		private ulong m_sessionId;
		private USER_TYPE_CODE m_typeCode;
		private string m_userID;
		private string m_pwd;
		private string m_nickname;
		private ushort m_countryCode;
		private byte m_level;
		private uint m_coin;
		private uint m_pointSingle;
		private uint m_pointMulti;
		private uint m_pointAqua;
		private uint m_popularity;
		private ulong m_aquaLastCheckedDate;
		private bool m_isPaidByGoods;
		private bool m_isPaidByProduct;

		private List<uint> m_chrCodePlayers = new List<uint>();
		private ItemSlots m_itemSlots = new ItemSlots();
		private Dictionary<byte, Inventory> m_inventories = new Dictionary<byte, Inventory>();
		private Dictionary<uint, UserMission> m_missions = new Dictionary<uint, UserMission>();

		private Record m_record = new Record();
		private FriendGroup m_friendGroup;
		private Dictionary<ulong, Notice> m_notices = new Dictionary<ulong, Notice>();
		private Dictionary<ulong, Gift> m_gifts = new Dictionary<ulong, Gift>();
		private Dictionary<ulong, CaughtFishGift> m_cfGifts = new Dictionary<ulong, CaughtFishGift>();

		public User()
			: base(0x5553, 1, 1)
		{
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			// Read Only
			return true;
		}

		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try {
				m_userSN			= decoder.Decode4();
				m_sessionId			= decoder.Decode8();
				m_typeCode			= (USER_TYPE_CODE)decoder.Decode1();
				m_userID			= decoder.DecodeString();
				m_nickname			= decoder.DecodeString();
				m_countryCode		= decoder.Decode2();
				m_level				= decoder.Decode1();
				m_coin				= decoder.Decode4();
				m_pointSingle		= decoder.Decode4();
				m_pointMulti		= decoder.Decode4();
				m_pointAqua			= decoder.Decode4();
				m_popularity		= decoder.Decode4();
				RankMySingle		= decoder.Decode4();
				RankTotalSingle		= decoder.Decode4();
				RankMyMulti			= decoder.Decode4();
				RankTotalMulti		= decoder.Decode4();
				m_aquaLastCheckedDate	= decoder.Decode8();
				byte flags			= decoder.Decode1();
				m_isPaidByGoods		= (flags & 0x01) > 0;
				m_isPaidByProduct	= (flags & 0x02) > 0;

				m_chrCodePlayers.Clear();
				byte cntChr = decoder.Decode1();
				for (byte i = 0; i < cntChr; ++i)
					m_chrCodePlayers.Add(decoder.Decode4());

				if (!m_itemSlots.DeSerialize(stream))
					return false;

				m_inventories.Clear();
				byte cntInven = decoder.Decode1();
				for (byte i = 0; i < cntInven; ++i)
				{
					Inventory inven = new Inventory();
					if (!inven.DeSerialize(stream))
						return false;
					m_inventories.Add(i, inven);
				}

				m_missions.Clear();
				ushort cntMission = decoder.Decode2();
				for (ushort i = 0; i < cntMission; ++i)
				{
					UserMission mission = new UserMission();
					if (!mission.DeSerialize(stream))
						return false;
					m_missions.Add(mission.MissionCode, mission);
				}

				m_isSync = true;
			}
			catch (Exception) {
				return false;
			}

			return decoder.IsValid();
		}

		#region Account (set by the game)
		public USER_TYPE_CODE TypeCode {
			get { return m_typeCode; }
			set { m_typeCode = value; }
		}

		public string UserID {
			get { return m_userID; }
			set { m_userID = value; }
		}

		public string Pwd {
			get { return m_pwd; }
			set { m_pwd = value; }
		}

		public string Nickname {
			get { return m_nickname; }
			set { m_nickname = value; }
		}

		public ushort CountryCode {
			get { return m_countryCode; }
			set { m_countryCode = value; }
		}

		public bool IsTypeCodeValid {
			get { return Enum.IsDefined(typeof(USER_TYPE_CODE), m_typeCode); }
		}

		public bool IsUserIDValid {
			get { return m_userID != null && m_userID.Length >= (int)SIZE.USER_ID_MIN && m_userID.Length <= (int)SIZE.USER_ID_MAX; }
		}

		public bool IsPwdValid {
			get { return m_pwd != null && m_pwd.Length >= (int)SIZE.PASSWORD_MIN && m_pwd.Length <= (int)SIZE.PASSWORD_MAX; }
		}

		public bool IsNicknameValid {
			get { return m_nickname != null && m_nickname.Length >= (int)SIZE.NICKNAME_MIN && m_nickname.Length <= (int)SIZE.NICKNAME_CLI_MAX; }
		}
		#endregion

		#region Server data
		public bool IsSync {
			get { return m_isSync; }
		}

		public uint UserSN {
			get { return m_userSN; }
		}

		public ulong SessionId {
			get { return m_sessionId; }
		}

		public byte Level {
			get { return m_level; }
		}

		public uint Coin {
			get { return m_coin; }
		}

		public uint PointSingle {
			get { return m_pointSingle; }
		}

		public uint PointMulti {
			get { return m_pointMulti; }
		}

		public uint PointAqua {
			get { return m_pointAqua; }
		}

		public uint Popularity {
			get { return m_popularity; }
		}

		public uint RankMySingle { get; internal set; }
		public uint RankTotalSingle { get; internal set; }
		public uint RankMyMulti { get; internal set; }
		public uint RankTotalMulti { get; internal set; }

		public DateTime AquaLastCheckedDate {
			get { return Converter.GetDateTime(m_aquaLastCheckedDate); }
		}

		public bool IsPaidByGoods {
			get { return m_isPaidByGoods; }
		}

		public bool IsPaidByProduct {
			get { return m_isPaidByProduct; }
		}

		public List<uint> ChrCodePlayers {
			get { return new List<uint>(m_chrCodePlayers); }
		}

		public Dictionary<byte, Inventory> Inventories {
			get { return new Dictionary<byte, Inventory>(m_inventories); }
		}

		public Dictionary<uint, UserMission> Missions {
			get { return new Dictionary<uint, UserMission>(m_missions); }
		}

		public Record Record {
			get { return m_record; }
		}

		public FriendGroup FriendGroup {
			get { return m_friendGroup; }
		}

		public Dictionary<ulong, Notice> Notices {
			get { return new Dictionary<ulong, Notice>(m_notices); }
		}

		public Dictionary<ulong, Gift> Gifts {
			get { return new Dictionary<ulong, Gift>(m_gifts); }
		}

		public Dictionary<ulong, CaughtFishGift> CaughtFishGifts {
			get { return new Dictionary<ulong, CaughtFishGift>(m_cfGifts); }
		}
		#endregion

		#region Requests
		public void UpdateLevel(byte level)
		{
			m_server.UpdateLevel(level);
		}

		public void ChangeCountryCode(ushort countryCode)
		{
			m_server.ChangeCountryCode(countryCode);
		}

		public void MoveItem(byte srcInvenNum, byte srcSlotNum, byte itemCnt, byte dstInvenNum, byte dstSlotNum)
		{
			m_server.MoveItem(srcInvenNum, srcSlotNum, itemCnt, dstInvenNum, dstSlotNum);
		}

		public void ReadNotice(List<ulong> noticeSNs)
		{
			m_server.ReadNotice(noticeSNs);
		}

		public void ReceiveGift(ulong giftSN)
		{
			m_server.ReceiveGift(giftSN);
		}

		public void ReceiveCFGift(List<ulong> cfgiftSNs)
		{
			m_server.ReceiveCFGift(cfgiftSNs);
		}

		public void GetFriendList()
		{
			m_server.GetFriendList();
		}
		#endregion

		#region Internal Methods (replies and notifications)
		internal void SetServer(ProxyServer server)
		{
			m_server = server;
		}

		internal void SetDefaultInfo(USER_TYPE_CODE typeCode, string userID, string nickname)
		{
			m_typeCode	= typeCode;
			m_userID	= userID;
			m_nickname	= nickname;
		}

		internal void SetCoin(uint coin)
		{
			m_coin = coin;
		}

		internal void SetLevel(byte level)
		{
			m_level = level;
		}

		internal void SetIsPaid()
		{
			m_isPaidByGoods = true;
		}

		internal void UpdatePointSingle(uint point)
		{
			m_pointSingle = point;
		}

		internal void UpdatePointMulti(uint point)
		{
			m_pointMulti = point;
		}

		internal void UpdatePointAqua(uint point)
		{
			m_pointAqua = point;
		}

		internal void UpdatePopularity(uint point)
		{
			m_popularity = point;
		}

		internal void SetAquaLastCheckedDate(ulong date)
		{
			m_aquaLastCheckedDate = date;
		}

		internal void SetCharacter(byte itemTypeCode, uint itemCode)
		{
			if (itemTypeCode == (byte)ITEM_TYPE.CHARACTER_PLAYER && !m_chrCodePlayers.Contains(itemCode))
				m_chrCodePlayers.Add(itemCode);
		}

		internal void SetItemCodeInItemSlot(ITEM_SLOT_ID slotID, uint itemCode)
		{
			m_itemSlots.SetItemCode(slotID, itemCode);
		}

		internal void UpdateInventory(List<InvenInfo> infos)
		{
			foreach (InvenInfo info in infos)
			{
				Inventory inven;
				if (m_inventories.TryGetValue(info.m_invenNum, out inven))
					inven.SetSlot(info);
			}
		}

		internal void UpdateInventory(byte invenNum, bool isUnlock)
		{
			Inventory inven;
			if (m_inventories.TryGetValue(invenNum, out inven))
				inven.IsUnlock = isUnlock;
		}

		internal void UpdateMission(uint missionCode, ulong receivedDate, ulong achievedDate)
		{
			UserMission mission;
			if (!m_missions.TryGetValue(missionCode, out mission))
			{
				mission = new UserMission();
				mission.MissionCode = missionCode;
				m_missions.Add(missionCode, mission);
			}
			mission.SetDates(receivedDate, achievedDate);
		}

		internal void UpdateMissions(Dictionary<uint, UserMission> missions)
		{
			if (missions == null)
				return;

			foreach (KeyValuePair<uint, UserMission> pair in missions)
				m_missions[pair.Key] = pair.Value;
		}

		internal void SetRecord(Record record)
		{
			m_record = record;
		}

		internal void SetFriendGroup(FriendGroup friendGroup)
		{
			m_friendGroup = friendGroup;
			m_friendGroup.SetMe(this);
			m_friendGroup.SetServer(m_server);
		}

		internal void AddFriendInfo(FriendInfo friendInfo)
		{
			friendInfo.SetServer(m_server);
			if (m_friendGroup != null)
				m_friendGroup.AddFriendInfo(friendInfo);
		}

		internal void UpdateFriendOnline(uint friendSN, bool isOnline)
		{
			if (m_friendGroup != null)
				m_friendGroup.UpdateOnline(friendSN, isOnline);
		}

		internal void UpdateFriendPoint(uint friendSN, uint mapCode, uint point1, uint point2)
		{
			if (m_friendGroup != null)
				m_friendGroup.UpdatePointMap(friendSN, mapCode, point1, point2);
		}

		internal void SetNotices(Dictionary<ulong, Notice> notices)
		{
			m_notices = notices;
		}

		internal void RemoveNotice(List<ulong> noticeSNs)
		{
			foreach (ulong sn in noticeSNs)
				m_notices.Remove(sn);
		}

		internal void SetGifts(Dictionary<ulong, Gift> gifts)
		{
			m_gifts = gifts;
		}

		internal void SetGift(Gift gift)
		{
			m_gifts[gift.GiftSN] = gift;
		}

		internal void RemoveGift(ulong giftSN)
		{
			m_gifts.Remove(giftSN);
		}

		internal void SetCFGifts(Dictionary<ulong, CaughtFishGift> cfGifts)
		{
			m_cfGifts = cfGifts;
		}

		internal void RemoveCFGift(List<ulong> cfgiftSNs)
		{
			foreach (ulong sn in cfgiftSNs)
				m_cfGifts.Remove(sn);
		}
		#endregion
	}
}
