/*
 * Shows one server's name and passes a button press on to the callback stored by SetServerData.
 */
using UnityEngine;

public class UIServerList: UnityEngine.MonoBehaviour
{
    [SerializeField]
    UILabel             _lblServerName;

    System.Action       _callBackServerselect;

    public void SetServerData(string serverName, System.Action callback)
    {
        _lblServerName.text = serverName;
        _callBackServerselect = callback;
    }

    public void OnBtnServerSelect()
    {
        // A press before SetServerData has run does nothing.
        if (_callBackServerselect != null)
            _callBackServerselect();
    }
}
