/*
 * Builds one row of the multiplayer waiting list with an indicator sprite, the nickname and the
 * multi rank, using a different text style when the rank is 0.
 */
using UnityEngine;

public class GUIStageMultiWaitingUser
{
    public PlayObjectPanel panel;
    public MultiplayUser multiUser;
    public SpritePlay sprIndicator;
    public SETextMesh_Play textNickName;
    public SETextMesh_Play textRanking;
    
    public GUIStageMultiWaitingUser(PlayObjectPanel panelParent, MultiplayUser multiUser_)
    {
        multiUser = multiUser_;
        panel = PlayObjectPanel.CreatePanel(panelParent, "MultiUser : " + multiUser.serverUserInfo.Nickname);

        sprIndicator = SpritePlay.CreateSpritePlay(
            panel, BF2FilePath.MULTI + "MULTI_INDICATE.ISP.bytes",2);
		sprIndicator.SetPosition(200f,0);

        textNickName = SETextMesh_Play.CreateTextMeshPlay(panel, 403040070);
        textNickName.SetCenterAlignment();
        textNickName.SetPosition(350f, 0f);
        textNickName.textMesh.SetText(multiUser.serverUserInfo.Nickname);
        
		if(multiUser.serverUserInfo.MultiRank == 0)
	        textRanking = SETextMesh_Play.CreateTextMeshPlay(panel, 403040280);
		else
	        textRanking = SETextMesh_Play.CreateTextMeshPlay(panel, 403050070);
        textRanking.SetCenterAlignment();
        textRanking.SetPosition(610f,0f);
        textRanking.textMesh.SetText(multiUser.serverUserInfo.MultiRank.ToString());
		
		CheckSignaled();
    }
	
	/// <summary>
	/// Offline takes priority with motion 2; the local user always counts as signaled (motion 1);
	/// other users show 1 or 0 by IsSignaled. It is called once on construction and again to
	/// refresh the indicator.
	/// </summary>
	public void CheckSignaled()
	{
		if(multiUser.bOffline)
            sprIndicator.SetMotion(2);
        else if(multiUser.serverUserInfo.IsSignaled || multiUser == MultiplayData.shared.GetMyUser())
            sprIndicator.SetMotion(1);
		else
            sprIndicator.SetMotion(0);
	}
}
