using System;

using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	internal class DeleUserSerializable : SimpleStreamSerializable, INwiSerializable
	{
		private DeleUser m_duser;

		public DeleUserSerializable(DeleUser duser)
			: base(21828, 1, 1)
		{
			m_duser = duser;
		}

		/// <summary>
		/// Serialize 호출 시 다른 Object를 Serialize 하여 Stream에 Append 하여야 할 경우 사용해야 하는 MidWay 추상함수
		/// </summary>
		/// <param name="encoder"></param>
		/// <param name="stream"></param>
		/// <returns></returns>
		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			//그외 key value 엔코딩 가능 (POP Ranking Item append)
			return m_duser.OnSerialize(encoder, stream);
		}

		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			//그외 key value 디코딩 가능 (POP Ranking Item append)
			return m_duser.OnDeSerialize(decoder, stream);
		}
	}

	public class DeleUser
	{
		public DeleUser()
		{
		}

		public bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			//아무것도 않함.
			return true;
		}

		public bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try
			{
                UserSN = decoder.Decode4();
                Nickname = decoder.DecodeString();
                CountryCode = (ushort)decoder.Decode2();
                HP = decoder.Decode4();
                MultiRank = decoder.Decode4();
            }
			catch (System.Exception)
			{
				return false;
			}

			return decoder.IsValid();
		}

		public uint UserSN { get; internal set; }
		public string Nickname { get; internal set; }
		public ushort CountryCode { get; internal set; }
		public uint Win { get; internal set; }
		public uint Lose { get; internal set; }
		public uint PlayedTotal { get; internal set; }
		public uint MultiRank { get; internal set; }
		public uint TotalRank { get; internal set; }
		public bool IsReady { get; internal set; }
		public bool IsSignaled { get; internal set; }
		public uint HP { get; internal set; }
		public uint Score { get; internal set; }
	}
}
