/*
 * Shows a dialog for a dead fish in the current aquarium that offers to revive it, to dispose of
 * it, or to cancel, with both prices read from data tables by the fish's grade. The revive and
 * dispose buttons check the coin balance first. If there are enough coins, they pass a send
 * delegate to the inherited Request; if not, they offer the coin shop instead. Each send method
 * sets its own request flag and calls ResurrectFish. ServerEventHandler uses those flags to apply
 * the result and hide the dialog. Hiding the dialog destroys this component's GameObject, and
 * OnDestroy then clears the static dialog reference.
 */
using UnityEngine;
using System.Text;

public class AquariumTombStoneMessage : BFPacketHandler
{
	private CatchedFishInfo             fishInfo            = null;
	private bool                        bRequest_Resurrect  = false;
	private bool                        bRequest_Clean      = false;

	// ERROR_DIALOG 창이 떠 있을 경우 처리위해 정적으로 접근
	public static GUIGlobalDialog sharedDialog = null;
	
	
	protected override void Awake()
	{
		base.Awake();
	}

	void	Show()
	{
		BF2TableElementData resurrect = BF2Table.shared.GetElement_DATA( 603000090 );
		BF2TableElementData clean = BF2Table.shared.GetElement_DATA( 603000080 );

		GUIGlobalDialog d		= GUIGlobalDialog.Create();
		// The price is the entry of the table at the fish's grade index: a fish of grade 2 shows
		// datas[2] of the revive table on the YES button.
		d.AddButton( enGUI_GLOBAL_DIALOG_BTN.YES, ON_REVIVAL_OK, 404010080 ).GetTextMesh_Play().textMesh.SetAppendFormatInTable( 0, ( resurrect.datas[ ( int )fishInfo.userFishInfo.grade ] as TableElementDataInt ).iValue );
		d.AddButton( enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, ON_REVIVAL_CLEAN, 404010090 ).GetTextMesh_Play().textMesh.SetAppendFormatInTable( 0, ( clean.datas[ ( int )fishInfo.userFishInfo.grade ] as TableElementDataInt ).iValue );
		d.AddButton( enGUI_GLOBAL_DIALOG_BTN.NO, ON_REVIVAL_CANCEL, 401010020 );
		
		d.Show(	404080010, 740.0f, 230.0f);
		// The text below is placed in world positions while the panel is at scale 1, and the panel
		// is set back to scale 0 at the end of Show.
		d.panel.SetScale(1.0f);
		d.panel.UpdateAnimationRecursively();
		
		// Display exact fish weight value
		StringBuilder fishDetailInfo = new StringBuilder("");
		BF2TableElementFish fishData = BF2Table.shared.GetElement_FISH(fishInfo.userFishInfo.fishID);
		if (fishData != null)
		{
			stUserFishInfo kDetailFishInfo = new stUserFishInfo();
			kDetailFishInfo = fishInfo.userFishInfo;
			if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.ENGLISH)
			{
				fishDetailInfo.AppendFormat("({0:f2}lb. {1:f2}ft.)", fishInfo.userFishInfo.GetLocalizeWeight(), fishInfo.userFishInfo.GetLocalizeLength() );
			}
			else
			{
				fishDetailInfo.AppendFormat("({0:f2}kg. {1:f2}cm.)", fishInfo.userFishInfo.GetLocalizeWeight(), fishInfo.userFishInfo.GetLocalizeLength() );
			}
			// The grade is shown plus one, so grade 0 appears as level 1.
			d.text.textMesh.SetAppendFormatInTable( 0, (int)fishInfo.userFishInfo.grade + 1, fishData.GetElementStrName().GetString_Without_LineDelimiter(), fishDetailInfo.ToString(),fishInfo.GetFishTombStoneAutoClearDay());
			d.text.SetCenterUpAlignment();
			d.text.SetWorldPosition(new Vector2(0.0f, -146.0f));

			uint nTextID = 0;
			
			// 횟수별
			if (fishInfo.FishAffectionIndex() == 2)
			{
				nTextID = 404080040;
			}
			else if (fishInfo.FishAffectionIndex() == 1)
			{
				nTextID = 404080030;
			}
			else
			{
				nTextID = 404080020;
			}

			// The button handlers read their price index from this stored level, not from
			// fishInfo. It is stored only when the fish table entry exists.
			AquariumPlay.shared.SetCurrentTombStoneFishLevel( (int)fishInfo.userFishInfo.grade);
			
			SETextMesh_Play txt = SETextMesh_Play.CreateTextMeshPlay( d.panel, nTextID );
			txt.SetCenterAlignment();
			txt.SetWorldPosition(new Vector2(0.0f, 24.0f));
		}

		d.panel.SetScale(0.0f);
		d.panel.UpdateAnimationRecursively();
		d.deleHide_End = HideDialog_End;
		sharedDialog = d;

        SESoundManager.shared.PlayClip( enSoundType.GUI, 44 );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sharedDialog = null;
	}

	void	HideDialog_End()
	{
        DestroyImmediate( this.gameObject );
	}

	public	static void	CreateAquariumTombStoneMessage( CatchedFishInfo info )
	{
        var o = new GameObject( "AquariumTombStoneMessage" );
        // fishInfo is assigned before Show because Show reads it right away.
        AquariumTombStoneMessage m = o.AddComponent<AquariumTombStoneMessage>();
        m.fishInfo				= info;
        m.Show();
	}

    /// <summary>
    /// 해당 코인을 사용해도 마이너스가 되지 않는다
    /// 해당 코인을 사용시 0이나 플러스면 true
    /// 마이너스면 false
    /// </summary>
    /// <param name="UseCoin"></param>
    /// <returns></returns>
    private bool CalculateMoney( int UseCoin )
    { 
        // Example: with 100 coins, a cost of 100 leaves 0 and passes, while a cost of 101 fails.
        if (UserProfileInfo.shared.GetCoin() - UseCoin >= 0)
            return true;

        return false;
    }
	
	// 300	3010	200	10	"Revive. 
	//	Fish Life Time 
	//	+%dDay "
	bool    requestSend_ResurrectFish( bool bConnect )
	{
		// When not connected, the retry dialog gets this same method as its delegate, so a retry
		// comes back here.
		if (bConnect)
		{                        
			bRequest_Resurrect = true;
			GUIGlobalWaitingServerResponse.Shared().PushResponse( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.RESURRECT_FISH );
            BFProxyServer.shared.Server.ResurrectFish( ( byte )AquariumPlay.shared.CurrAquariumIndex, ( uint )fishInfo.sn, false );
            SESoundManager.shared.PlayClip( enSoundType.NPC, 33 );
			return true;
		}
		else
		{
            OpenRetryDialog( new DoSendPacketDelegate( requestSend_ResurrectFish ), null );
            return false;
		}
	}
	
	// 300	3010	200	10	"Revive. 
	//	Fish Life Time 
	//	+%dDay "
	bool    ON_REVIVAL_OK()
	{
        BF2TableElementData resurrect = BF2Table.shared.GetElement_DATA( 603000090 );

        // Returns false after sending a request and true after opening the coin-shop prompt.
        if ( resurrect != null && CalculateMoney( ( resurrect.datas[ AquariumPlay.shared.GetCurrentTombStoneFishLevel() ] as TableElementDataInt ).iValue ) ==true )
        {
            Request( new DoSendPacketDelegate( requestSend_ResurrectFish ) );
        }
        else
        {
            GUIGlobalDialog.Create_YesNo( OnOpenCoinShopOK, null ).Show( 404070040 );
            return true;
        }

		return false;
	}

    //500	5010	400	10	"Dispose.
	//	Fish Information
	//	%d star level %s. 
	//	（%0.2flb. %0.2fft.）
	//	It automatically disappears after %d days."
	bool    requestSend_CleanFish( bool bConnect )
	{
		if (bConnect)
		{
			bRequest_Clean = true;
			GUIGlobalWaitingServerResponse.Shared().PushResponse( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.RESURRECT_FISH );
            // Disposal uses the same server call as revival with the last argument set to true.
            // Its reply also arrives as RESURRECT_FISH, and bRequest_Clean tells the two apart.
            BFProxyServer.shared.Server.ResurrectFish( (byte)AquariumPlay.shared.CurrAquariumIndex, (uint)fishInfo.sn, true );
            SESoundManager.shared.PlayClip( enSoundType.GUI, 41 );

    // set total count
            AquariumPlay.shared.RefreshCurrentAquariumPlayTotalFishCount();

			return true;
		}
		else
		{
            OpenRetryDialog( new DoSendPacketDelegate( requestSend_CleanFish ), null );
			return false;
		}
	}
	
	//500	5010	400	10	"Dispose.
	//	Fish Information
	//	%d star level %s. 
	//	（%0.2flb. %0.2fft.）
	//	It automatically disappears after %d days."
	bool    ON_REVIVAL_CLEAN()
	{
        BF2TableElementData clean = BF2Table.shared.GetElement_DATA( 603000080 );

        if ( clean != null && CalculateMoney( ( clean.datas[ AquariumPlay.shared.GetCurrentTombStoneFishLevel() ] as TableElementDataInt ).iValue ) == true )
        {
            Request( new DoSendPacketDelegate( requestSend_CleanFish ) );
        }
        else
        {
            GUIGlobalDialog.Create_YesNo( OnOpenCoinShopOK, null ).Show( 404070040 );
            return true;
        }
		return false;
	}
	

	//※ 오른쪽 버튼에 대한 이벤트인지 사용하지 않는 버튼에 대한 이벤트인지 구별할 수 없음 
	bool    ON_REVIVAL_CANCEL()
	{
		return true;
	}

	protected override void	ServerEventHandler(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);
		switch(code)
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.RESURRECT_FISH:
			// The inherited bWaitingResponse must be set for a reply to count. Clearing it here
			// makes a repeated notification do nothing.
			if (!bWaitingResponse)
				break;
			bWaitingResponse = false;
			if (retCode == 0)
			{
				if (bRequest_Clean)
				{
                    // A disposed fish is moved to destination 255, while a revived one below is
                    // moved back into its own aquarium index.
                    AquariumPlay.shared.MoveFishResultApply( (byte)AquariumPlay.shared.CurrAquariumIndex, 255, fishInfo.sn );
					bRequest_Clean = false;
					// Hide leads to HideDialog_End, set as deleHide_End in Show, which destroys
					// this object.
					sharedDialog.Hide();
				}
				if (bRequest_Resurrect)
				{
					// client state update...
					// add the fish to aquarium again
					fishInfo.lifeTime = 432000; // 5days lifetime
                    AquariumPlay.shared.MoveFishResultApply( ( byte )AquariumPlay.shared.CurrAquariumIndex, (byte)AquariumPlay.shared.CurrAquariumIndex, fishInfo.sn );

					bRequest_Resurrect = false;
					sharedDialog.Hide();
				}
			}
			else
			{
				// On any nonzero return code, both pending flags are dropped and a confirm message
				// is shown.
				bRequest_Clean = false;
				bRequest_Resurrect = false;
                GUIGlobalDialog.Create_Confirm( null ).Show( 401060290 );                
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// A disconnect during a pending request opens the retry dialog with the matching send
			// method, so the same request can be sent again.
			if (bWaitingResponse)
			{
				if (bRequest_Clean)
				{
					bRequest_Clean = false;
                    OpenRetryDialog( new DoSendPacketDelegate( requestSend_CleanFish ), null );
				}
				if (bRequest_Resurrect)
				{
					bRequest_Resurrect = false;
                    OpenRetryDialog( new DoSendPacketDelegate( requestSend_ResurrectFish ), null );
				}
			}
			bWaitingResponse = false;
			break;
		}
    }

    private bool OnOpenCoinShopOK()
    {
        // Hands the coin-shop opening to AquariumPlay and returns true.
        AquariumPlay.shared.OnOpenCoinShopOK();
        return true;
    }
}
