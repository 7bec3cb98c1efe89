/*
 * Loading panel that fetches account data from the server as one chain of requests, each sent from
 * the handler of the one before it. The order is the character list, then currency, then the
 * stage-clear list, then squads, then freesets. Both lists are paged 20 at a time, and a
 * successful freeset reply runs the end callback once. Any reply with a non-zero error code stops
 * the chain without sending anything further. Update meanwhile mirrors GameManager's asynchronous
 * scene change on the progress bar and label.
 */
using UnityEngine;
using LO_ClientNetwork;


public class Panel_Loading : Panel_Base
{
    [SerializeField] UIProgressBar _progressBar;
    [SerializeField] UILabel _lblPersent;

    string _strSceneName;
    System.Action endCallback;

    void Start()
    {
        // Every listener is registered before the first request is sent, so no reply can arrive
        // unhandled.
        EventManager.StartListening(this, (int)PACKET.C2W_PC2S_LIST, HandlePakcetPcList);
        EventManager.StartListening(this, (int)PACKET.C2W_CURRENCY_INFO, HandlePakcetCurrencyInfo);
        EventManager.StartListening(this, (int)PACKET.C2W_SQUAD_LIST, HandlePakcetSquadList);


        EventManager.StartListening(this, (int)PACKET.C2W_STAGECLEAR_LIST, HandlePakcetStageClearList);
        EventManager.StartListening(this, (int)PACKET.C2W_FREESET_LIST, HandlePakcetFreesetList);
        // First page: the arguments 1, 0 start from the beginning and ask for 20 characters.
        C2WPacket.Send_C2W_PC2S_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 20);
        PrefabLoader.GetPreLoadUI("Panel_Workbench");
    }

    void Update()
    {
        if (SingleTon<GameManager>.Instance.asyncSceneChange != null)
        {
            AsyncOperation temp = SingleTon<GameManager>.Instance.asyncSceneChange;
            _progressBar.Set(temp.progress / 1f, true);
            // For example, a progress of 0.45 is shown as 45 percent.
            _lblPersent.text = (temp.progress / 1f * 100) + "%";
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    public void SceneLoading(string SceneName)
    {
        ShowScene(SceneName);
    }
    public void SetCallback(System.Action callback)
    {
        endCallback = callback;
    }
    private void HandlePakcetFreesetList(WebResponseState arg1)
    {
        W2C_FREESET_LIST handler = arg1 as W2C_FREESET_LIST;
        if (handler.result.ErrorCode == 0)
        {
            if (endCallback != null)
            {
                endCallback();
                // The callback is cleared after it runs, so a later freeset reply does not run it
                // again.
                endCallback = null;
            }
        }
    }

    private void HandlePakcetStageClearList(WebResponseState arg1)
    {
        W2C_STAGECLEAR_LIST handler = arg1 as W2C_STAGECLEAR_LIST;
        if (handler.result.ErrorCode == 0)
        {
            // A full page of 20 means more may follow, so the next page is requested after the
            // last UID, with 0 in the first argument. A null or short result is treated as the
            // last page and moves the chain on to squads.
            if (handler.result.Result != null && handler.result.Result.Count == 20)
            {
                ulong flag = handler.result.Result[handler.result.Result.Count - 1].UID;
                C2WPacket.Send_C2W_STAGECLEAR_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, flag, 20);
            }
            else
            {
                C2WPacket.Send_C2W_SQUAD_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
            }
        }
        
    }

    private void HandlePakcetSquadList(WebResponseState arg1)
    {
        W2C_SQUAD_LIST handler = arg1 as W2C_SQUAD_LIST;
        if (handler.result.ErrorCode == 0)
        {
            C2WPacket.Send_C2W_FREESET_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
        }
    }

    private void HandlePakcetCurrencyInfo(WebResponseState arg1)
    {
        W2C_CURRENCY_INFO handler = arg1 as W2C_CURRENCY_INFO;
        if (handler.result.ErrorCode == 0)
        {
            C2WPacket.Send_C2W_STAGECLEAR_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 20);
        }
    }

    private void HandlePakcetPcList(WebResponseState arg1)
    {
        W2C_PCLIST handler = arg1 as W2C_PCLIST;
        if (handler.result.ErrorCode == 0)
        {
            // Same paging as the stage-clear list, keyed on PCId. For example, 45 characters take
            // three requests (20, 20, 5) before currency is requested; exactly 40 take a third
            // request that returns an empty page.
            if (handler.result.Result.Count == 20)
            {
                ulong flag = handler.result.Result[handler.result.Result.Count - 1].PCId;
                C2WPacket.Send_C2W_PC2S_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, flag, 20);
            }
            else
            {
                C2WPacket.Send_C2W_CURRENCY_INFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
            }
        }
    }
}
