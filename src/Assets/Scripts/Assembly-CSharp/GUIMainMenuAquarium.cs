/*
 * Creates a looping-off loading animation from the UI folder on the current map's stage transform
 * at 480, 1120 when the object wakes.
 */
using UnityEngine;

public class GUIMainMenuAquarium : MonoBehaviour {

	# region MonoBehaviour methods

	private void Awake()
	{
		AnimationPlay ani = AnimationPlay.CreateAnimationPlay(BF2Stage.shared.GetCurrentMap().stageTransform, BF2FilePath.UI + "UI_LOADING.ANI", 1);
		ani.SetPosition( 480, 1120 );
		ani.bEndAnimation = true ;
	}
	
	private void OnDestroy()
	{
	}
	
	# endregion
}
