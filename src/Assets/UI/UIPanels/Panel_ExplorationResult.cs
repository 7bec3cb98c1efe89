/*
 * Shows the outcome of an exploration run: resource gains, up to one item icon per reward slot,
 * the squad number, and the squad leader's model rendered live into a texture.
 * SetExplorationResult fills the labels and stores the continue and stop callbacks. Each button
 * runs its own callback once and then clears both. OnDestroy runs the stop callback if it is still
 * set, so closing the panel without a click counts as stopping. Start creates a render texture
 * that the model camera draws into and the UI texture displays, and OnDestroy releases it.
 */
using EventSystem;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel_ExplorationResult : Panel_Base
{
    [SerializeField]
    private UILabel _lblMetal;
    [SerializeField]
    private UILabel _lblNutrient;
    [SerializeField]
    private UILabel _lblPower;
    [SerializeField]
    private GameObject[] _goReward;
    [SerializeField]
    private UISprite[] _sprReward;
    [SerializeField]
    private UILabel[] _lblRewardAmount;
    [SerializeField]
    private UILabel _lblSquad;

    [SerializeField]
    private UITexture _texImg;
    [SerializeField]
    private Camera _cameraModel;

    private RenderTexture _renderTexture;
    private GameObject _model;

    public System.Action callbackContinue;
    public System.Action callbackStop;

    public override void Start()
    {
        base.Start();
        Show(true, false, false);
        KeyListener.GetClass().AddPopupObj(gameObject);
        // A temporary 1920 by 1920 target is taken from Unity's pool; it must be handed back with
        // ReleaseTemporary, which OnDestroy does.
        _renderTexture = RenderTexture.GetTemporary(1920, 1920);
        _renderTexture.Create();
        _cameraModel.targetTexture = _renderTexture;
        _texImg.mainTexture = _renderTexture;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Runs only if neither button cleared the callbacks first, so a panel torn down without a
        // click reports a stop.
        if (callbackStop != null)
            callbackStop();

        callbackContinue = null;
        callbackStop = null;

        RenderTexture.ReleaseTemporary(_renderTexture);
        _renderTexture = null;
    }

    public void OnBtnExplorationStop()
    {
        KeyListener.GetClass().DeletePopupObj();
        if (callbackStop != null)
            callbackStop();
        callbackContinue = null;
        callbackStop = null;
    }

    /// <summary>
    /// Destroys any previous model, waits for the async instantiation under the camera, then keeps
    /// the first Actor found beneath the camera so the next load can destroy it.
    /// </summary>
    private IEnumerator coModeLoad(ClientPcInfo pc)
    {
        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }
        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("novelactor", pc.CurrentSkin.PC2DModelID, _cameraModel.transform, true));
        Actor actor = _cameraModel.GetComponentInChildren<Actor>();
        if (actor != null)
        {
            _model = actor.gameObject;
        }
    }

    /// <summary>
    /// Inspector context-menu hook that loads a random character from the full client list to
    /// preview the model rendering.
    /// </summary>
    [ContextMenu("Execute2")]
    private void Test()
    {
        List<ClientPcInfo> list = SingleTon<DataManager>.Instance.GetAllClientPc();
        StartCoroutine(coModeLoad(list[Random.Range(0, list.Count)]));
    }

    public void OnBtnExplorationContinue()
    {
        KeyListener.GetClass().DeletePopupObj();
        if (callbackContinue != null)
            callbackContinue();
        callbackContinue = null;
        callbackStop = null;
    }

    public void SetExplorationResult(LO_ClientNetwork.ExplorationRewardResult result, System.Action callbackContinue, System.Action callbackStop = null)
    {
        LO_ClientNetwork.WebGiveRewardInfo reward = result.RewardInfo;
        uint squadIndex = result.SquadIndex;

        _lblMetal.text = Common.ConvertCommaNumber(reward.AddMetal);
        _lblNutrient.text = Common.ConvertCommaNumber(reward.AddNutrient);
        _lblPower.text = Common.ConvertCommaNumber(reward.AddPower);
        _lblSquad.text = squadIndex.ToString();
        this.callbackContinue = callbackContinue;
        this.callbackStop = callbackStop;

        // All slots are hidden first, so slots filled by an earlier result do not stay visible.
        for (int i = 0; i < _goReward.Length; i++)
        {
            _goReward[i].SetActive(false);
        }

        if (reward.ItemRewardList != null && reward.ItemRewardList.Count > 0)
        {
            // count is the next free slot; it advances only when an item is actually shown.
            int count = 0;

            Table_MapStage tableMapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(result.StageKeyString);
            Table_Reward tableReward = SingleTon<DataManager>.Instance.GetTableReward(tableMapStage.TicketReward1);

            for (int i = 0; i < reward.ItemRewardList.Count; i++)
            {
                LO_ClientNetwork.UpdateItemInfo item = reward.ItemRewardList[i];
                Table_ItemConsumable tableItem = SingleTon<DataManager>.Instance.GetTableItemConsumable(item.Info.ItemKeyString);
                if (tableItem != null)
                {
                    // Stops once every sprite slot is filled, so any further rewards are not
                    // shown.
                    if (_sprReward.Length <= count)
                        break;

                    // The amount shown comes from the stage's ticket reward table at the matching
                    // key, not from the received item. Example: with rewards A, B and C, where B
                    // has no consumable entry and C is not in the table's key list, only slot 0 is
                    // filled, with A.
                    int index = tableReward.ItemIndexString.FindIndex((string t) => { return (bool)string.Equals(t, item.Info.ItemKeyString); });
                    if (index >= 0)
                    {
                        _goReward[count].SetActive(true);
                        _sprReward[count].spriteName = tableItem.ImgName;
                        _lblRewardAmount[count].text = "x " + tableReward.ItemCount[index];
                        count++;
                    }
                }
            }
        }

        // 모델 표현
        ClientPcInfo pcinfo = SingleTon<DataManager>.Instance.GetSquadLeader((byte)squadIndex);
        // The leader is looked up by squad number; if there is no leader, no model is loaded.
        if (pcinfo != null)
        {
            StartCoroutine(coModeLoad(pcinfo));
        }
    }
}
