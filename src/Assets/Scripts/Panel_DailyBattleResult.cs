/*
 * Shows the result of a daily battle and leads the player out of it. SetDailyBattleResult fills
 * the labels and one reward row per resource, character or item kind, and adds the resource
 * rewards to the DataManager totals. Leaving takes three steps: OnBtnEscape sends a server-time
 * request, the reply handler sends a battle logout packet, and the handler for packet 29 loads the
 * scene to return to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LO_ClientNetwork;

public class Panel_DailyBattleResult : Panel_Base
{
    [SerializeField]UILabel     _lblDailyName;
    [SerializeField]UILabel     _lblPerent;
    [SerializeField]UILabel     _lblGetExp;
    [SerializeField]UITable     _tbReward;
    [SerializeField]GameObject  _goNoneReward;

    /// <summary>
    /// Registers the handler for packet 29 with the battle listener and the handler for 77 with the
    /// general one; OnDestroy stops both.
    /// </summary>
    void Start()
    {
        Show(true, false, false);

        EventManager.BattleStartListening     (this, 29u,         HandlerPacketBattleLogOut);
        EventManager.StartListening(this, 77u,         HandlePakcetServerTime);        
    }

#region HANDLER PACKET

    void HandlerPacketBattleLogOut(IPacketHandler obj)
    {
        // The return scene is popped from the scene stack and defaults to Scene_Lobby when the
        // stack is empty; Scene_Title and Scene_Lodging are also turned into Scene_Lobby.
        string scenename = "Scene_Lobby";
        if (KeyListener.GetClass().listSceneObj.Count != 0)
            scenename = (string)KeyListener.GetClass().listSceneObj.Pop();
        if (string.Equals(scenename, "Scene_Title"))
            scenename = "Scene_Lobby";
        if (string.Equals(scenename, "Scene_Lodging"))
            scenename = "Scene_Lobby";

        SingleTon<GameManager>.Instance.BattleLoadeScene(scenename, GlobalDefines.eBattleLoadingType.BattleOutScreen, true);
        SingleTon<GameManager>.Instance.MapStage = null;
    }

    void HandlePakcetServerTime(WebResponseState obj)
    {
        W2C_SERVER_TIME SC_MSG = obj as W2C_SERVER_TIME;
        
        // The reply's contents are not read; it only triggers the logout. IsSendLogout is set
        // before sending, and the connection check stops afterwards.
        SingleTon<GameManager>.Instance.IsSendLogout = true;
        C2S_BATTLE_LOGOUT PACKET = new C2S_BATTLE_LOGOUT();
        SingleTon<Network>.Instance.SendBattle(C2S.C2S_BATTLE_LOGOUT, PACKET);

        MonoSingleton<BattleManager>.Instance.StopCheckConnect();
    }
#endregion

    public void OnBtnEscape()
    {
        // Shows the wait message while the server-time request is out; the exit continues in
        // HandlePakcetServerTime.
        ShowWaitMessage(true, false);
        C2WPacket.Send_C2W_SERVER_TIME(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
    }

    public void SetDailyBattleResult(string persent, string getexp, S2C_STAGE_CLEAR clearData)
    {
        _lblDailyName.text = SingleTon<GameManager>.Instance.MapDailyStage.Daily_MainName;
        _lblGetExp.text = getexp;
        _lblPerent.text = persent;

        // The empty-reward marker starts visible and each added row hides it, so it stays visible
        // only when nothing was rewarded.
        _goNoneReward.SetActive(true);
     
        // Each resource gets a row only when its amount is above zero.
        if (clearData.StageClearRewardInfo.Metal > 0)
        {
            UIDailyBattleReward reward = NGUITools.AddChild(_tbReward.gameObject,
                SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDailyBattleReward")).GetComponent<UIDailyBattleReward>();
            reward.SetDailyBattleReward(GlobalDefines.Const.METAL_RESOURCE_NAME, clearData.StageClearRewardInfo.Metal);
            _goNoneReward.SetActive(false);
        }

        if (clearData.StageClearRewardInfo.Nutrient > 0)
        {
            UIDailyBattleReward reward = NGUITools.AddChild(_tbReward.gameObject,
                SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDailyBattleReward")).GetComponent<UIDailyBattleReward>();
            reward.SetDailyBattleReward(GlobalDefines.Const.NUTRIENT_RESOURCE_NAME, clearData.StageClearRewardInfo.Nutrient);
            _goNoneReward.SetActive(false);
        }

        if (clearData.StageClearRewardInfo.Power > 0)
        {
            UIDailyBattleReward reward = NGUITools.AddChild(_tbReward.gameObject,
                SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDailyBattleReward")).GetComponent<UIDailyBattleReward>();
            reward.SetDailyBattleReward(GlobalDefines.Const.POWER_RESOURCE_NAME, clearData.StageClearRewardInfo.Power);
            _goNoneReward.SetActive(false);
        }

        // All three amounts are added to the player's totals, including any that are zero.
        SingleTon<DataManager>.Instance.Metal += clearData.StageClearRewardInfo.Metal;
        SingleTon<DataManager>.Instance.Nutrient += clearData.StageClearRewardInfo.Nutrient;
        SingleTon<DataManager>.Instance.Power += clearData.StageClearRewardInfo.Power;

        List<GiveRewardPCInfo> templist = clearData.StageClearRewardInfo.PCRewardList;

        // Rewards are grouped by key, so each distinct character gets one row with its count; e.g.
        // three entries with the same PCKeyString give one row showing 3.
        var test = templist.GroupBy(x => x.PCKeyString);

        var iter = test.GetEnumerator();
        while (iter.MoveNext())
        {
            string key = iter.Current.Key;
            Table_PC data = SingleTon<DataManager>.Instance.GetTablePC(key);

            UIDailyBattleReward reward = NGUITools.AddChild(_tbReward.gameObject,
                SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDailyBattleReward")).GetComponent<UIDailyBattleReward>();
            reward.SetDailyBattleRewardPc(data.PCInvenIconID, (uint)iter.Current.Count());
            _goNoneReward.SetActive(false);
        }

        List<ItemInfo> temp2list = clearData.StageClearRewardInfo.ItemRewardList;

        var test2 = temp2list.GroupBy(x => x.ItemKeyString);

        var iter2 = test2.GetEnumerator();
        while (iter2.MoveNext())
        {
            string key = iter2.Current.Key;
            // type starts as CHIP and is passed by ref to the lookup.
            ITEM_TYPE type = ITEM_TYPE.CHIP;
            object obj = SingleTon<DataManager>.Instance.GetTableItem(key, ref type);

            string keyString = string.Empty;

            // The lookup returns one of the item table types, and whichever cast succeeds supplies
            // the icon name for the row.
            Table_ItemEquip equipItem = obj as Table_ItemEquip;
            Table_ItemConsumable consumeItem = obj as Table_ItemConsumable;
            Table_ItemMaterial materialItem = obj as Table_ItemMaterial;

            if (equipItem != null)
            {
                keyString = equipItem.ImgName;
            }            

            if (consumeItem != null)
            {
                keyString = consumeItem.ImgName;
            }

            if (materialItem != null)
            {
                keyString = materialItem.ImgName;
            }

            UIDailyBattleReward reward = NGUITools.AddChild(_tbReward.gameObject,
                SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDailyBattleReward")).GetComponent<UIDailyBattleReward>();
            reward.SetDailyBattleReward(keyString, (uint)iter2.Current.Count());
            _goNoneReward.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Stops both packet listeners registered in Start.
        EventManager.StopListening(this);
    }
}
