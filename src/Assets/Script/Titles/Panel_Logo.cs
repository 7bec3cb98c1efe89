/*
 * Drives the logo screen. Start initializes AppsFlyer and colors and hides the logo. OnFinished
 * adds Panel_Rating and, after 3 seconds, GoTitle either runs the stored callback or, for a
 * non-genuine build, shows message "21" and quits on OK.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Panel_Logo : Panel_Base
{
    [SerializeField]
    private UITexture _texLogo;

    private Action eventCallback;

    void Start()
    {
        SingleTon<AppsFlyerManager>.Instance.InitApps();

        _texLogo.alpha = 0;

        Common.InitColor();

    }

    private void GoTitle()
    {
        if (Application.genuine)
        {
            if (eventCallback != null)
            {
                eventCallback();
                // Cleared after running, so the callback fires at most once.
                eventCallback = null;
            }
        }
        else
        {
            ShowMessage(Localization.Get("21"), GlobalDefines.MessageType.OK, () => Application.Quit());
        }

    }

    public void OnFinished()
    {
        NGUITools.AddChildRoot(PrefabLoader.GetPrefab("Panel_Rating"));

        Invoke("GoTitle", 3f);
    }

    public void SetCallback(Action callback)
    {
        eventCallback = callback;
    }
}
