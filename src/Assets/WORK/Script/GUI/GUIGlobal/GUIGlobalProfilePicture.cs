/*
 * Shows a remote profile picture in its own panel. A Create overload builds the panel, and Setup
 * makes the picture sprite and an optional frame. Setup then hides the panel by zeroing its alpha
 * and asks SEFacebook for the picture, with this panel as the receiver. When
 * FacebookProfilePictureLoaded runs, the texture is applied and the panel may fade in. OnDestroy
 * withdraws the panel from FacebookManager's waiting list.
 */
using UnityEngine;

public class GUIGlobalProfilePicture : PlayObjectPanel, Facebook_ProfilePictureLoadInterface 
{
	public SpritePlay sprPicture;
	public Vector2 vToScale;
	public bool bFadeIn;
	
	public bool bLoaded;
	
    protected float fSize = 50f;
	
	public void SetZTest()
	{
		sprPicture.SetZTest();
	}
	
	public void FacebookProfilePictureLoaded(string id, Texture tex)
	{
		// 텍스쳐의 필터 모드를 결정하고 적용시킨다.
		tex.filterMode = FilterMode.Bilinear;
		
		tex.wrapMode = TextureWrapMode.Clamp;
		
		sprPicture.renderer.material.mainTexture = tex;
		
		// Reapplied after the texture swap so the picture keeps the fSize-by-fSize pixel size
		// chosen in Setup, for example 50 by 50 with the short overloads.
		sprPicture.SetScalePixel(fSize, fSize);
		
		if (bFadeIn) {
		    PlayObjectTransitionColor.CreateTransitionFadeIn(this, 0.50f);
		}
		
		bLoaded = true;
	}
	
	/// <summary>
	/// The shorter overloads fill in any argument they omit: a frame, a 50-pixel size and fade-in.
	/// </summary>
	public static GUIGlobalProfilePicture Create( string facebookID, PlayObjectBase parent)
	{
		return GUIGlobalProfilePicture.Create(facebookID, parent, true, 50, true);
	}
    public static GUIGlobalProfilePicture Create(string facebookID, PlayObjectBase parent, bool bFrame)
    {
        return GUIGlobalProfilePicture.Create(facebookID, parent, bFrame, 50, true);
    }
    public static GUIGlobalProfilePicture Create(string facebookID, PlayObjectBase parent, bool bFrame, float fSize)
    {
        return GUIGlobalProfilePicture.Create(facebookID, parent, bFrame, fSize, true);
    }
	public static GUIGlobalProfilePicture Create( string facebookID, PlayObjectBase parent, bool bFrame, float fSize, bool bFadeIn)
	{
		GUIGlobalProfilePicture go = PlayObjectPanel.CreatePanel<GUIGlobalProfilePicture>(parent, "FPicture : " + facebookID);
		go.Setup(facebookID, bFrame, fSize, bFadeIn);
		return go;
	}

	protected override void Awake ()
	{
		base.Awake ();

	}
	
	private void  Setup(string facebookID , bool bFrame)
	{
		Setup(facebookID, bFrame, 50, true);
	}
	
    private void Setup(string facebookID, bool bFrame, float fSize_, bool bFadeIn_)
    {
		bFadeIn = bFadeIn_;
        fSize = fSize_;
		sprPicture  = SpritePlay.CreateEntireImage(this);
		sprPicture.SetColor(Color.white);
        sprPicture.SetScalePixel(fSize, fSize);
		
		if(bFrame)
		{
			SpritePlay  spriteFrame = SpritePlay.CreateSpritePlay(this, BF2FilePath.UI + "PROFILE_PICTURE_FRAME.ISP", 0);
		}
		
		// The panel starts fully transparent (alpha 0), and the fade-in in
		// FacebookProfilePictureLoaded raises it once the picture arrives.
		SetColor(new Color(1,1,1,0));
		
		SEFacebook.shared.requestFacebookProfilePicture(facebookID, this);
    }
	
	protected override void OnDestroy ()
	{
		if(FacebookManager.shared != null)
		{
			FacebookManager.shared.DelWaitingProfilePicture(this);
		}
		
		base.OnDestroy ();

	}
}
