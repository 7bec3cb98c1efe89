/*
 * Short-lived popup with a portrait and effect text. On Start it schedules a one-second fade to
 * alpha 0 after 3 s and a one-second slide to local x 40 after 3 s. After 4 s InvokeDestory runs
 * the stored callback once and destroys the object.
 */
using UnityEngine;
using System;

public class UIBuffSpecialAction : MonoBehaviour
{
    [SerializeField]
    private UITexture _texPcIcon;

    [SerializeField]
    private UILabel _lblEffect;

    [SerializeField]
    private float _marginHeight = 0f;

    private Transform mTrans;

    private float _posY;

    System.Action callbackDestroy = null;

    public Creature creature { get; set; }

    public Table_Skill TableSkill { get; set; }

    public float PosY
    {
        get { return _posY; }
        set { _posY = value; }
    }

    // Use this for initialization
    void Start()
    {
        TweenAlpha.Begin(this.gameObject, 1f, 0, 3f);
	    var tween = LeanTween.moveLocalX(gameObject, 40f, 1f);
        tween.delay = 3f;
        Invoke("InvokeDestory",4f);
    }

    public void SetBuffEffect(string iconName, string effect, System.Action callbackDestroy)
    {
        // Loads the portrait by name and keeps the callback that InvokeDestory fires.
        _texPcIcon.mainTexture =
            SingleTon<ResourceManager>.Instance.LoadTbTexture(iconName);

        _lblEffect.text = effect;
        this.callbackDestroy = callbackDestroy;
    }

    void InvokeDestory()
    {
        if (null != callbackDestroy)
        {
            callbackDestroy();
            callbackDestroy = null;
        }
        Destroy(this.gameObject);
    }
}
