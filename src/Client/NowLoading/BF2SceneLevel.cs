using UnityEngine;

// 씬 전환. INTRO 씬의 부트 오브젝트로, 씬이 바뀌어도 남는다.
// GotoNextScene 이 LOADING 씬을 불러오면 (이전 씬의 오브젝트는 이때 사라진다) LoadingManager 가
// 다음 씬을 Additive 로 불러오고 CurrentScene 을 NextScene 으로 바꾼다.
// CurrentScene 을 바꿀 때마다 이전 씬들이 한 칸씩 밀린다: 씬 안에서 PrevScene 은 LOADING, PrevPrevScene 은 그 전 씬.
public class BF2SceneLevel : MonoBehaviour
{
	public static BF2SceneLevel shared = null;
	
	string currentScene = string.Empty;
	
	public string NextScene { get; private set; }
	public string PrevScene { get; private set; }
	public string PrevPrevScene { get; private set; }
	
	// 돌아갈 씬 (SetCurrentTargetScene, GUIInventory). 쓰고 나면 null.
	public string TargetScene = null;
	
	// TargetScene 이 MAIN_TITLE 일때 열 메인메뉴 (GUIInventory).
	public enMAINMENU_LEVEL targetMainMenuLevel = enMAINMENU_LEVEL.TITLE;
	
	// true 면 LoadingManager 가 "UserPlayData" 오브젝트를 다시 만든다 (로그아웃).
	public bool bUserPlayData = false;
	
	public string CurrentScene
	{
		get
		{
			return currentScene;
		}
		set
		{
			PrevPrevScene = PrevScene;
			PrevScene = currentScene;
			currentScene = value;
		}
	}
	
	void Awake ()
	{
		shared = this;
		
		NextScene = string.Empty;
		PrevScene = string.Empty;
		PrevPrevScene = string.Empty;
		
		if(!string.IsNullOrEmpty(Application.loadedLevelName))
		{
			currentScene = Application.loadedLevelName;
		}
		else
		{
			currentScene = SCENE_LEVEL_NAME.INTRO;
		}
		
		DontDestroyOnLoad(gameObject);
	}
	
	// bReload : 지금 씬을 다시 불러온다. false 면 지금 씬으로의 전환은 무시.
	public void GotoNextScene(string sceneName, bool bReload = false)
	{
		if(!bReload && sceneName == currentScene)
		{
			return;
		}
		
		NextScene = sceneName;
		CurrentScene = SCENE_LEVEL_NAME.LOADING;
		
		Application.LoadLevel(SCENE_LEVEL_NAME.LOADING);
	}
	
	public void GotoNextScene_PrevPrev(bool bReload = false)
	{
		GotoNextScene(PrevPrevScene, bReload);
	}
	
	// TargetScene 으로, MAIN_TITLE 이면 targetMainMenuLevel 의 메뉴로.
	public void GotoNextScene_Target()
	{
		string sceneName = TargetScene;
		TargetScene = null;
		
		if(sceneName == SCENE_LEVEL_NAME.MAIN_TITLE)
		{
			MainMenuManager.initMenuLevel = targetMainMenuLevel;
		}
		
		GotoNextScene(sceneName);
	}
	
	// TargetScene 으로 그대로.
	public void GotoNextScene_TargetDirect()
	{
		string sceneName = TargetScene;
		TargetScene = null;
		
		GotoNextScene(sceneName);
	}
	
	public void SetCurrentTargetScene()
	{
		TargetScene = currentScene;
	}
	
	public AsyncOperation UnLoadUnUsedAssets(string caller = "")
	{
		Debug.Log("UnLoadUnUsedAssets : " + caller);
		
		return Resources.UnloadUnusedAssets();
	}
	
	void OnDestroy ()
	{
		shared = null;
	}
}
