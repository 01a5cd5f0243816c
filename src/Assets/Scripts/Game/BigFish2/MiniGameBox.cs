/*
 * Keeps mini-game records keyed by their code and forwards played results to a ProxyServer.
 * Deserializing rebuilds the whole map from a count followed by that many MiniGame records.
 * SetMiniGame replaces single entries. SetServer must run before PlayMiniGameResult, because that
 * call goes straight to the stored server.
 */
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	public class MiniGameBox : SimpleStreamSerializable, INwiSerializable
	{
		private ProxyServer	m_server;
		private Dictionary<byte, MiniGame> m_miniGames = new Dictionary<byte, MiniGame>();

		public MiniGameBox()
				: base((int)SERIALIZABLE_SIGNATURE.MINIGAMEBOX, 1, 1)
		{
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			return true;
		}

		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try {
				// Cleared first so a reload replaces the map instead of merging into it; if a
				// later read throws, the map stays partly filled and false is returned.
				m_miniGames.Clear();

				byte cntMiniGame	= decoder.Decode1();
				for (byte i=0; i < cntMiniGame; ++i)
				{
					MiniGame game = new MiniGame();
					game.DeSerialize(stream);
					// A repeated code makes Add throw, which ends in the catch and returns false.
					m_miniGames.Add(game.MiniGameCode, game);
				}
			}
			catch (System.Exception) {
				return false;
			}

			return decoder.IsValid();
		}

		public MiniGame this[byte index] {
			get { return m_miniGames[index]; }
		}

		public Dictionary<byte, MiniGame> MiniGames {
			// Each call builds a new dictionary, so callers can add or remove keys without
			// touching m_miniGames, but the MiniGame objects inside are shared.
			get { return new Dictionary<byte, MiniGame>(m_miniGames); }
		}

		public void PlayMiniGameResult(byte miniGameCode, uint score, uint param, System.DateTime playedDate)
		{
			ulong playedDateAsUlong = Converter.GetUlong(playedDate);
			m_server.PlayMiniGameResult(miniGameCode, score, param, playedDateAsUlong);
		}

		internal void SetServer(ProxyServer server)
		{
			m_server	= server;
		}

		internal void SetMiniGame(MiniGame game)
		{
			m_miniGames.Remove(game.MiniGameCode);
			m_miniGames.Add(game.MiniGameCode, game);
		}
	}
}
