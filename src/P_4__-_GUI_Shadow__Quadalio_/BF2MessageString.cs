using UnityEngine;

public enum BF2MessageString
{
	AQUA_FISHMOVE_MAX_FAILED = 404060050,		// 생선들을 다른 어항 이동을 실패 했을시
	AQUA_FISHFOOD_MAX_NOT_BUY = 999999,			// 먹이 왕창 사러 온사람들을 위한.. 몇개 사시겠어요??

	MAINSHOP_COIN_LACK		= 405060010, // 별사탕이 부족할때.
	MAINSHOP_BUY_MSG		= 405070010, // 구매 메시지
}
