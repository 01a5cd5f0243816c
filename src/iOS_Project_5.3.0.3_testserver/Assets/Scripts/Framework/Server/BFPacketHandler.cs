using UnityEngine;
using ElmeMex.Game.BigFish2;

// 작성당시 기본 베이스 설계.
// 패킷 송수신과 관련된 처리는 이걸 상속해서 처리 한다.
public class BFPacketHandler : MonoBehaviour
{
    // 패킷 함수는 이런 매서드로 한다.
    public delegate bool DoSendPacketDelegate( bool bConnected );

    protected DoSendPacketDelegate delegateSendPacket_Called;
    DoSendPacketDelegate delegateSendPacket = null;
    DoSendPacketDelegate delegateSendPacket_Retry = null;


    protected bool bWaitingResponse = false;
    protected int handleOrder = 0;

    protected virtual void Awake()
    {
        BFProxyServer.shared.AddServerHandler(this.ServerEventHandler, this.handleOrder);
    }

	protected virtual bool RequestIfLogin( DoSendPacketDelegate delegateSendPacket_ )
	{
		if( delegateSendPacket_ == null )
		{
			return false;
		}

		this.delegateSendPacket = delegateSendPacket_;

		if( BFProxyServer.shared.Server.IsInitialized &&
		    BFProxyServer.shared.Server.IsLogin )
		{
            CallDelegate(true);
            return true;
		}

        CallDelegate(false);
		return false;
	}

	// 로그인이 되는거 확인 하지 않는 패킷들 [로그인이 되있던 안되 있던 보낸다.
	// 대부분 게임 로그인과 관련한 패킷들이다.
	protected virtual bool RequestNotLogin( DoSendPacketDelegate delegateSendPacket_ )
	{
		if( delegateSendPacket_ == null )
		{
			return false;
		}

		if( BFProxyServer.shared.Server.IsInitialized )
		{
			// 노말 사이클.
			this.bWaitingResponse = delegateSendPacket_(true);
			if( this.bWaitingResponse )
			{
				this.delegateSendPacket_Called = delegateSendPacket_;
			}

			return this.bWaitingResponse;
		}

		// 초기화 실패 했을때.
		if( !BFProxyServer.shared.Initialize() )
		{ 
			delegateSendPacket_(false);
			return false;
		}

		// 초기화는 됬다.
		bool bResult = delegateSendPacket_(true);
		if( bResult )
		{
			this.bWaitingResponse = bResult;
			if( this.bWaitingResponse )
			{
				this.delegateSendPacket_Called = delegateSendPacket_;
			}

			// 연결 성공.
			return true;
		}

		// 연결 실패.
		return false;
    }

    protected virtual bool Request(DoSendPacketDelegate delegateSendPacket_)
    {
        if (delegateSendPacket_ == null)
        {
            return false;
        }

        this.delegateSendPacket = delegateSendPacket_;

        if (BFProxyServer.shared.Server.IsInitialized &&
            BFProxyServer.shared.Server.IsLogin)
        {
            CallDelegate(true);
            return true;
        }

		// 로그인 연결이 끊어졌어도.
		if (!BFProxyServer.shared.Server.IsInitialized)
		{
			// 초기화
			if (!BFProxyServer.shared.Initialize())
			{
				CallDelegate(false);
				return false; // 초기화 실패로 인한 피함.
			}
		}

		// 로그인 React 되지 않았으면서.. 객체는 최초 실행이 되었을때..
		if( !BFProxyServer.shared.Server.IsLogin )
		{
			GUIGlobalLoginCheck.LoginCheck( LoginCheckResult, false ); 
		}

        return false;
    }

	void LoginCheckResult( bool bResult )
	{
        // 그리고 나서 delegateSendPacket을 호출시켜준다.
        if (bResult)
        {
            this.CallDelegate(true);
        }
        else
        {
            this.CallDelegate(false);
        }
	}

    // 실제 호출하는 놈.
    void CallDelegate(bool bConnect)
    {
        if (this.delegateSendPacket == null)
        {
            return;
        }

        bool bPacketCalled = this.delegateSendPacket(bConnect);
        if (bPacketCalled)
        {
            bWaitingResponse = true;
            if (bWaitingResponse)
            {
                this.delegateSendPacket_Called = this.delegateSendPacket;
            }
        }

        this.delegateSendPacket = null;
    }

	protected virtual void ServerEventHandler( NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2 )
	{
		switch( code )
		{
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// 연결 끊어졌다 재연결하기.
            CallDelegate(false);
			break;

		case NOTIFY_EVENT_CODE.LOGIN:
		default:
			break;
		}
	}

    // 로그인 여부에 상관없는 정보 요청
    bool RetryNotLogin()
    {
        this.RequestNotLogin( this.delegateSendPacket_Retry );

        return true;
    }

    void GLSLoaderResult( bool bResult )
    {
        GUIGlobalWaitingServerResponse.Shared().PopResponse( enCUSTUM_RESPONSE_ID.GLS );

        GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo( this.RetryNotLogin , delegateDialog_Btn );
        dialog.Show( 401070200u ); // 서버에 연결을 시도하였으나 서버와 연결할 수 없습니다. 잠시 후 다시 시도해 주세요.
    }

    DelegateMethod_Dialog_Btn delegateDialog_Btn = null;
    public void OpenRetryDialogNotLogin(  DoSendPacketDelegate delegateSendPacket, DelegateMethod_Dialog_Btn btn )
    {
        this.delegateSendPacket_Retry = delegateSendPacket;
        this.delegateDialog_Btn = btn;

        if (GLSLoader.shared != null && GLSLoader.shared.bResult)
        {
            GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(this.RetryNotLogin, delegateDialog_Btn);
            dialog.Show(401070200u); // 서버에 연결을 시도하였으나 서버와 연결할 수 없습니다. 잠시 후 다시 시도해 주세요.
        }
        else
        {
            GUIGlobalWaitingServerResponse.Shared().PushResponse(enCUSTUM_RESPONSE_ID.GLS); // 접속 시도중 서버응답 대기 UI와 같이 응답이 올때가지 UI 띄움.

            GLSLoader.LoadGLS_Async(this.GLSLoaderResult);
        }
    }

    bool Retry()
    {
        this.Request( this.delegateSendPacket_Retry );

        return true;
    }

    public void OpenRetryDialog(DoSendPacketDelegate delegateSendPacket, DelegateMethod_Dialog_Btn btn)
    {
        this.delegateSendPacket_Retry = delegateSendPacket;

        GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(this.Retry, btn);
        dialog.Show(401070200u); // 서버에 연결을 시도하였으나 서버와 연결할 수 없습니다. 잠시 후 다시 시도해 주세요.
    }

    protected virtual void OnDestroy()
    {
        BFProxyServer.shared.DelServerHandler(this.ServerEventHandler);
    }
}
