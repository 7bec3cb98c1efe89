/*
 * Builds one entry per event chapter and, on click, stores that chapter in the game manager and
 * enters the world either directly or through its opening cutscene. OnBack and OnEscBack run the
 * base close logic first and then the optional callback stored by SetCallbackBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Panel_EventDungeon : Panel_Base
{
    [SerializeField] private UIScrollView _scrollView;

    [SerializeField] private UITable _table;

    void Start()
    {
        Show(true, false, false);
        KeyListener.GetClass().AddPopupObj(gameObject);
    }

    public void SetEventDungeon(List<Table_EventChapter> listEventChapter)
    {
        for (int i = 0; i < listEventChapter.Count; ++i)
        {
            Table_EventChapter t = listEventChapter[i];

            UIEventDungeon e = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIEventDungeon")).GetComponent<UIEventDungeon>();
            e.SetEventDungeon(t, () =>
            {
                SingleTon<GameManager>.Instance.MapInit();
                SingleTon<GameManager>.Instance.MapEventChapter = t;

                // Any StartCutsceneIndex other than "0" stores the cutscene index and
                // "Scene_World" in the game manager and broadcasts a change to the dialog scene;
                // "0" shows the world scene directly.
                if (!string.Equals(SingleTon<GameManager>.Instance.MapEventChapter.StartCutsceneIndex, "0"))
                {
                    SingleTon<GameManager>.Instance.CutsceneIndex = SingleTon<GameManager>.Instance.MapEventChapter.StartCutsceneIndex;
                    SingleTon<GameManager>.Instance.CutsceneName = "Scene_World";
                    EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange("Scene_DialogNovel", false, false));
                }
                else
                {
                    ShowScene("Scene_World");
                }
                // Open UI is removed after either scene change has been requested.
                SingleTon<GameManager>.Instance.RemoveAllOpenUI();
            }
            );
        }
    }

    public void SetCallbackBack(Action callbackBack)
    {
        _callbackBack = callbackBack;
    }

    public override void OnBack()
    {
        base.OnBack();

        if (_callbackBack != null)
        {
            _callbackBack();
        }
    }

    public override void OnEscBack(Action callbackEscBack)
    {
        base.OnEscBack(callbackEscBack);

        if (_callbackBack != null)
        {
            _callbackBack();
        }
    }
}
