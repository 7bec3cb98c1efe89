/*
 * Singleton loading panel that sets its own instance in Awake, listens for DestoryIndicator, and
 * destroys itself when that event arrives unless it is the title copy.
 */
using EventSystem;
using Msg = EventSystem.Msg;
using UnityEngine;

/// <summary>
/// 로딩 연출
/// </summary>
public class Panel_Wait : MonoSingleton<Panel_Wait>, Listener
{
    [SerializeField]
    GameObject _goIndicator;

    void Awake()
    {
        Handler.RegListner(this, eType.DestoryIndicator);
        _instance = this;
    }

	
    void Start()
    {
        // In the dialog novel scene, the whole panel moves to the UI2 layer.
        if( SingleTon<GameManager>.Instance.CurrentSceneType == GlobalDefines.eSceneType.DIALOGNOVE)
        {
            NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("UI2"));
        }
    }
	/// <summary>
	/// 인디케이터 숨김
	/// </summary>
	public void HideIndicator(){
		_goIndicator.SetActive(false);
	}

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (Application.isPlaying)
        {
            Handler.RemoveListner(this);
        }
    }

    public void OnBtnCheat()
    {
    }

    #region Callback
    public void OnEvent(Msg.Base msg)
    {
        eType type = msg.Type;

        switch (type)
        {
            case eType.DestoryIndicator:
                {
                    // Instantiated copies get a "(Clone)" suffix, so the wait panel made from
                    // Panel_TitleWait is kept.
                    if (!this.gameObject.name.Equals("Panel_TitleWait(Clone)"))
                        GameObject.Destroy(this.gameObject);
                }
                break;
        }
    }
    #endregion
}
