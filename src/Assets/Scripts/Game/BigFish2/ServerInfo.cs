namespace ElmeMex.Game.BigFish2
{
	// Address of a server, as the HELLO config (VarunaConfig) gives it.
	public class ServerInfo
	{
		public string m_ip;
		public int m_port;
	}
}
