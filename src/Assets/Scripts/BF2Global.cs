using UnityEngine;

public class BF2Global : MonoBehaviour
{
	public static BF2Global shared = null;

	// 로직 프레임 (FixedUpdate) 수 / 초.
	public const int GAME_FRAME = 30;

	// GLS, PMS 에 보내는 게임 코드 (ProxyServer.BIGFISH2_GAME_CODE).
	public const uint server_gameCode = 100010001;

	// GLS marketcode 3 (BigFish1.0 강제 3) = GOOGLE.
	public static enSERVICE_MARKET serviceMarket = enSERVICE_MARKET.GOOGLE;

	public static bool bIsLowResolution = false;

	static int nFixedFrameCount = 0;

	#region Inspector
	public Shader shader_ElmeMex_Sprite2DNone;
	public Shader shader_ElmeMex_Sprite2DAlphaBlend;
	public Shader shader_ElmeMex_Sprite2DAdditive;
	public Shader shader_ElmeMex_Sprite2DAlphaBlend_ZTest;
	public Shader shader_ElmeMex_Sprite2DAdditive_ZTest;
	public Shader shader_ElmeMex_Sprite2DMask;
	public Shader shader_ElmeMex_Sprite2D_WaterEffect_AlphaBlend;
	public Shader shader_ElmeMex_Sprite2D_WaterEffect_Additive;
	public Shader shader_ElmeMex_Line;

	public GameObject prefab_UserPlayData;

	public bool SuperUser = false;				// 모든 스테이지 열기 (개발용).
	public bool bCommercial = false;			// 상용 서버, 로그 끄기.
	public bool bFacebookID_BuiltIn = true;		// 안드로이드 Facebook 플러그인 대신 SEFacebookEditor.
	public string strReviewURL = "";			// 마켓의 앱 페이지.
	#endregion

	void Awake()
	{
		shared = this;
		DontDestroyOnLoad(this);
	}

	void FixedUpdate()
	{
		nFixedFrameCount++;
	}

	void OnDestroy()
	{
		if (shared == this)
		{
			shared = null;
		}
	}

	// 저사양 단말: 데스크톱 플레이어는 아니다.
	public static bool isLowDevice()
	{
		return false;
	}

	public static bool isLowLowDevice()
	{
		return false;
	}

	// nSec 초마다 한 번 true.
	public static bool CheckGameFrameSec(int nSec)
	{
		return (nFixedFrameCount % (GAME_FRAME * nSec)) == 0;
	}

	public bool isCommercial()
	{
		return bCommercial;
	}

	// 유료 버전: 게임이 저장하는 구매 상태 (UserProfileInfo: 제품 구매 / 프리미엄 상품 구매).
	public bool isPaidVersion()
	{
		if (UserProfileInfo.shared == null)
		{
			return false;
		}
		return UserProfileInfo.shared.IsPaid;
	}

	public bool isFacebookID_BuiltIn()
	{
		return bFacebookID_BuiltIn;
	}

	public string GetReviewURL()
	{
		return strReviewURL;
	}

	public void OpenAppUpdate()
	{
		Application.OpenURL(GetReviewURL());
	}

	// 현재 씬의 GUI 루트.
	public PlayObjectBase GetCurrentGUICustum()
	{
		if (MainShopCategoryUI.shared != null && PlayObjectRootGUI.shared != null)	return PlayObjectRootGUI.shared;	// the shop (EZ GUI) over the scene takes the touches
		if (GUIStageCustum.shared != null)				return GUIStageCustum.shared;
		if (GUIMainMenuCustum.shared != null)			return GUIMainMenuCustum.shared;
		if (GUIWorldMapCustum.shared != null)			return GUIWorldMapCustum.shared;
		if (GUICharacterSelectCustum.shared != null)	return GUICharacterSelectCustum.shared;
		if (GUISettingCustum.shared != null)			return GUISettingCustum.shared;
		if (GUITutorialCustum.shared != null)			return GUITutorialCustum.shared;
		if (GUIUserInfoCustum.shared != null)			return GUIUserInfoCustum.shared;
		if (GUIWallOfFishCustum.shared != null)			return GUIWallOfFishCustum.shared;
		if (GUIPhotoStudioCustum.shared != null)		return GUIPhotoStudioCustum.shared;
		if (GUIPhotoTakeShotCustum.shared != null)		return GUIPhotoTakeShotCustum.shared;
		return PlayObjectRootGUI.shared;
	}
}
