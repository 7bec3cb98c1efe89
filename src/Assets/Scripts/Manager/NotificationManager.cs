using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 기기 로컬 알림 (기기가 없으므로 예약한 알림을 보관만 합니다)
/// </summary>
public class NotificationManager : SingleTon<NotificationManager>
{
	private class LocalNoti
	{
		public int id;
		public DateTime fireTime;
		public string title;
		public string message;
	}

	private Dictionary<int, LocalNoti> _dicLocalNoti = new Dictionary<int, LocalNoti>();

	private bool _subscribe;

	void Awake()
	{
		ChangeScribe();
	}

	public void SetLocalNoti(int id, int delaySec, string title, string message)
	{
		LocalNoti noti = new LocalNoti();
		noti.id = id;
		noti.fireTime = DateTime.Now.AddSeconds(delaySec);
		noti.title = title;
		noti.message = message;
		_dicLocalNoti[id] = noti;
	}

	public void CancelLocalNoti(int id)
	{
		_dicLocalNoti.Remove(id);
	}

	// 공지 알림 옵션에 따라 푸시 구독
	public void ChangeScribe()
	{
		_subscribe = GameOption.NoticeAlram;
	}
}
