/*
 * Pairs a sprite with a text mesh so they can be handled as one unit. The constructor centres the
 * text, and SetZTest applies z-testing to both the sprite and the text.
 */
using ElmeMex.Game.BigFish2;

public class SpritePlaySETextMesh_Play
{
	public	SpritePlay		spr;
	public	SETextMesh_Play	txt;

	//----------------------------------------------------------------------------
	
	public SpritePlaySETextMesh_Play( SpritePlay spr_, SETextMesh_Play txt_ )
	{
		this.spr		= spr_;
		this.txt		= txt_;
		this.txt.SetCenterAlignment();
	}

	//----------------------------------------------------------------------------
	
	public void SetZTest()
	{
		spr.SetZTest();
		txt.textMesh.SetZTest();
	}

	//----------------------------------------------------------------------------
}
