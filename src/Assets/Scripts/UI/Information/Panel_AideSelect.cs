/*
 * Shows a skin picker for one character and lets the player confirm a skin. The caller passes the
 * character and a confirm callback to SetAideSelectDate, which sets up a render texture, points
 * the model camera at it and loads the current skin's 2D model. Left and right buttons move an
 * index through the character's skin list, sorted by Skin_Idx, and each move rebuilds the model
 * and checks whether the skin is owned. Confirm either sends a set-skin request and waits for its
 * response event, or calls the callback at once. SetAideSelectDate must run before Start, because
 * Start reads the character it stores.
 */
using System.Collections;
using System.Collections.Generic;
using GlobalDefines;
using LO_ClientNetwork;
using UnityEngine;

public class Panel_AideSelect : Panel_Base
{
    /// <summary>
    /// Starts empty, and Start replaces it with the character's own list object, so sorting it
    /// there also reorders ListCharSkin on the character.
    /// </summary>
    private List<Table_CharSkin> _listCharSkin = new List<Table_CharSkin>();
    [SerializeField]
    private Camera _cameraModel;

    [SerializeField]
    private UILabel _lblDesc;

    [SerializeField]
    private UITexture _texPortrait;

    [SerializeField]
    private UIButton _btnSkinLeft;

    [SerializeField]
    private UIButton _btnSkinRight;

    [SerializeField]
    private UILabel _lblSkinName;

    [SerializeField]
    private GameObject _goNotHaveSkin;

    [SerializeField]
    private UILabel _lblNotHaveSkin;

    [SerializeField]
    private UIButton _btnOk;

    /// <summary>
    /// Model instance parented under the model camera; it is destroyed before each load so the
    /// camera does not render two models.
    /// </summary>
    private GameObject _model;

    /// <summary>
    /// Temporary render texture taken in SetAideSelectDate and handed back in OnDestroy.
    /// </summary>
    private RenderTexture rt;

    private System.Action _callbackOK;

    private ClientPcInfo _SelectPCInfo;

    /// <summary>
    /// The last viewed skin the player owns. Confirm sends this one, not _selectSkin, which may be
    /// a locked skin.
    /// </summary>
    private Table_CharSkin _sendPacketSkin;

    private Table_CharSkin _selectSkin;

    private int _skinIndex;

    /// <summary>
    /// When true, the damaged variant of the skin model is loaded instead of the normal one.
    /// </summary>
    private bool IsWoundshow;

    public void Start()
    {
        Show();
        KeyListener.GetClass().AddPopupObj(gameObject);
        _listCharSkin = _SelectPCInfo.ListCharSkin;
        _listCharSkin.Sort((Table_CharSkin a, Table_CharSkin b) => a.Skin_Idx.CompareTo(b.Skin_Idx));
        _goNotHaveSkin.SetActive(false);
        _selectSkin = _SelectPCInfo.CurrentSkin;
        _skinIndex = _SelectPCInfo.CurrentSkinIndex;
        // The arrows start disabled at the ends of the list: a single skin disables both, the
        // first index disables left, and the last index disables right.
        if (_SelectPCInfo.ListCharSkin.Count == 1)
        {
            _btnSkinLeft.isEnabled = false;
            _btnSkinRight.isEnabled = false;
        }
        else if (_skinIndex == 0)
        {
            _btnSkinLeft.isEnabled = false;
            _btnSkinRight.isEnabled = true;
        }
        else if (_skinIndex == _SelectPCInfo.ListCharSkin.Count - 1)
        {
            _btnSkinRight.isEnabled = false;
            _btnSkinLeft.isEnabled = true;
        }
        else
        {
            _btnSkinRight.isEnabled = true;
            _btnSkinLeft.isEnabled = true;
        }

        // Response event 87 carries the set-skin result, handled below.
        EventManager.StartListening(this, 87u, HandlePakcetSetSkin);
    }

    private void HandlePakcetSetSkin(WebResponseState obj)
    {
        W2C_SET_SKIN w2C_SET_SKIN = obj as W2C_SET_SKIN;
        ShowWaitMessage(false);
        // Only a zero error code runs the callback; on any other code the panel stays open and
        // only the wait message is hidden.
        if (w2C_SET_SKIN.result.ErrorCode == 0L)
        {
            CallBack();
        }
    }

    public void OnBtnAideOk()
    {
        // A request is sent only when an owned skin was viewed and it differs from the character's
        // current skin; otherwise the callback runs directly and no request is sent.
        if (_sendPacketSkin != null && _sendPacketSkin != _SelectPCInfo.CurrentSkin)
        {
            SendReqSetSkin();
        }
        else
        {
            CallBack();
        }
    }

    private void CallBack()
    {
        if (_callbackOK != null)
        {
            _callbackOK();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RenderTexture.ReleaseTemporary(rt);
        rt = null;
        EventManager.StopListening(this);
    }

    private void SendReqSetSkin()
    {
        ShowWaitMessage(true, true);
        // The default skin is sent with an empty key instead of its table key.
        if (string.Equals(_sendPacketSkin.SkinName, "default"))
        {
            C2WPacket.Send_C2W_SET_SKIN(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _SelectPCInfo.PCId, string.Empty);
        }
        else
        {
            C2WPacket.Send_C2W_SET_SKIN(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _SelectPCInfo.PCId, _sendPacketSkin.Key);
        }
    }

    public void OnBtnRigthSkin()
    {
        _btnSkinRight.isEnabled = true;
        _btnSkinLeft.isEnabled = true;
        _skinIndex++;
        // Clamps at the last index and disables the right arrow. With 3 skins, pressing right at
        // index 1 gives 2, which equals Count - 1, so right turns off.
        if (_skinIndex >= _listCharSkin.Count - 1)
        {
            _skinIndex = _listCharSkin.Count - 1;
            _btnSkinRight.isEnabled = false;
        }

        ReFreshSkin();
    }

    public void OnBtnLeftSkin()
    {
        _btnSkinRight.isEnabled = true;
        _btnSkinLeft.isEnabled = true;
        _skinIndex--;
        // Clamps at index 0 and disables the left arrow, mirroring the right-arrow handler.
        if (_skinIndex <= 0)
        {
            _skinIndex = 0;
            _btnSkinLeft.isEnabled = false;
        }

        ReFreshSkin();
    }

    public void SetAideSelectDate(ClientPcInfo selectPc, System.Action callbackOK)
    {
        _SelectPCInfo = selectPc;
        _callbackOK = callbackOK;
        // 1920 by 1920 with a 16-bit depth buffer; the camera renders the model into it and the
        // portrait texture displays it.
        rt = RenderTexture.GetTemporary(1920, 1920, 16, RenderTextureFormat.ARGB32);
        rt.Create();
        _texPortrait.mainTexture = rt;
        _cameraModel.targetTexture = rt;
        _lblDesc.text = Localization.Format("357", Common.GetPCName(selectPc));
        StartCoroutine(coModeLoad(selectPc));
    }

    private IEnumerator coModeLoad(ClientPcInfo selectPc)
    {
        if (_model != null)
        {
            Object.DestroyImmediate(_model);
            _model = null;
        }

        // Loads the current skin's model asynchronously under the camera; the Actor found
        // afterwards becomes _model.
        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("novelactor",
            selectPc.CurrentSkin.PC2DModelID, _cameraModel.transform, true));
        Actor componentInChildren = _cameraModel.GetComponentInChildren<Actor>();
        if (componentInChildren != null)
        {
            _model = componentInChildren.gameObject;
            // The refresh then replaces this model with the one for the list entry at _skinIndex.
            ReFreshSkin();
        }
    }

    private void ReFreshSkin()
    {
        if (_SelectPCInfo != null)
        {
            _selectSkin = _listCharSkin[_skinIndex];
            if (_skinIndex == 0)
            {
                // The first entry in the sorted list shows localized text 193 instead of its skin
                // name.
                _lblSkinName.text = Localization.Get("193");
            }
            else
            {
                _lblSkinName.text = _selectSkin.SkinName;
            }

            // Stops coModeLoad if it is still waiting, so it cannot assign _model after this
            // synchronous load.
            StopAllCoroutines();
            if (_model != null)
            {
                Object.DestroyImmediate(_model);
                _model = null;
            }

            if (IsWoundshow)
            {
                SingleTon<ResourceManager>.Instance.LoadCharacter2D(_selectSkin.PC2DModelID_Damage, _cameraModel.transform, true);
            }
            else
            {
                SingleTon<ResourceManager>.Instance.LoadCharacter2D(_selectSkin.PC2DModelID, _cameraModel.transform, true);
            }

            Actor componentInChildren = _cameraModel.GetComponentInChildren<Actor>();
            if (componentInChildren != null)
            {
                _model = componentInChildren.gameObject;
            }
        }

        // A skin counts as owned when it is the default or its key matches a SkinKeyString in
        // HaveSkinList. Only owned skins update _sendPacketSkin and enable confirm.
        if (string.Equals(_selectSkin.SkinName, "default") || (_SelectPCInfo.HaveSkinList != null &&
                                                                _SelectPCInfo.HaveSkinList.Find(
                                                                    (SkinInfo s) => string.Equals(s.SkinKeyString, _selectSkin.Key)) != null))
        {
            _sendPacketSkin = _selectSkin;
            _texPortrait.GrayScale(false);
            _goNotHaveSkin.SetActive(false);
            _btnOk.isEnabled = true;
        }
        else
        {
            // A locked skin is greyed out. When its unlock item is found in the consumable table,
            // a notice names that item.
            Table_ItemConsumable tableItemConsumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(_selectSkin.SkinUnlockItem);
            _texPortrait.GrayScale(true);
            if (tableItemConsumable != null)
            {
                _goNotHaveSkin.SetActive(true);
                _lblNotHaveSkin.text = Localization.Format("540", tableItemConsumable.ItemName);
            }

            _btnOk.isEnabled = false;
        }
    }

    public void OnBtnWound()
    {
        // Toggles only when the skin has a damaged model ID, then reloads the model.
        if (!string.IsNullOrEmpty(_selectSkin.PC2DModelID_Damage))
        {
            IsWoundshow = !IsWoundshow;
            ReFreshSkin();
        }
    }
}
