/*
 * Holds one mini-game record (a one-byte code, a maximum score and a last-played time kept as a
 * raw ulong) and moves it to and from a SimpleStream through the serializer hooks. OnSerialize and
 * OnDeSerialize must use the same field order. The setters are internal, so only this assembly
 * changes a record.
 */
using UnityEngine;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	public class MiniGame : SimpleStreamSerializable, INwiSerializable
	{
		private byte m_miniGameCode;
		private uint m_scoreMax;
		private ulong m_lastPlayedDate;

		public MiniGame()
			: base((int)SERIALIZABLE_SIGNATURE.MINIGAME, 1, 1)
		{
		}

		/// <summary>
		/// Writes the code, then the score, then the time; reordering here without reordering the
		/// reads shifts every later field.
		/// </summary>
		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			encoder.Encode1(m_miniGameCode);
			encoder.Encode4(m_scoreMax);
			encoder.Encode8(m_lastPlayedDate);

			return true;
		}

		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			// A short or bad stream makes a Decode call throw, and the catch turns that into
			// false; otherwise the decoder's own validity check decides the result.
			try {
				m_miniGameCode	= decoder.Decode1();
				m_scoreMax		= decoder.Decode4();
				m_lastPlayedDate= decoder.Decode8();
			}
			catch (System.Exception) {
				return false;
			}

			return decoder.IsValid();
		}

		public byte MiniGameCode {
			get { return m_miniGameCode; }
			internal set { m_miniGameCode = value; }
		}

		public uint ScoreMax {
			get { return m_scoreMax; }
			internal set { m_scoreMax = value; }
		}

		public System.DateTime LastPlayedDate {
			// Built from the stored ulong on every read; nothing caches the DateTime.
			get { return Converter.GetDateTime(m_lastPlayedDate); }
		}

		internal ulong LastPlayedDateAsUlong {
			get { return m_lastPlayedDate; }
			set { m_lastPlayedDate = value; }
		}
	}
}
