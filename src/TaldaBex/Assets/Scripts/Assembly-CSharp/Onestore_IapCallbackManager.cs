using System;
using LitJson;
using OneStore;
using UnityEngine;

// 원스토어 결제 모듈이 이 오브젝트 이름으로 보내는 메시지(SendMessage)를 받아 이벤트로 넘깁니다.
// 메시지: 구매 정보 JSON 이면 성공, 그 밖의 문자열은 오류 내용
public class Onestore_IapCallbackManager : SingleTon<Onestore_IapCallbackManager>
{
	public static event Action<PurchaseData> getPurchaseSuccessEvent;
	public static event Action<string> getPurchaseErrorEvent;

	public static event Action<PurchaseData> launchPurchaseFlowSuccessEvent;
	public static event Action<string> launchPurchaseFlowErrorEvent;

	static PurchaseData ToPurchaseData(string message)
	{
		if (string.IsNullOrEmpty(message) || !message.StartsWith("{"))
			return null;
		return JsonMapper.ToObject<PurchaseData>(message);
	}

	// 구매 내역 조회 결과
	public void QueryPurchaseListener(string message)
	{
		PurchaseData data = ToPurchaseData(message);
		if (data != null)
		{
			if (getPurchaseSuccessEvent != null)
				getPurchaseSuccessEvent(data);
		}
		else if (getPurchaseErrorEvent != null)
		{
			getPurchaseErrorEvent(message);
		}
	}

	// 결제 결과
	public void PurchaseFlowListener(string message)
	{
		PurchaseData data = ToPurchaseData(message);
		if (data != null)
		{
			if (launchPurchaseFlowSuccessEvent != null)
				launchPurchaseFlowSuccessEvent(data);
		}
		else if (launchPurchaseFlowErrorEvent != null)
		{
			launchPurchaseFlowErrorEvent(message);
		}
	}
}
