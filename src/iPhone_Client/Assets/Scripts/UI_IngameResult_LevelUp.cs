/*
 * Shows the level-up popup and returns to the world map after it is dismissed. SetupLevelUp dims
 * the screen and creates the base animation with a cup clip chosen by player level. It fills three
 * texts: the level name in its own colours, a reward header, and the reward amounts from an
 * achievement entry derived from the level. It then starts the timer, registers touch and plays
 * the level-up music once. A touch after 3 seconds calls Hide. When the fade-out ends, the popup
 * is destroyed, input is released and the scene changes.
 */
using UnityEngine;

public class GUIPopupFishingLevelUp : MonoBehaviour
{
	public static GUIPopupFishingLevelUp		shared = null;
	
	private	AnimationPlay		aniBase;
	private	AnimationPlay		aniCup;
	private	SETextMesh_Play		textLevelUpDescription, textRewardText, textRewardDescription;
	
	/// <summary>
	/// Seconds since SetupLevelUp, advanced in FixedUpdate only while enabled.
	/// </summary>
	public	float				fShowTime = 0;
	
	void Awake()
	{
		shared = this;
	
		this.enabled = false;
	}
	
	public	bool	TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// The 3-second delay and the transition check keep a touch from starting a second
		// fade-out.
		if( fShowTime >= 3.0f && PlayObjectTransitionManager.shared.IsContain(aniBase)==false )
			Hide();
		
		return	true;
	}
	
	public	void	SetupLevelUp()
	{
		// A full-screen image starts as transparent black and fades to 50% black over 0.5 seconds
		// to dim the stage.
		SpritePlay	entireImage = SpritePlay.CreateEntireImage(GUIStageCustum.shared);
		
		entireImage.SetColor( new Color(0,0,0,0));
		PlayObjectTransitionColor.CreateTransition(entireImage, new Color(0,0,0,0.5f), 0.5f);


	
		aniBase = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT+"UI_LEVEL_UP.ANI", 0);
		
		aniBase.SetPosition(960/2, 260);
		aniBase.SetMaxLoopCnt(1);
		
		// The clip index equals the player's level, so level N shows clip N of the same file that
		// the base uses at clip 0.
		aniCup = AnimationPlay.CreateAnimationPlay( BF2FilePath.EFFECT+"UI_LEVEL_UP.ANI",  (int)UserProfileInfo.shared.level);

		aniCup.linkTrackIndex = -1;
		aniCup.SetMaxLoopCnt(1);
		aniBase.playObjectManager.Insert(99999, aniCup );

		textLevelUpDescription = SETextMesh_Play.CreateTextMeshPlay(aniBase, 402040380);
		textLevelUpDescription.textMesh.SetAnchor( TextAnchor.UpperCenter );
		textLevelUpDescription.textMesh.SetAlignment( TextAlignment.Center );
					
		
		
		// Colour and outline come from the level-name string entry. The name is wrapped in a
		// rich-text colour tag, so SetbRichText(true) is needed for the tag to render instead of
		// showing as text.
		Color	selectColor = UserProfileInfo.shared.GetLevelNameString().color;
		
		BF2TableElementString				tableStr = UserProfileInfo.shared.GetLevelNameString();
		
		string				temp = UserProfileInfo.shared.GetLevelNameString().GetString();
		temp = BF2TableElementString.GetRichColorString(temp, selectColor);
		
		textLevelUpDescription.textMesh.SetOutlineStyle( tableStr.styleOutline );
		textLevelUpDescription.textMesh.SetOutlineColor( tableStr.colorOutline );
		textLevelUpDescription.textMesh.SetOutlineThickness( tableStr.fOutlineThickness );
		
		textLevelUpDescription.textMesh.SetAppendFormatInTable(0, temp);
		textLevelUpDescription.textMesh.SetbRichText(true);
		textLevelUpDescription.textMesh.SetColor(new Color(1,1,1,1));
		textLevelUpDescription.SetPosition(0, -10f);
		
		textRewardText = SETextMesh_Play.CreateTextMeshPlay(aniBase, 402040390);
		textRewardText.textMesh.SetAnchor( TextAnchor.UpperCenter );
		textRewardText.textMesh.SetAlignment( TextAlignment.Center );
		textRewardText.SetPosition(0, 80f);
		
		textRewardDescription = SETextMesh_Play.CreateTextMeshPlay(aniBase, 402040385);
		textRewardDescription.textMesh.SetAnchor( TextAnchor.UpperCenter );
		textRewardDescription.textMesh.SetAlignment( TextAlignment.Center );
		
		// The achievement ID is derived from the level, e.g. level 5 gives (70300+5)*10000+10 =
		// 703050010.
		BF2TableElementAchievement	tableElement = BF2Table.shared.GetElement_ACHIEVEMENT( (70300+ (uint)UserProfileInfo.shared.level)*10000 + 10);
		// Point is formatted before coin into the description's table format.
		string		temp2 = textRewardDescription.textMesh.GetTable().AppendFormat(0, tableElement.point, tableElement.coin);
		
		// Only the first reward item is listed, as an extra line with its name and count. It is
		// skipped when no item info is found.
		if(tableElement.rewardItems.Length>0)
		{
			BF2TableElementItemInfo		itemInfo;
			
			itemInfo = BF2Table.shared.GetItemInfo(tableElement.rewardItems[0].id);
			
			if( itemInfo != null )
				temp2 = temp2 + "\n" + BF2Table.shared.GetElement_STRING(410040050).AppendFormat(0, itemInfo.EleStrName.GetString(), tableElement.rewardItems[0].count);
		}
		
		this.textRewardDescription.textMesh.SetText(temp2);
		textRewardDescription.SetPosition(0, 118f);
	
		fShowTime = 0;
		// Enabling starts FixedUpdate, and isShow reports true from here until Hide.
		this.enabled = true;
		
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, (int)enINPUT_LAYER.INGAME_START+6 );

		
		BGMScript.shared.audio.clip = Resources.Load("Sound/BGM/LEVEL_UP") as AudioClip;
		// Looping is turned off so the level-up music plays once.
		BGMScript.shared.audio.loop = false;
		BGMScript.shared.audio.Play();
		BGMScript.shared.SetFadeIn(1.0f);
	}
	
	void	FixedUpdate()
	{
		fShowTime += Time.deltaTime;
	}

	public	void	PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		aniBase.Destroy();
		// The texts and cup live under aniBase, so after destroying it their references are
		// cleared too.
		aniBase = null;	aniCup = null; textLevelUpDescription=null; textRewardText=null; textRewardDescription=null;
		
		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.INGAME_START+6 );
		BF2SceneLevel.shared.UnLoadUnUsedAssets();
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
	}
	
	public	void	Hide()
	{
		this.enabled = false;
		// Disabling first freezes the timer and makes isShow false during the fade-out.
		PlayObjectTransitionColor.CreateTransitionFadeOut(aniBase, 0.5f, PlayObjectTransitionEndDelegate );
	}
	
	public	bool	isShow()
	{
		return	enabled;
	}
	
	void OnDestroy()
	{
		shared = null;
		
		// Releases the input layer if the component is destroyed before the fade-out finishes.
		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.INGAME_START+6 );
	}
}
