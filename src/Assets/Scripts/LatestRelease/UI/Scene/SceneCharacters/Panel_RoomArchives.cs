/*
 * Overlay panel that switches off the 2D camera and its pan and zoom while open. On close it
 * restores the camera target and size saved by SetWorldPos, which therefore has to be called
 * before OnBack. A LodginZoomOut event closes it the same way as the back button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using LO_ClientNetwork;
using UnityEngine;

public class Panel_RoomArchives : Panel_Base, EventSystem.Listener
{
    [SerializeField]
    private GameObject _goWrapper;

    private Transform _tTarget;                 // 타겟 오브젝트
    private Vector3 _oldPanTarget;               // 기존 카메라 위치
    private float _oldCamSize;                   // 기존 카메라 사이즈

    private ProCamera2DPanAndZoom _panAndZoom;

    private void Start()
    {
        // Camera follow and pan/zoom stay off until OnBack turns them back on.
        ProCamera2D.Instance.enabled = false;
        _panAndZoom = ProCamera2D.Instance.GetComponent<ProCamera2DPanAndZoom>();
        _panAndZoom.enabled = false;

        // The registration is removed in both OnBack and OnDestroy.
        EventSystem.Handler.RegListner(this, EventSystem.eType.LodginZoomOut);
    }

    public void OnBtnViewStory()
    {
        NoFunc();
    }

    public void OnBtnGetConfirm()
    {
        NoFunc();
    }

    // PC도감 생성
    public void OnBtnCharacterBook()
    {
        Panel_CharacterBook script = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CharacterBook")).GetComponent<Panel_CharacterBook>();
        KeyListener.GetClass().AddPopupObj(script.gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.StopListening(this);

        EventSystem.Handler.RemoveListner(this);
    }

    public override void OnBack()
    {
        // Unity destroys the object at the end of the frame, so the camera restore below still
        // runs.
        Destroy(gameObject);

        ProCamera2D.Instance.enabled = true;
        _panAndZoom.enabled = true;

        _panAndZoom.CancelZoom();                               // 현재 줌 효과 제거
        _panAndZoom.RestoreFollowSmoothness();                      // 기존 줌 효과 세팅

        // 타겟을 원래 위치로 이동
        _panAndZoom.PanTarget.position = _oldPanTarget;

        // Zooms instantly by the saved size minus half the current screen height in world units.
        // For example, 6 − 10/2 gives a zoom of 1.
        ProCamera2D.Instance.Zoom(_oldCamSize - ProCamera2D.Instance.ScreenSizeInWorldCoordinates.y / 2f, 0f, EaseType.EaseInOut);

        EventSystem.Handler.RemoveListner(this);
    }

    public void OnBtnHistory()
    {
        Panel_LastStory script = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_LastStory")).GetComponent<Panel_LastStory>();
    }

    public void SetWorldPos(Transform _oldPanTarget, float _oldCamSize)
    {
        // Stores a copy of the position at call time, so later movement of that transform is not
        // followed.
        this._oldPanTarget = _oldPanTarget.position;
        this._oldCamSize = _oldCamSize;
    }

    IEnumerator coZoom()
    {
        yield return new WaitForEndOfFrame();

        Vector3 overlay = NGUIMath.WorldToLocalPoint(_tTarget.position, Camera.main, UICamera.mainCamera, _goWrapper.transform);
        overlay.z = 0;
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            // Closes the panel just as the back button does.
            case EventSystem.eType.LodginZoomOut:
                OnBack();
                break;
        }
    }
}
