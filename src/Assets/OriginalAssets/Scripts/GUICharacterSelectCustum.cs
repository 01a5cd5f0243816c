/*
 * Root of the character select screen: Awake publishes the instance as shared, registers it and
 * draws the backdrop, then adds GUICharacterSelectChars, whose Awake builds its widgets under
 * shared, so the assignment must come first.
 */
using UnityEngine;

public class GUICharacterSelectCustum : BF2Stage_Transform {
	
	
	public static GUICharacterSelectCustum	shared;
	
	public GUICharacterSelectCustum()
	{
	}
	
	protected override void		Awake()
	{
		base.Awake();
		shared = this;

		PlayObjectRoot.shared.playObjectManager.Insert( 100000, this );

		AnimationPlay.CreateAnimationPlay( this, BF2FilePath.UI + "UI_SELECT.ANI", 0 ).SetPosition( 480, 320 );
		gameObject.AddComponent<GUICharacterSelectChars>();
		
		SESoundTable.shared.GetPublicSound( enSoundPublicType.UI_BTN_CLICK );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}
}
