/*
 * Fills one row describing an applied battle buff: sprite icon, description and a duration label.
 */
using UnityEngine;

public class UIBattleApplyBuffDesc : MonoBehaviour
{
    #region Constants

    #endregion

    #region Enums & Structs

    #endregion

    #region Public Fields

    #endregion

    #region Private Fields

    [SerializeField] private UISprite _sprIcon;
    [SerializeField] private UILabel _lblDesc;
    [SerializeField] private UILabel _lblTime;

    #endregion

    #region MonoBehavior Callbacks (Awake, Use this for initialization, Update, etc..)

    #endregion

    #region Public Methods
    public void SetBattleApplyBuff(string icon, string desc, int time, int leftRound)
    {
        _sprIcon.spriteName = icon;
        _lblDesc.text = desc;
        // A time of 0 shows a fixed text; any other value shows the remaining rounds rather than
        // the time itself.
        _lblTime.text = time == 0 ? Localization.Get("421") : Localization.Format("674", new object[] { leftRound });
    }
    #endregion

    #region Private Methods
    #endregion
}
