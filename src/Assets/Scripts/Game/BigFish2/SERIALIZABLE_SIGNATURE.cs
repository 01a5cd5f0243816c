namespace ElmeMex.Game.BigFish2
{
	/// <summary> main codes of the SimpleStream objects (two ASCII letters, as the others: Record 'RC', Stage 'ST'...) </summary>
	public enum SERIALIZABLE_SIGNATURE
	{
		MINIGAME		= 0x4D47,	// 'MG'
		MINIGAMEBOX		= 0x4D42,	// 'MB'
	}
}
