/*
 * Provides the shop state objects that ShopMainManager chooses from. The base class has no-op
 * defaults. Each subclass is a lazily created static singleton that loads its own shop map and BGM
 * clip and supplies its speech table id. Its DestroyShopState clears the singleton so the next
 * Shared call builds a new one. Shared is hidden with new, not overridden, so it is resolved from
 * the class name used at the call site.
 */
using UnityEngine;

//=================================================
public class	ShopStateBase
{
	public			ShopStateBase(){}
	public static	ShopStateBase	Shared()
	{
		// The subclasses' Shared methods hide this one, so it is reached only when called through
		// ShopStateBase itself.
		return null;
	}

	//===============================================
	public virtual	void	LoadShopStage(GameObject bgmGO){}
	//===============================================

	public virtual	void	ShowKumaSpeech()	{}
	public virtual	void	OnKumaQuest()		{}
	/// <summary>
	/// Returning true ends ShopMainManager's retry at once for states that need no setup.
	/// </summary>
	public virtual	bool	InitKumaOK()		{ return true; }
	public virtual	void	DestroyShopState()	{}
}

//=================================================
public class	ShopStateBad : ShopStateBase
{
	public					ShopStateBad(){}
	private static			ShopStateBad	shared = null;
	public static new 		ShopStateBase	Shared()
	{
		if(shared == null)
		{
			shared = new ShopStateBad();
		}
		return shared;
	}

	//===============================================
	public	override	void	LoadShopStage(GameObject bgmGO)
	{
		BF2Stage.SetInitStage("Maps/SHOP_BAD.BFS");
		// The passed object must carry an AudioSource, because its clip is set directly.
		bgmGO.GetComponent<AudioSource>().clip = Resources.Load("Sound/BGM/STAGE08") as AudioClip;
	}

	public	override	void	ShowKumaSpeech()
	{
		ShopMainManager.shared.ShowKumaSpeech((uint)405030010);
	}

	public override	void DestroyShopState()
	{
		shared = null;
	}
};

//=================================================
public class	ShopStateGood : ShopStateBase
{
	private AnimationPlay			aniCurtain;

	public					ShopStateGood(){}
	private static			ShopStateGood	shared = null;
	public static new 		ShopStateBase	Shared()
	{
		if(shared == null)
		{
			shared = new ShopStateGood();
		}
		return shared;
	}

	//===============================================
	public	override	void	LoadShopStage(GameObject bgmGO)
	{
		BF2Stage.SetInitStage("Maps/SHOP_GOOD.BFS");
		bgmGO.GetComponent<AudioSource>().clip = Resources.Load("Sound/BGM/BGM_SHOP02") as AudioClip;

		// This state also creates an extra animation from the shop's main animation file on the BG
		// layer, limited to one loop.
		aniCurtain = AnimationPlay.CreateAnimationPlay(BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.BG).stageTransform.GetPlayObjectManager().playObjectOwner, BF2FilePath.SHOP + "SHOP_MAIN_DEV.ANI", 3);
		aniCurtain.SetPosition(480.0f, 316.0f);
		aniCurtain.bEndAnimation = false;
		aniCurtain.bLoopEndToFirstFrame = false;
		aniCurtain.SetMaxLoopCnt(1);
	}

	public	override	void	ShowKumaSpeech()
	{
		ShopMainManager.shared.ShowKumaSpeech((uint)405030030);
	}

    public override bool InitKumaOK()
    {
        // Returns false, so the manager retries a second later, until both achievement singletons
        // and the current GUI exist. It then completes the achievement if it is still open. If
        // SetComplete succeeds, it sets up a reward panel at the origin for each key in the
        // recently completed list.
        if(UserAchievement.shared == null || GUIAchievementReward.shared == null)
            return(false);

        if(BF2Global.shared.GetCurrentGUICustum() == null)
            return(false);

        if(UserAchievement.shared.GetAchievementState(701030050) != enACHIEVEMENT_STATE.COMPLETE)
        {
            if(UserAchievement.shared.SetComplete(701030050) == true)
            {
                uint[] completeKeys = UserAchievement.shared.PopRecently_AchievementCompleteList();
                foreach(uint key in completeKeys)
                {
                    GUIAchievementReward.shared.SetupReward(key);
                    GUIAchievementReward.shared.GetPanel().SetPosition(Vector2.zero);
                }
            }
        }
        return(true);
    }

	public override	void DestroyShopState()
	{
		shared = null;
	}
};

//=================================================
public class	ShopStateNormal : ShopStateBase
{
	public					ShopStateNormal(){}
	private static			ShopStateNormal	shared = null;
	public static new 		ShopStateBase	Shared()
	{
		if(shared == null)
		{
			shared = new ShopStateNormal();
		}
		return shared;
	}

	//===============================================
	public	override	void	LoadShopStage(GameObject bgmGO)
	{
		BF2Stage.SetInitStage("Maps/SHOP_NORMAL.BFS");
		bgmGO.GetComponent<AudioSource>().clip = Resources.Load("Sound/BGM/BGM_SHOP02") as AudioClip;
	}

	public	override	void	ShowKumaSpeech()
	{
		ShopMainManager.shared.ShowKumaSpeech((uint)405030020);
	}

	public override	void DestroyShopState()
	{
		shared = null;
	}
};
