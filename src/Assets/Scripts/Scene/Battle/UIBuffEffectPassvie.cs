/*
 * Passive-skill popup with a portrait, name and effect text. Its tweens stay disabled until
 * PlayTween restarts them, and SetTweenTarget sets where the TweenTransform moves to.
 * InvokeDestroy runs the stored callback once and returns the popup to the UI pool.
 */
using UnityEngine;
using System;

public class UIBuffEffectPassvie : MonoBehaviour
{
    [SerializeField]
    private UITexture _texPcIcon;

    [SerializeField]
    private UILabel _lblName;

    [SerializeField]
    private UILabel _lblEffect;

    [SerializeField]
    private float _marginHeight = 0f;

    [SerializeField]
    private TweenTransform _tweenTrans;

    [SerializeField]
    private UITweener[] _tweener;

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

    void Awake()
    {
        // Tweens are disabled on Awake and again on every enable, so a pooled instance does not
        // replay them before PlayTween.
        Array.ForEach(_tweener, (g) => g.enabled = false);
    }

    void OnEnable()
    {
        Array.ForEach(_tweener, (g) => g.enabled = false);
    }

    // Use this for initialization
    void Start()
    {
    }

    public void SetBuffEffect(string iconName, string name, string effect, System.Action callbackDestroy)
    {
        // The icon name has TbarIcon replaced by PanelIcon, and the portrait loads asynchronously
        // from passivepanelicon.
        SingleTon<ResourceManager>.Instance.LoadTextureAsync(
                _texPcIcon, "passivepanelicon", iconName.Replace("TbarIcon", "PanelIcon"));

        _lblEffect.text = effect;
        _lblName.text = name;
        this.callbackDestroy = callbackDestroy;
    }

    public void SetTweenTarget(Transform target)
    {
        _tweenTrans.to = target;
    }

    public void PlayTween()
    {
        Array.ForEach(_tweener, (g) =>
        {
            g.PlayForward();
            // Resetting right after PlayForward restarts each tween from its start on every call,
            // including on reuse.
            g.ResetToBeginning();
        });
    }

    public void InvokeDestroy()
    {
        if(null != callbackDestroy)
        {
            callbackDestroy();
            // Clearing the callback after use keeps a reused pooled instance from firing it again.
            callbackDestroy = null;
        }
        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(this.transform);
    }
}
