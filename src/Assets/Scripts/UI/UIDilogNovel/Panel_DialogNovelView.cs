/*
 * Lists cut-scene chapters in one popup and a chapter's cut scenes in another, and passes
 * selections to callbacks set through CallBackSelect. Start loads the tables when they are not yet
 * initialized, before chapters are scanned. The chapter callback stays set across changes, while
 * the cut-scene callback runs once and is cleared, so CallBackSelect must be called again before
 * the next pick.
 */
using UnityEngine;
using System;

public class Panel_DialogNovelView : MonoBehaviour 
{
	[SerializeField] UIScrollablePopupList _uiPopupListChapter;
    [SerializeField] UIScrollablePopupList _uiPopupList;
    private Action<string> callback;
    private Action<string> callbackKey;

	void Start ()
    {
        // 테이블 로딩
        if (SingleTon<DataManager>.Instance.DataInit == false)
        {
            SingleTon<DataManager>.Instance.Init();
            SingleTon<DataManager>.Instance.LoadTable(true);
        }

        // 인덱스에 맞게
        for (int i = 0; i < 100; i++)
        {
            string key = String.Format("{0:00}", i);
            var arrKey = SingleTon<DataManager>.Instance.GetCutSceneKeys(key);

            if (arrKey.Count > 0)
            {
                string chapter = "Cut_Ch" + key;
                _uiPopupListChapter.AddItem(chapter);
            }
        }

    	EventDelegate.Add(_uiPopupList.onChange, OnBtnPopupList);
		EventDelegate.Add(_uiPopupListChapter.onChange, OnBtnPoupListKey);
	}

	public void AddItemCutScene(string key)
	{
		// Clearing first means the popup holds only the given key's cut scenes.
		_uiPopupList.Clear();
        var arrCgdataCutScene = SingleTon<DataManager>.Instance.GetCutScenekey(key);
        foreach(var data in arrCgdataCutScene)
        {
            _uiPopupList.AddItem(data);
        }
    }

    /// <summary>
    /// callback 이벤트에서 전달되는 파라미터를 값을 얻기 위해(일부 실행 방식의 문제로)설정
    /// </summary>
    public void CallBackSelect(Action<string> callbackKey, Action<string> callback)
    {
        this.callbackKey = callbackKey;
        this.callback = callback;
    }

    private void OnBtnPopupList()
	{
		var key = _uiPopupList.value;
		if(callback != null)
		{
			callback(key);
            callback = null;
        }
    }

	private void OnBtnPoupListKey()
	{
        var key = _uiPopupListChapter.value;
		if(callbackKey != null)
        {
			callbackKey(key);
        }            
	}
}
