using UnityEngine;
using System.Collections.Generic;

public interface SEInAppPurchaseInterface
{
	// 인앱 결제 관련!!
	bool purchaseItem(string iapID);
	bool approveUseItem(string iapID);
	bool getUsableList();
	bool getItemStatus(string iapID);

	// 구매 결과 처리
	PurchaseResultData OnPurchaseSuccess(string msg);
	PurchaseResultData OnPurchaseFailed(string msg);
	ApproveUseData OnApprovedUseSuccess(string msg);
	ApproveUseData OnApprovedUseFailed(string msg);
	List<string> OnUsableListSuccess(string msg);
	void OnUsableListFailed(string msg);
	int OnItemStatusSuccess(string msg);
	void OnItemStatusFailed(string msg);

	// 소모성 아이템 관련
	bool consumeItem(string iapID);

	// 결과 처리
	void OnConsumeSuccess(string msg);
	void OnConsumeFailed(string msg);
}

public interface SEInAppPurchaseResultHandlerInterface
{
	void OnPurchaseSuccess(PurchaseResultData purchaseResultData);
	void OnPurchaseFailed(PurchaseResultData purchaseResultData);
	void OnApprovedUseSuccess(ApproveUseData approveUseData, bool bApproveAfterPurchase);
	void OnApprovedUseFailed(ApproveUseData approveUseData, bool bApproveAfterPurchase);
	void OnUsableListSuccess(List<string> listIapID);
	void OnUsableListFailed();
	void OnItemStatusSuccess(int usableCount);
	void OnItemStatusFailed();
}

public interface SEFacebookInterface
{
	// 페이스북 관련 함수
	// 유효세션 검증 --> 
	bool isValidSession();				// 유효한 세션인지 검증
	void extendAccessToken();			// AccessToke 시간 정보 연장 (Because access expires is updated when recall token is success)
	bool LoginWithPermission(string[] permissions);			// Start Login
	string getAccessToken();			// Get Access Token
	void requestGraph(string graphDescription, System.Action<enFACEBOOK_ERROR_CODE,enFACEBOOK_ERROR_SUB_CODE,string,Dictionary<string,string>> delegateResponse);	// Graph API 요청, 이벤트 결과는 Json 문자열로 함수에게 질의해 달라..

	// Publish a Snap shot
	bool publishPicture(string message, byte[] picture);
	void Logout();			// Logout
	void requestFriendList();	// 포스트 메시지에 사용하기 위함!
	Texture getFacebookProfilePicture( string facebookID );	// Download And Get picture
	void requestFacebookProfilePicture( string facebookID, Facebook_ProfilePictureLoadInterface obj );	// Download And Get picture
	void friendRequestForUsers( string message, string[] facebookIDs );
	Facebook_FriendData[] getFriendListFromPlugin();
	void publishStory( string message, string to );
}

public interface SENotificationInterface
{
	void LocalNotificationAtUTCTime( System.DateTime utcTime, string title, string message, enLOCAL_NOTIFICATION_TYPE type);
	void RemoveAllNotification();
	SEPushNotification[] getPushNotification();
}
