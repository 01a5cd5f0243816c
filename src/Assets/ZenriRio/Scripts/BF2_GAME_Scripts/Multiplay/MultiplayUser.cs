/*
 * Per-player multiplayer match state: the server user record passed to the constructor, several
 * status flags, and a caught-fish list that starts empty.
 */
using System.Collections.Generic;


public	class	MultiplayUser
{
	public  ElmeMex.Game.BigFish2.DeleUser	serverUserInfo;
	public  bool							bDefenceON;
	public  uint							defenceFromSN;
	public  bool 							bRegame;
	public  bool							bWinner;
	public	bool							bOffline;
	public	List<CaughtFish>				listCaughtFish = new List<CaughtFish>();
	
	public MultiplayUser( ElmeMex.Game.BigFish2.DeleUser serverUserInfo_ )
	{
		serverUserInfo = serverUserInfo_;
	}
}
