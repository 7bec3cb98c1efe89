/*
 * Lists the events that currently apply as toggle buttons, shows the selected event's description,
 * and sends the quick-link button to a destination picked by that event's Event_QuickLink value.
 * SetEvent runs from Start and fills _selectEvent, which OnBtnQuickLink reads. The attendance link
 * sends a request and closes the panel only when PacketHandlerAttendanceList receives the
 * W2C_ATTENDANCE_LIST reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LO_ClientNetwork;

public class Panel_Event : Panel_Base
{
    [SerializeField] private UIGrid _grid;

    [SerializeField] private UILabel _lblTime;

    [SerializeField] private UILabel _lblContents;

    /// <summary>
    /// Event whose button was last selected. It is set for the first entry in SetEvent and on every
    /// click, and OnBtnQuickLink reads it; it stays null when no events apply.
    /// </summary>
    UIEventBtn _selectEvent;

    public override void Start()
    {
        Show(true, false);
        BackGroundClose();

        KeyListener.GetClass().AddPopupObj(gameObject);

        SetEvent();

        EventManager.StartListening(this, PACKET_ID.W2C_ATTENDANCE_LIST, PacketHandlerAttendanceList);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    void PacketHandlerAttendanceList(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_ATTENDANCE_LIST recv = obj as LO_ClientNetwork.W2C_ATTENDANCE_LIST;

        // Closes the panel once the attendance reply arrives; the request is sent from the
        // attendance case in OnBtnQuickLink.
        OnBack();
    }

    public void SetEvent()
    {
        List<Table_EventDesc> listEventDesc = SingleTon<DataManager>.Instance.GetTableEventApply();
        // The negated comparison sorts by Event_Activation in descending order, e.g. 1, 3, 2
        // becomes 3, 2, 1, so the highest value is listed first and preselected.
        listEventDesc.Sort((a, b) => { return -a.Event_Activation.CompareTo(b.Event_Activation); });

        for (int i = 0; i < listEventDesc.Count; ++i)
        {
            UIEventBtn eve = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIEventBtn")).GetComponent<UIEventBtn>();
            eve.SetEvent(listEventDesc[i], () =>
            {
                _selectEvent = eve;
                _lblContents.text = eve.TableEventDesc.Event_Desc;
            });
            // Only the first button starts toggled on and fills the description, so the panel
            // opens with a selection already made.
            if (i == 0)
            {
                eve.GetToggle().startsActive = true;
                _selectEvent = eve;
                _lblContents.text = eve.TableEventDesc.Event_Desc;
            }
        }
    }

    public void OnBtnQuickLink()
    {
        if (_selectEvent != null)
        {
            // A value with no matching case leaves the panel unchanged.
            switch ((EVENT_IMAGE_TYPE)_selectEvent.TableEventDesc.Event_QuickLink)
            {
                case EVENT_IMAGE_TYPE.EVENT_IMAGE_TYPE_STAGE:
                    {
                        SingleTon<GameManager>.Instance.MapInit();
                        ShowScene("Scene_World");
                        SingleTon<GameManager>.Instance.RemoveAllOpenUI();
                        SingleTon<GameManager>.Instance.GameMode = GAME_MODE.STORY;
                        break;
                    }
                case EVENT_IMAGE_TYPE.EVENT_IMAGE_TYPE_EVENT:
                    {
                        // Event-dungeon link: closes this panel, switches the game mode, then
                        // opens the dungeon list with the event chapters that currently apply.
                        OnBack();
                        SingleTon<GameManager>.Instance.GameMode = GAME_MODE.EVENT;

                        Panel_EventDungeon eventdungeon = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_EventDungeon")).GetComponent<Panel_EventDungeon>();
                        eventdungeon.SetEventDungeon(SingleTon<DataManager>.Instance.GetTableEventChapterApplyEvent());

                        break;
                    }
                case EVENT_IMAGE_TYPE.EVENT_IMAGE_TYPE_CLUB:
                    {
                        OnBack();
                        ShowScene("Scene_WorkBench");
                        break;
                    }
                case EVENT_IMAGE_TYPE.EVENT_IMAGE_TYPE_CASH_SHOP:
                    {
                        OnBack();
                        NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Shop"));
                        break;
                    }
                case EVENT_IMAGE_TYPE.EVENT_IMAGE_TYPE_ATTENDANCE:
                    {
                        // Shows the wait message and sends the request without closing; the panel
                        // closes later in PacketHandlerAttendanceList.
                        ShowWaitMessage(true);
                        C2WPacket.Send_C2W_ATTENDANCE_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, (int)ATTENDANCE_TYPE.ATTENDANCE_2016);
                        break;
                    }
            }
        }
    }
}
