/*
 * Shows the intro logo animation once and, when it finishes, moves to the main title scene,
 * starting a login check alongside.
 */
using UnityEngine;
	
public class IntroManager : MonoBehaviour 
{
	public static IntroManager shared = null;
	
	AsyncOperation asyncOperator;
	
	void Awake ()
	{
		shared = this;	
		
		Camera.main.backgroundColor = Color.black;
		
		AnimationPlay aniPlay = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, BF2FilePath.UI + "LOGO_TITLE_WHITE.ANI", 0);
		aniPlay.playEndDelegate = PlayEndDelegate;
		aniPlay.SetPosition(480.0f, 320.0f);
		aniPlay.SetMaxLoopCnt(1);
		
		PlayObjectRoot.shared.enabled = true;

		// Casting the tick count to int keeps its low 32 bits as the seed.
		Random.seed = (int) System.DateTime.UtcNow.Ticks;
		
		GUIGlobalLoginCheck.LoginCheck(null,true);
	}
	
	public void PlayEndDelegate(PlayObjectBase obj)
	{
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE);
	}	
	
	void OnDestroy()
	{
		shared = null;
	}
}
