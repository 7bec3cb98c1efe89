/*
 * Animates a creature's turn-AP pips rising from a previous value to a current one above the
 * creature. The caller sets the values and position with SetTurnApEffect, then InitTurnApEffect
 * hides all pips and the label and starts coTurnApEffect. The coroutine lights the pips up to
 * beforeTurnAp at once, then lights the rest one at a time up to currentTurnAp, and shows a ready
 * label the first time the index reaches ACTIVE_ROUND. End turns true after a final wait so
 * callers can poll it.
 */
using System;
using System.Collections;
using UnityEngine;


public class UICreatureTurnApEffect : MonoBehaviour 
{
    [SerializeField]
    GameObject[] _goTurnAps;

    [SerializeField]
    UILabel _lblEffect;         // 이펙트 문자열 표시해준다.

    [SerializeField]
    GlobalDefines.eCreatureSpecialPositionType _posType;

    [SerializeField]
    float _filledSpeed = 0.3f;

    [SerializeField]
    float _waitTime;

    [SerializeField]
    Creature _creature;


    public double beforeTurnAp { get; set; }
    public double currentTurnAp { get; set; }
    public bool End { get; set; }
    public bool MoveEnd { get; set; }
    public Creature creature
    {
        get { return _creature; }
        set { _creature = value; }
    }

    /// <summary>
    /// Vertical offset added after SetViewPoint in both SetTurnApEffect and updatePos.
    /// </summary>
    float _posY;
    public float PosY
    {
        get { return _posY; }
        set { _posY = value; }
    }

    Transform mTrans;

    void Awake()
    {
        mTrans = transform;
    }

    void OnEnable()
    {

    }

    public void InitTurnApEffect()
    {
        Array.ForEach(_goTurnAps, t => t.SetActive(false));
        _lblEffect.gameObject.SetActive(false);
        StartCoroutine(coTurnApEffect());

        // Clearing the flags after StartCoroutine is fine: the coroutine only lights pips before
        // its first yield, and End is set only after its waits.
        MoveEnd = false;
        End = false;
    }


    public void SetTurnApEffect(double beforeTurnAp, double currentTurnAp, Creature creature)
    {
        this.creature = creature;

        this.beforeTurnAp = beforeTurnAp;
        this.currentTurnAp = currentTurnAp;

        Common.SetViewPoint(creature.GetSpecialPos(_posType), mTrans);

        Vector3 p = mTrans.localPosition;
        p.y += _posY;
        mTrans.localPosition = p;

    }

    IEnumerator coTurnApEffect()
    {
        var index = 0;
        // Example: beforeTurnAp 2, currentTurnAp 5 and _filledSpeed 0.3 light pips 0 and 1 at
        // once, then pips 2, 3 and 4 at 0.1 s intervals (0.3 / 3). A fractional value such as 2.5
        // also lights pip 2. Indices beyond the array are counted but show nothing.
        while (index < beforeTurnAp)
        {
            if (_goTurnAps.Length > index)
            {
                _goTurnAps[index].SetActive(true);
            }
            index++;
        }

        yield return null;

        float eachSpeed = 0f;
        // When currentTurnAp does not exceed the pips already lit, eachSpeed stays 0 and the loop
        // below does not run.
        if (index < currentTurnAp)
        {
            eachSpeed = _filledSpeed / (float)(currentTurnAp - index);
        }

        var readyText = false;

        while (index < currentTurnAp)
        {
            if (_goTurnAps.Length > index)
            {
                _goTurnAps[index].SetActive(true);
            }

            if (index >= GlobalDefines.Const.ACTIVE_ROUND && readyText == false)
            {


                _lblEffect.text = Common.COLOR_GREEN + Localization.Get("271") + Common.COLOR_END;
                _lblEffect.gameObject.SetActive(true);

                readyText = true;
            }


            yield return new WaitForSeconds(eachSpeed);
            index++;
        }

        yield return new WaitForSeconds(_waitTime);
        End = true;
    }


    /// <summary>
    /// Can also be run from the inspector's context menu to re-place the effect over the creature.
    /// </summary>
    [ContextMenu("updatePos")]
    public void updatePos()
    {
        if (creature != null)
        {
            Common.SetViewPoint(creature.GetSpecialPos(_posType), mTrans);

            Vector3 p = mTrans.localPosition;
            p.y += _posY;
            mTrans.localPosition = p;
        }
    }    
}
