/*
 * Serializable holders pair objects or colors for an enabled and a disabled look; the button
 * helper toggles its two GameObjects through NGUITools so that one shows, or both hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ButtonChangeSupport
{
    public GameObject _enableBt;
    public GameObject _disableBt;
    public ButtonChangeSupport()
    {
    }

    // ボタン切り替え表示(Enable/Disable)
    public void ButtonEnable()
    {
        NGUITools.SetActive(_enableBt, true);
        NGUITools.SetActive(_disableBt, false);
    }
    public void ButtonDisable()
    {
        NGUITools.SetActive(_enableBt, false);
        NGUITools.SetActive(_disableBt, true);
    }

    // Panel用
    public void AllDisable()
    {
        NGUITools.SetActive(_enableBt, false);
        NGUITools.SetActive(_disableBt, false);
    }

    /// <summary>
    /// Passing true does the same as ButtonEnable and false the same as ButtonDisable.
    /// </summary>
    public void ButtonChoice(bool isEnable)
    {
        NGUITools.SetActive(_enableBt, isEnable);
        NGUITools.SetActive(_disableBt, !isEnable);
    }
}

[Serializable]
public class ColorChangeSupport
{
    /// <summary>
    /// This class only stores the two colors; it has no method that applies them.
    /// </summary>
    public Color _enableColor;
    public Color _disableColor;
    public ColorChangeSupport()
    {
    }
}
