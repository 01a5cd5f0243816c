using System;
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	// The config of the HELLO reply (also kept in the ProxyServer cache): where Makara, Prilevik and the Varuna shards are.
	// Layout ('VC'): u8 version, str makaraIp, u32 makaraPort, str prilevikIp, u32 prilevikPort,
	//                u8 n, n x (str ip, u32 port) = the Varuna shards, server ids 1..n in that order.
	// A user's shard: id = 1 + (sum of the chars of the user ID) % n.
	public class VarunaConfig : SimpleStreamSerializable, INwiSerializable
	{
		private byte m_version;
		private ServerInfo m_makara = new ServerInfo();
		private ServerInfo m_prilevik = new ServerInfo();
		private List<ServerInfo> m_servers = new List<ServerInfo>();

		public VarunaConfig()
			: base(0x5643, 1, 1)
		{
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			try {
				encoder.Encode1(m_version);
				encoder.EncodeString(m_makara.m_ip);
				encoder.Encode4((uint)m_makara.m_port);
				encoder.EncodeString(m_prilevik.m_ip);
				encoder.Encode4((uint)m_prilevik.m_port);
				encoder.Encode1((byte)m_servers.Count);
				foreach (ServerInfo server in m_servers)
				{
					encoder.EncodeString(server.m_ip);
					encoder.Encode4((uint)server.m_port);
				}
				encoder.CheckFunction();
			}
			catch (Exception) {
				return false;
			}

			return true;
		}

		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try {
				m_version			= decoder.Decode1();
				m_makara.m_ip		= decoder.DecodeString();
				m_makara.m_port		= (int)decoder.Decode4();
				m_prilevik.m_ip		= decoder.DecodeString();
				m_prilevik.m_port	= (int)decoder.Decode4();

				m_servers.Clear();
				byte cntServer = decoder.Decode1();
				for (byte i = 0; i < cntServer; ++i)
				{
					ServerInfo server = new ServerInfo();
					server.m_ip		= decoder.DecodeString();
					server.m_port	= (int)decoder.Decode4();
					m_servers.Add(server);
				}
			}
			catch (Exception) {
				return false;
			}

			return decoder.IsValid();
		}

		public byte Version {
			get { return m_version; }
		}

		public ServerInfo GetMakaraInfo()
		{
			return m_makara;
		}

		public ServerInfo GetPrilevikInfo()
		{
			return m_prilevik;
		}

		public byte GetServerId(string userID)
		{
			uint sum = 0;
			foreach (char c in userID)
				sum += c;

			return (byte)(1 + sum % m_servers.Count);
		}

		public ServerInfo GetServerInfo(byte serverId)
		{
			return m_servers[serverId - 1];
		}
	}
}
