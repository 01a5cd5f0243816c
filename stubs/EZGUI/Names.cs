// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: types the project's part of EZ GUI (Interfaces.cs) only names, with nothing of them used.
public class SpriteRoot
{
	public enum ANCHOR_METHOD
	{
		UPPER_LEFT,
		UPPER_CENTER,
		UPPER_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_CENTER,
		MIDDLE_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT
	}
}

public class CSpriteFrame
{
}

public class TextureAnim
{
}
