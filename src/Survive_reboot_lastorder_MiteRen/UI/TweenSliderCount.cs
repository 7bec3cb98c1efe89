/*
 * Tweens a float from `from` to `to` and shows it on a UISlider as a level plus a fraction: the
 * whole part counts levels, and only the fractional part fills the bar. Begin wires in the
 * optional widgets, and OnUpdate recomputes the slider and labels for each factor.
 */
using System;
using UnityEngine;

// a gauge that fills over several levels: the whole part of the value is the level, the rest the gauge
public class TweenSliderCount : UITweener
{
    public float from;
    public float to;

    private UISlider _slider;
    private GameObject _goYellowGauge;
    private UILabel _lblLevelUP;
    private UILabel _lblLevel;
    private UILabel _lblUpPoint;
    private int _curLevel;

    public float currentValue { get; private set; }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        currentValue = Mathf.Lerp(from, to, factor);
        int level = Mathf.FloorToInt(currentValue);
        _slider.value = currentValue - level;
        // The short Begin passes a null lblLevelUP, so only the slider moves.
        if (_lblLevelUP == null)
            return;
        // Example: from 2.4 to 4.7 at factor 0.5 gives 3.55, level 3 and slider 0.55. With
        // _curLevel 2, up is 1, so the level label hides, the yellow gauge shows and the up label
        // reads +1.
        int up = level - _curLevel;
        _lblLevelUP.text = level.ToString();
        if (_lblLevel != null)
            _lblLevel.gameObject.SetActive(up <= 0);
        if (_goYellowGauge != null)
            _goYellowGauge.SetActive(up > 0);
        if (_lblUpPoint != null)
        {
            _lblUpPoint.gameObject.SetActive(up > 0);
            _lblUpPoint.text = "+" + up;
        }
    }

    public static TweenSliderCount Begin(UISlider slider, float duration, float value)
    {
        return Begin(slider, null, null, null, null, duration, value, 0, ACTOR_ATTR_TYPE.ATK, null, null);
    }

    public static TweenSliderCount Begin(UISlider slider, GameObject goYellowGauge, UILabel lblUse, UILabel lblLevelUP, UILabel lblLevel,
        float duration, float value, int curLevel, ACTOR_ATTR_TYPE attrType, UILabel lblUpPoint, Action onFinished)
    {
        TweenSliderCount comp = Begin<TweenSliderCount>(slider.gameObject, duration);
        comp._slider = slider;
        comp._goYellowGauge = goYellowGauge;
        comp._lblLevelUP = lblLevelUP;
        comp._lblLevel = lblLevel;
        comp._lblUpPoint = lblUpPoint;
        comp._curLevel = curLevel;
        // The tween starts from this component's last currentValue (0 on a new component), so a
        // repeated Begin continues from where the bar stands.
        comp.from = comp.currentValue;
        comp.to = value;
        comp.onComplete = onFinished;
        comp.FinishAtOnce();
        if (duration <= 0f && onFinished != null)
            onFinished();
        return comp;
    }
}
