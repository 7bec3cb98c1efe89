/*
 * Base behaviour shared by the NGUI panels. Show lifts the panel above the existing panels under
 * the first UIRoot, optionally adds a background one depth below it, and runs a LeanTween scale
 * pop-in or shrink-out; OnDestroy removes that background. The class also offers factories that
 * instantiate Panel_MessageBox or wait dialogs as children of the panel. Its back flow plays an
 * "off" animation before asking KeyListener to step back. Filter helpers test a ClientPcInfo
 * against grade, class and role toggles. Subclasses hook in through ShowStart, ShowUpdate,
 * ShowComplete, HideComplete and ToogleChange.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GlobalDefines;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Panel_Base : MonoBehaviour
{
    [SerializeField]
    protected Animator _offAnim;
    /// <summary>
    /// When true, Show scales the panel up from zero; when false, the panel appears with no tween.
    /// </summary>
    public bool showPopupAnimaiton = false;
    [SerializeField]
    private GameObject _goShowPopupAnimaiton;

    protected Action _callbackBack;

    [SerializeField]
    private UIToggle[] _toggleGrade;		// 등급
    [SerializeField]
    private UIToggle[] _toggleType;			// 클래스
    [SerializeField]
    private UIToggle[] _toggleRole;			// 전투 역할

    public bool isShow = true;

    /// <summary>
    /// Created by Show and destroyed in OnDestroy, so its lifetime follows the panel's.
    /// </summary>
    private GameObject goBackground;        //자식 bg : -1 적용

    private UIButton _Cheatbtn;
    private Panel_Cheat _PanelCheat;
    private GameObject waitMessageDialog;

    /// <summary>
    /// Used for the show and hide tweens, and as the time limit of CoRepositionTable.
    /// </summary>
    private float tweenDuration = 0.25f;

    public GameObject GoBackGround
    {
        get { return goBackground; }
        set { goBackground = value; }
    }

    // Use this for initialization
    public virtual void Start()
    {


    }

    /// <summary>
    /// Registers ToogleChange by name on every grade, class and role toggle. The method is found by
    /// name, so a subclass override of ToogleChange is the one invoked. Call it after the toggle
    /// arrays are assigned.
    /// </summary>
    protected void OnFilterSetChange()
    {
        if (_toggleGrade != null)
        {
            for (int i = 0; i < _toggleGrade.Length; ++i)
            {
                EventDelegate eventDelegate = new EventDelegate(this, "ToogleChange");
                EventDelegate.Add(_toggleGrade[i].onChange, eventDelegate);
            }
        }

        if (_toggleType != null)
        {
            for (int i = 0; i < _toggleType.Length; ++i)
            {
                EventDelegate eventDelegate = new EventDelegate(this, "ToogleChange");
                EventDelegate.Add(_toggleType[i].onChange, eventDelegate);
            }
        }

        if (_toggleRole != null)
        {
            for (int i = 0; i < _toggleRole.Length; ++i)
            {
                EventDelegate eventDelegate = new EventDelegate(this, "ToogleChange");
                EventDelegate.Add(_toggleRole[i].onChange, eventDelegate);
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 스크린에 입장하면 항상 들어가야할 기본 속성 1개
    public virtual GameObject AddResources(bool isExpandMenu = false)
    {
        // Instantiates the Panel_Resources prefab under this panel and forwards isExpandMenu to it
        // when the component exists.
        GameObject res = NGUITools.AddChild(this.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Resources"));

        Panel_Resources componentResource = res.GetComponent<Panel_Resources>();
        if (componentResource != null)
            componentResource.SetExpandMenu(isExpandMenu);

        return res;
    }

    public void ShowCheatButton()
    {
        if (SingleTon<TutorialManager>.Instance.IsTutorial())
            return;
    }

    /// <summary>
    /// After the delay, calls Reposition on every child UITable once per frame until about
    /// tweenDuration (0.25 s) of scaled time has passed, about 15 frames at 60 fps. It exits at
    /// once when there are no tables.
    /// </summary>
    IEnumerator CoRepositionTable(float delay)
    {
        yield return new WaitForSeconds(delay);

        UITable[] tableItems = this.transform.GetComponentsInChildren<UITable>();

        float time = tweenDuration;

        int count = tableItems.Length;

        while (count > 0 && time > 0)
        {
            for (int i = 0; i < count; i++)
            {
                tableItems[i].Reposition();
            }

            yield return new WaitForEndOfFrame();

            time -= Time.deltaTime;
        }
    }

    protected void PlayPanelOpneAudio()
    {
    }

    public void Show(bool isShow = true, bool autoDestroy = false, bool background = true)
    {
        this.isShow = isShow;

        if (isShow)
        {
            Invoke("PlayPanelOpneAudio", 0.1f);

            // Stays 0 unless this object has its own UIPanel, in which case it becomes that
            // panel's depth after the adjustment.
            int maxDepth = 0;

            // Computes the next free depth under the first UIRoot and moves this panel to one
            // above it, so a newly shown panel sorts over the existing ones.
            int childDepth = NGUITools.CalculateNextPanelDepth(UIRoot.list[0].gameObject, 1000);

            childDepth = NGUITools.AdjustDepth(gameObject, childDepth + 1);

            var uiPanel = gameObject.GetComponent<UIPanel>();
            if (uiPanel)
            {
                uiPanel.RebuildAllDrawCalls();
                maxDepth = Mathf.Max(maxDepth, uiPanel.depth);
            }

            // The background is created at most once per panel, as a sibling under the parent, so
            // the pop-in scale tween on this panel does not scale it. Its depth is maxDepth - 1:
            // just under the panel, or -1 when the panel has no UIPanel.
            if (background && goBackground == null)
            {
                // BG 생성, 팝업은 -1 로
                goBackground = NGUITools.AddChild(this.transform.parent.gameObject, PrefabLoader.GetPrefab("UIBackground"));
                goBackground.GetComponent<UIPanel>().depth = maxDepth - 1;
            }

            if (showPopupAnimaiton)
            {
                GameObject goTemp = this.gameObject;

                if (_goShowPopupAnimaiton != null)
                {
                    goTemp = _goShowPopupAnimaiton;
                }

                // Cancelling existing tweens makes a repeated Show restart cleanly from zero
                // scale.
                LeanTween.cancel(goTemp);
                goTemp.transform.localScale = Vector3.zero;
                // easeOutBack overshoots slightly before settling at one. Ignoring the time scale
                // lets the tween run while the game time scale is changed.
                LeanTween.scale(goTemp, Vector3.one, tweenDuration)
                .setEase(LeanTweenType.easeOutBack)
                .setOnComplete(ShowComplete)
                .setIgnoreTimeScale(true)
                .setOnUpdate(ShowUpdate)
                .setOnStart(ShowStart);
            }

        }
        else
        {
            // Hiding shrinks the panel to zero. Only with autoDestroy does HideComplete then
            // destroy it, and OnDestroy then removes the background.
            LeanTween.cancel(this.gameObject);

            if (!autoDestroy)
                LeanTween.scale(this.gameObject, Vector3.zero, tweenDuration)
                .setEase(LeanTweenType.easeInBack)
                .setIgnoreTimeScale(true);
            else
                LeanTween.scale(this.gameObject, Vector3.zero, tweenDuration)
                .setEase(LeanTweenType.easeInBack)
                .setOnComplete(HideComplete)
                .setIgnoreTimeScale(true);
        }
    }

    /// <summary>
    /// Turns a tap on the background's UITexture into OnBack. oneShot removes the delegate after
    /// the first click, so one tap triggers a single back.
    /// </summary>
    protected void BackGroundClose()
    {
        if (GoBackGround != null)
        {
            UITexture bgTexture = GoBackGround.GetComponentInChildren<UITexture>();
            UIButton bgCloseButton = bgTexture.gameObject.AddComponent<UIButton>();

            EventDelegate eventDelegate = new EventDelegate(this.OnBack);
            eventDelegate.oneShot = true;
            EventDelegate.Add(bgCloseButton.onClick, eventDelegate);

            bgCloseButton.isSoundPlay = false;
        }
    }

    protected virtual void ShowComplete()
    {
    }

    protected virtual void ShowUpdate(float time)
    {

    }

    protected virtual void ShowStart()
    {

    }

    /// <summary>
    /// Subclasses that override this must destroy the panel themselves if they still want
    /// auto-destroy after hiding.
    /// </summary>
    protected virtual void HideComplete()
    {
        Destroy(this.gameObject);
    }

    protected virtual void OnDestroy()
    {
        if (goBackground != null)
            Destroy(goBackground);
    }

    /// <summary>
    /// Shows localized message "225" on the first UIRoot. For a Panel_Formation, it moves the box
    /// and this panel's background to the "UI2" layer.
    /// </summary>
    public virtual void NoFunc()
    {
        GameObject go = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        go.GetComponent<Panel_MessageBox>().SetMessage(Localization.Get("225"), GlobalDefines.MessageType.OK, null, null);
        Panel_Formation naviFormation = this as Panel_Formation;
        if (naviFormation != null)
        {
            NGUITools.SetLayer(go, LayerMask.NameToLayer("UI2"));
            if (goBackground != null)
                NGUITools.SetLayer(goBackground, LayerMask.NameToLayer("UI2"));
        }
    }

    /// <summary>
    /// Runs the supplied callback if it is non-null; it does nothing else.
    /// </summary>
    public virtual void OnEscBack(Action callbackEscBack)
    {
        if (callbackEscBack != null)
        {
            callbackEscBack();
            callbackEscBack = null;
        }
    }

    /// <summary>
    /// Without an off animator the back action runs at once. Otherwise a wait dialog with its
    /// indicator hidden stays up until the animation has played.
    /// </summary>
    public virtual void OnBack()
    {
        if (_offAnim == null)
        {
            KeyListener.GetClass().Call_BackBtnAction();
            return;
        }

        ShowWaitMessage(true, true);

        StartCoroutine(coOnBack());
    }

    /// <summary>
    /// Waiting one frame after the trigger lets the animator enter the "off" state, so the length
    /// read from layer 0 belongs to that animation, in seconds.
    /// </summary>
    IEnumerator coOnBack()
    {
        _offAnim.SetTrigger("off");
        yield return new WaitForEndOfFrame();

        float time = _offAnim.GetCurrentAnimatorStateInfo(0).length;

        yield return new WaitForSeconds(time);

        ShowWaitMessage(false);

        KeyListener.GetClass().Call_BackBtnAction();
    }

    protected virtual void AddChild(GameObject goChild)
    {

    }

    /// <summary>
    /// Every message helper below instantiates Panel_MessageBox as a child of this panel, so
    /// destroying the panel also destroys any box still open.
    /// </summary>
    public Panel_MessageBox ShowMessage(string message, GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK, MessageDialogCallBack eventYESOKCallback = null, MessageDialogCallBack eventNOCancelCallback = null)
    {
        GameObject msgBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox componentMessageBox = msgBox.GetComponent<Panel_MessageBox>();
        componentMessageBox.SetMessage(message, mtype, eventYESOKCallback, eventNOCancelCallback);
        return componentMessageBox;
    }

    public Panel_MessageBox ShowMessage(string msg, string title, string yes, string no, string ok, MessageType msgType = MessageType.OK, MessageDialogCallBack eventYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null, MessageDialogCallBack eventOkCallback = null)
    {
        GameObject msgBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox componentMessageBox = msgBox.GetComponent<Panel_MessageBox>();
        componentMessageBox.SetMessage(msg, title, yes, no, ok, msgType, eventYesCallback, eventNoCancelCallback, eventOkCallback);

        return componentMessageBox;
    }

    public Panel_MessageBox ShowMessageOkChange(string message, string strOk, string strTitle, GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK, MessageDialogCallBack eventYESOKCallback = null, MessageDialogCallBack eventNOCancelCallback = null)
    {
        GameObject msgBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox componentMessageBox = msgBox.GetComponent<Panel_MessageBox>();
        componentMessageBox.SetMessage(message, strTitle, strOk, mtype, eventYESOKCallback, eventNOCancelCallback);
        return componentMessageBox;
    }


    /// <summary>
    /// Same as ShowWarningMessage except for the message type: this one uses YESNO, the other
    /// WARNINGYESNO, and this returns the component rather than the GameObject.
    /// </summary>
    public Panel_MessageBox ShowLackMessage(string message, string title, string yes, Table_ItemConsumable item, int itemCount, MessageDialogCallBack eventYESOKCallback = null, MessageDialogCallBack eventNOCancelCallback = null)
    {
        GameObject msgBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox componentMessageBox = msgBox.GetComponent<Panel_MessageBox>();
        componentMessageBox.SetMessage(message, title, yes, item, itemCount, eventYESOKCallback, GlobalDefines.MessageType.YESNO, eventNOCancelCallback);
        return componentMessageBox;
    }

    protected GameObject ShowWarningMessage(string message, string title, string yes, Table_ItemConsumable item, int itemCount, MessageDialogCallBack eventYESOKCallback = null, MessageDialogCallBack eventNOCancelCallback = null)
    {
        GameObject goMsgBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox _msgboxComponet = goMsgBox.GetComponent<Panel_MessageBox>();
        _msgboxComponet.SetMessage(message, title, yes, item, itemCount, eventYESOKCallback, GlobalDefines.MessageType.WARNINGYESNO, eventNOCancelCallback);
        return goMsgBox;
    }

    protected GameObject ShowDialog(string message, GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK, MessageDialogCallBack eventYESOKCallback = null, MessageDialogCallBack eventNOCancelCallback = null)
    {
        GameObject dialog = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox dialg = dialog.GetComponent<Panel_MessageBox>();
        dialg.SetMessage(message, mtype, eventYESOKCallback, eventNOCancelCallback);
        return dialog;
    }

    protected GameObject ShowMessageItemBox(string message, string title, Table_ItemConsumable item, int itemCount, string subMsg, MessageDialogCallBack callbackYES = null, MessageDialogCallBack callbackNO = null)
    {
        GameObject goMessageBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox msgBox = goMessageBox.GetComponent<Panel_MessageBox>();
        msgBox.SetMessage(message, title, item, itemCount, subMsg, callbackYES, callbackNO);
        return goMessageBox;
    }

    protected GameObject ShowMessageBox(string message, string title, string yes, GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK, MessageDialogCallBack callbackYES = null, MessageDialogCallBack callbackNO = null)
    {
        GameObject goMessageBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox msgBox = goMessageBox.GetComponent<Panel_MessageBox>();
        msgBox.SetMessage(message, title, yes, mtype, callbackYES, callbackNO);
        return goMessageBox;
    }

    /// <summary>
    /// The sub-message is assigned after SetMessage, with a fixed font size of 40.
    /// </summary>
    protected GameObject ShowMessageBoxSubMsg(string message, string title, string yes, string subMsg, GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK, MessageDialogCallBack callbackYES = null, MessageDialogCallBack callbackNO = null)
    {
        GameObject goMessageBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox msgBox = goMessageBox.GetComponent<Panel_MessageBox>();
        msgBox.SetMessage(message, title, yes, mtype, callbackYES, callbackNO);
        msgBox.subMsg = subMsg;
        msgBox.subMsgFontSize = 40;
        return goMessageBox;
    }

    protected GameObject ShowMessageBoxSubMsgList(string message, string title, string yes, List<string> subMsg, GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK, MessageDialogCallBack callbackYES = null, MessageDialogCallBack callbackNO = null)
    {
        GameObject goMessageBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox msgBox = goMessageBox.GetComponent<Panel_MessageBox>();
        msgBox.SetMessage(message, title, yes, mtype, callbackYES, callbackNO);
        // Joins the list with newlines, adding one only once subMsg is non-empty. ["A", "B"] gives
        // "A\nB", while ["", "B"] gives just "B".
        msgBox.subMsg = string.Empty;
        foreach (string value in subMsg)
        {
            if (!string.IsNullOrEmpty(msgBox.subMsg))
            {
                msgBox.subMsg += "\n";
            }

            msgBox.subMsg += value;
        }

        msgBox.subMsgFontSize = 40;
        msgBox.subMsgOutline = true;
        return goMessageBox;
    }


    /// <summary>
    /// Passes empty title and yes-label strings to SetMessage.
    /// </summary>
    protected GameObject ShowMessageBox(string message, MessageType mtype = MessageType.OK, MessageDialogCallBack callbackYES = null, MessageDialogCallBack callbackNO = null)
    {
        GameObject goMessageBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox msgBox = goMessageBox.GetComponent<Panel_MessageBox>();
        msgBox.SetMessage(message, string.Empty, string.Empty, mtype, callbackYES, callbackNO);
        return goMessageBox;
    }

    /// <summary>
    /// 타이틀 메시지 추가
    /// </summary>
    /// <param name="message"></param>
    /// <param name="title"></param>
    /// <param name="mtype"></param>
    /// <param name="callbackYES"></param>
    /// <param name="callbackNO"></param>
    /// <returns></returns>
    protected GameObject ShowMessageBox(string message, string title, MessageType mtype = MessageType.OK, MessageDialogCallBack callbackYES = null, MessageDialogCallBack callbackNO = null)
    {
        GameObject goMessageBox = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox msgBox = goMessageBox.GetComponent<Panel_MessageBox>();
        msgBox.SetMessage(message, title, string.Empty, mtype, callbackYES, callbackNO);
        return goMessageBox;
    }

    /// <summary>
    /// At most one wait dialog exists per panel: any earlier one is destroyed immediately before a
    /// new one is created. The title scene uses the Panel_TitleWait prefab. When HideIndicator is
    /// true, the chosen prefab needs a Panel_Wait component.
    /// </summary>
    public void ShowWaitMessage(bool show = true, bool HideIndicator = false)
    {
        if (show)
        {
            if (waitMessageDialog)
                DestroyImmediate(waitMessageDialog);

            if (SingleTon<GameManager>.Instance.CurrentSceneType == GlobalDefines.eSceneType.TITLE)
                waitMessageDialog = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_TitleWait"));
            else
                waitMessageDialog = NGUITools.AddChild(this.gameObject, PrefabLoader.GetPrefab("Panel_Wait"));

            if (HideIndicator)
                waitMessageDialog.GetComponent<Panel_Wait>().HideIndicator();
        }
        else
        {
            if (waitMessageDialog)
                DestroyImmediate(waitMessageDialog);
        }
    }

    /// <summary>
    /// Requests a scene change through a broadcast event. CoShowScene instead loads the scene
    /// directly behind a wait dialog.
    /// </summary>
    protected void ShowScene(string sceneName)
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange(sceneName, false, false));
    }

    protected IEnumerator CoShowScene(string sceneName)
    {
        ShowWaitMessage(true);

        yield return SceneManager.LoadSceneAsync(sceneName);
    }

    /// <summary>
    /// The metal, nutrient and power buttons all show the NoFunc message.
    /// </summary>
    public void OnBtnMetal()
    {
        NoFunc();
    }

    public void OnBtnNutrient()
    {
        NoFunc();
    }

    public void OnBtnPower()
    {
        NoFunc();
    }

    /// <summary>
    /// 전역 풍선 도움말. card tip에 있는 작업임
    /// 하지만...어디서나 사용할 수 있도록.
    /// </summary>
    /// <param name="go"></param>
    /// <param name="title"></param>
    /// <param name="rResult"></param>
    public virtual void OnBtnResearchTooltip(GameObject go, string title, RESEARCH_RESULT rResult, RESEARCH_RESULT rResult2 = RESEARCH_RESULT.__MAX__)
    {
        GameObject goTooltip = NGUITools.AddChild(this.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchTooltip"));
        Panel_ResearchTooltip _uiSkillTooltip = goTooltip.GetComponent<Panel_ResearchTooltip>();

        string value = string.Empty;
        if (rResult != RESEARCH_RESULT.__MAX__)
        {
            LO_ClientNetwork.ResearchInfo researchInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(rResult);

            if (researchInfo != null)
            {
                Table_Research _table = SingleTon<DataManager>.Instance.GetTableResearch(researchInfo.ResearchKeyString);
                value += Localization.Format("504",
                    _table.Research_Name,
                    float.Parse(researchInfo.EffectValue, System.Globalization.CultureInfo.InvariantCulture) * 100.0f) + "%";
            }
        }

        if (rResult2 != RESEARCH_RESULT.__MAX__)
        {
            LO_ClientNetwork.ResearchInfo researchInfo2 = SingleTon<DataManager>.Instance.GetResourceSearchInfo(rResult2);

            if (researchInfo2 != null)
            {
                Table_Research _table = SingleTon<DataManager>.Instance.GetTableResearch(researchInfo2.ResearchKeyString);
                value += "\n";
                value += Localization.Format("504",
                    _table.Research_Name,
                    float.Parse(researchInfo2.EffectValue, System.Globalization.CultureInfo.InvariantCulture) * 100.0f) + "%";
            }
        }

        _uiSkillTooltip.SetTooltip(title, value, go);
    }

    /// <summary>
    /// 선택한 필터에 선택할 등급, 할당
    /// </summary>
    /// <returns></returns>
    protected bool IsFilerGrade(ClientPcInfo pcInfo)
    {
        // Toggle i matches Grade 2 + i, so toggle 0 selects grade 2 and toggle 3 selects grade 5.
        // Needs at least 4 toggles; returns false when none of them is on.
        for (int i = 0; i < 4; ++i)
        {
            if (_toggleGrade[i].value == false)
                continue;

            if (pcInfo.Grade == 2 + i)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 선택한 필터에 선택할 타입 할당
    /// </summary>
    /// <returns></returns>
    protected bool IsFilterActorClass(ClientPcInfo pcInfo)
    {
        // Toggle i matches ActorClassType i for 0 to 2; needs at least 3 toggles.
        for (int i = 0; i < 3; ++i)
        {
            if (_toggleType[i].value == false)
                continue;

            if (pcInfo.PCTable.ActorClassType == i)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 선택한 필터에 선택할 역할 할당
    /// </summary>
    /// <returns></returns>
    protected bool IsFilterRoleType(ClientPcInfo pcInfo)
    {
        // Toggle i matches RoleType i for 0 to 2; needs at least 3 toggles.
        for (int i = 0; i < 3; ++i)
        {
            if (_toggleRole[i].value == false)
                continue;

            if (pcInfo.PCTable.RoleType == i)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Hook registered on the filter toggles by OnFilterSetChange; empty here.
    /// </summary>
    public virtual void ToogleChange()
    {

    }
}
