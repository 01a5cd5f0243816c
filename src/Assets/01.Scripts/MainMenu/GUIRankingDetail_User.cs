/*
 * Builds one ranking row: a panel holding rank, nickname and point sprites from the ranking sprite
 * sheet, each with its own text, plus an optional profile picture. The frame set picked in the
 * constructor styles the row, Set rewrites the three texts, and SetZTest forwards to every part
 * that exists.
 */
using UnityEngine;

public class GUIRankingDetail_User
{
    public PlayObjectPanel panel;

    public SpritePlay sprRank;
    public SpritePlay sprNickname;
    public SpritePlay sprPoint;
    public GUIGlobalProfilePicture pic;

	public GUIRankingDetail_User( PlayObjectBase parent, string rank, string name, string point, string facebookID )
    {
        // Frames 4 to 6 are the default row. A name equal to the current user's switches to 7 to
        // 9, and an empty name switches to 1 to 3. The user check runs first, so an empty name
        // that equals the user's name gets 7 to 9.
        var frame1 = 4;
        var frame2 = 5;
        var frame3 = 6;

        if( name.Equals( UserProfileInfo.shared.GetUserName() ) ) {
            frame1 = 7;
            frame2 = 8;
            frame3 = 9;
        }
        else if( name.Length == 0 ) {
            frame1 = 1;
            frame2 = 2;
            frame3 = 3;
        }

        panel = PlayObjectPanel.CreatePanel( parent );

        sprRank = SpritePlay.CreateSpritePlay( panel, BF2FilePath.UI + "RANKING/RANKING.ISP", frame1 );
        sprRank.CreateText( 408050060 );
        // Each sprite is offset by half its size plus a fixed x offset of 0, 104 or 325.
        sprRank.SetPosition( sprRank.GetSize() / 2 );

        sprNickname = SpritePlay.CreateSpritePlay( panel, BF2FilePath.UI + "RANKING/RANKING.ISP", frame2 );
        sprNickname.CreateText( 408050050 );
        sprNickname.SetPosition( sprNickname.GetSize() / 2 + new Vector2( 104, 0 ) );
        // The nickname text is pushed 18 units right within its sprite.
        sprNickname.GetTextMesh_Play().SetPosition( sprNickname.GetTextMesh_Play().GetPosition() + new Vector2( 18, 0 ) );

        // The picture is made only when an ID is given, which is why SetZTest checks pic for null.
        if( facebookID != null ) {
            pic = GUIGlobalProfilePicture.Create( facebookID, panel, false, 37f );
            pic.SetPosition( 124, 20 );
        }

        sprPoint = SpritePlay.CreateSpritePlay( panel, BF2FilePath.UI + "RANKING/RANKING.ISP", frame3 );
        sprPoint.CreateText( 408050060 ).textMesh.SetText( point );
        sprPoint.SetPosition( sprPoint.GetSize() / 2 + new Vector2( 325, 0 ) );

        // Writes the point text again after the CreateText call above already set it.
        Set( rank, name, point );
    }

    public void Set( string rank, string name, string point )
    {
        sprRank.GetTextMesh_Play().textMesh.SetText( rank );
        sprNickname.GetTextMesh_Play().textMesh.SetText( name );
        sprPoint.GetTextMesh_Play().textMesh.SetText( point );
    }

    public void SetZTest()
    {
        sprRank.SetZTest();
        sprNickname.SetZTest();
        sprPoint.SetZTest();
        if( pic != null ) {
            pic.SetZTest();
        }
    }
}
