/*
 * Maps each special-position type of a creature to an anchor Transform set in the inspector, and
 * answers queries for that anchor's position, its Transform, or whether it is set. Unset anchors
 * fall back to the creature's own transform. A SetPlay event with a true flag, or a call to
 * CalcSpecialPostion, snapshots the world positions of the hit and melee anchors. While the hit
 * snapshot is non-empty, GetSpecialPos returns those stored positions instead of the live ones,
 * and it uses a stored melee position whenever its x or y is non-zero. GetSpecialTransform and
 * IsSpecialPos always read the live fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CreatureSpecialPosition : MonoBehaviour, EventSystem.Listener
{
    [SerializeField]
    private Transform _root;
    [SerializeField]
    private Transform _name;
    [SerializeField]
    private Transform _stun;

    [SerializeField]
    private Transform _breast;

    [SerializeField]
    private Transform _hit1;

    [SerializeField]
    private Transform _hit2;

    [SerializeField]
    private Transform _hit3;

    [SerializeField]
    private Transform _fire1;

    [SerializeField]
    private Transform _fire2;

    [SerializeField]
    private Transform _fire3;

    [SerializeField]
    private Transform _fire4;

    [SerializeField]
    private Transform _damageFont;

    [SerializeField]
    private Transform _buff;

    [SerializeField]
    private Transform _bubble;

    [SerializeField]
    private Transform _melee;

    [SerializeField]
    private Transform _buffIcon;

    [SerializeField]
    private Transform _grab;

    [SerializeField]
    private Transform _grabbed;

    [SerializeField]
    private Transform _skillconfirm;

    [SerializeField]
    private Transform _turnAp;

    /// <summary>
    /// Snapshot of this object's position, returned for a hit type whose anchor is null while the
    /// hit snapshot is active.
    /// </summary>
    [SerializeField]
    private Vector3 vPos;

    /// <summary>
    /// Holds positions only for non-null hit anchors, in hit1, hit2, hit3 order, so indexes shift
    /// when an earlier anchor is missing.
    /// </summary>
    [SerializeField]
    List<Vector3> _HitList = new List<Vector3>();

    /// <summary>
    /// Cached melee position; a value with x and y both zero counts as no snapshot, whatever its z.
    /// </summary>
    [SerializeField]
    private Vector3 _meleePos = Vector3.zero;

    [SerializeField]
    private int _sortingGroupSleep = 1;

    /// <summary>
    /// Cached in Awake; until then the fallbacks below see null.
    /// </summary>
    private Transform mTrans;

    void Awake()
    {
        mTrans = transform;
    }

    // Use this for initialization
    void Start()
    {
        // Registered in Start and removed in OnDestroy, so snapshots from SetPlay happen only
        // while the object is alive.
        EventSystem.Handler.RegListner(this, EventSystem.eType.SetPlay);
    }

    void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
    }

    public Vector3 GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType posType)
    {
        // Starting from _root means any type not listed in the switch resolves to the root anchor.
        Transform pos = _root;
        switch (posType)
        {
            case GlobalDefines.eCreatureSpecialPositionType._Root:
                pos = _root;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._Name:
                pos = _name;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._Breast:
                pos = _breast;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_1:
                // A non-empty list means a snapshot was taken, so stored positions win over the
                // live anchors.
                if (_HitList.Count > 0)
                {
                    return _hit1 == null ? vPos : _HitList[0];
                }
                pos = _hit1;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_2:
                if (_HitList.Count > 0)
                {
                    // If _hit1 is null it was never added, so _hit2's snapshot sits at index 0
                    // instead of 1.
                    return _hit2 == null ? vPos : _HitList[_hit1 == null ? 0 : 1];
                }
                pos = _hit2;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_3:
                if (_HitList.Count > 0)
                {
                    // The index counts the non-null earlier anchors. Example: _hit1 null with
                    // _hit2 and _hit3 set gives the list [hit2, hit3], and this index is 0 + 1 =
                    // 1, which is hit3's position.
                    return _hit3 == null ? vPos : _HitList[(_hit1 == null ? 0 : 1) + (_hit2 == null ? 0 : 1)];
                }
                pos = _hit3;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_1:
                pos = _fire1;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_2:
                pos = _fire2;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_3:
                pos = _fire3;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_4:
                pos = _fire4;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._damage:
                pos = _damageFont;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._buff:
                pos = _buff;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._bubble:
                pos = _bubble;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._meleePos:
                // Only x and y are tested, so a snapshot lying at zero in both x and y falls
                // through to the live _melee anchor.
                if (_meleePos.x != 0 || _meleePos.y != 0)
                {
                    return _meleePos;
                }
                pos = _melee;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._buffIcon:
                pos = _buffIcon;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._grab:
                pos = _grab;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._grabbed:
                pos = _grabbed;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._skillconfirm:
                pos = _skillconfirm;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._turnAp:
                pos = _turnAp;
                break;
        }
        // An unset anchor, including a null _root for unlisted types, falls back to this object's
        // position, and to the origin only when mTrans is null, as before Awake.
        if (pos != null)
            return pos.position;
        else
            if (mTrans != null)
                return mTrans.position;

        return Vector3.zero;
    }

    public Transform GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType posType)
    {
        // Same mapping as GetSpecialPos but without the snapshots, so the result follows the
        // anchor as it moves; unlisted types resolve to _root.
        Transform pos = _root;
        switch (posType)
        {
            case GlobalDefines.eCreatureSpecialPositionType._Root:
                pos = _root;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._Name:
                pos = _name;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._Breast:
                pos = _breast;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_1:
                pos = _hit1;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_2:
                pos = _hit2;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_3:
                pos = _hit3;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_1:
                pos = _fire1;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_2:
                pos = _fire2;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_3:
                pos = _fire3;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_4:
                pos = _fire4;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._damage:
                pos = _damageFont;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._buff:
                pos = _buff;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._bubble:
                pos = _bubble;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._meleePos:
                pos = _melee;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._buffIcon:
                pos = _buffIcon;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._grab:
                pos = _grab;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._grabbed:
                pos = _grabbed;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._skillconfirm:
                pos = _skillconfirm;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._turnAp:
                pos = _turnAp;
                break;
        }

        //특별 위치가 설정되어있지 않으면 자신의 trasnform을 사용한다.
        if (pos != null)
        {
            return pos;
        }

        // Null is returned only when mTrans is null, as before Awake has cached the transform.
        if (mTrans == null)
            return null;

        return mTrans;
    }

    public bool IsSpecialPos(GlobalDefines.eCreatureSpecialPositionType posType)
    {
        // Starting from null rather than _root makes unlisted types report false instead of
        // whether the root is set.
        Transform pos = null;
        switch (posType)
        {
            case GlobalDefines.eCreatureSpecialPositionType._Root:
                pos = _root;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._Name:
                pos = _name;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._Breast:
                pos = _breast;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_1:
                pos = _hit1;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_2:
                pos = _hit2;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._hit_3:
                pos = _hit3;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_1:
                pos = _fire1;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_2:
                pos = _fire2;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_3:
                pos = _fire3;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._fire_4:
                pos = _fire4;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._damage:
                pos = _damageFont;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._buff:
                pos = _buff;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._bubble:
                pos = _bubble;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._meleePos:
                pos = _melee;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._buffIcon:
                pos = _buffIcon;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._grab:
                pos = _grab;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._grabbed:
                pos = _grabbed;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._skillconfirm:
                pos = _skillconfirm;
                break;
            case GlobalDefines.eCreatureSpecialPositionType._turnAp:
                pos = _turnAp;
                break;
        }

        // Reports only whether the inspector field is set, ignoring both the snapshots and the
        // own-transform fallback the getters use.
        if (pos == null)
        {
            return false;
        }

        return true;
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.SetPlay:
                {
                    EventSystem.Msg.SetPlay setPlay = msg as EventSystem.Msg.SetPlay;
                    // Clearing before the flag check means a false SetPlay drops the hit snapshot,
                    // so hit lookups return to the live anchors, while the cached melee position
                    // stays as it was.
                    _HitList.Clear();
                    if (setPlay.setPlay)
                    {
                        if (_HitList.Count == 0)
                        {
                            // Taken with every snapshot, because a hit type with a null anchor
                            // returns this value while the list is non-empty.
                            vPos = transform.position;
                            if (_hit1 != null)
                                _HitList.Add(_hit1.position);
                            if (_hit2 != null)
                                _HitList.Add(_hit2.position);
                            if (_hit3 != null)
                                _HitList.Add(_hit3.position);
                        }

                        // The melee snapshot falls back from _melee to _root to this object's
                        // position, so after a true SetPlay a value always exists, though one with
                        // zero x and y still reads as unset.
                        if (_melee != null)
                        {
                            _meleePos = _melee.position;
                        }
                        else if (_root != null)
                        {
                            _meleePos = _root.position;
                        }
                        else
                        {
                            _meleePos = mTrans.position;
                        }
                    }
                }
                break;
        }
    }

    public void CalcSpecialPostion()
    {
        // Takes the same snapshot as a true SetPlay, but on demand instead of waiting for the
        // event.
        _HitList.Clear();
        //타겟들
        if (_HitList.Count == 0)
        {
            vPos = transform.position;
            if (_hit1 != null)
                _HitList.Add(_hit1.position);
            if (_hit2 != null)
                _HitList.Add(_hit2.position);
            if (_hit3 != null)
                _HitList.Add(_hit3.position);
        }

        //캐릭터들
        if (_melee != null)
        {
            _meleePos = _melee.position;
        }
        else if (_root != null)
        {
            _meleePos = _root.position;
        }
        else
        {
            _meleePos = mTrans.position;
        }
    }

    /// <summary>
    /// The value comes from the inspector and defaults to 1; nothing here changes it.
    /// </summary>
    public int GetSleepSortingGroup()
    {
        return _sortingGroupSleep;
    }
}
