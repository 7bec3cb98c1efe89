/*
 * Keeps the visual effects for the buffs on one creature in step with battle events. An
 * AddBuffEffectFx event whose Aid matches this creature spawns a pooled effect at the creature's
 * buff anchor and records it with its apply packet. A remove-buff packet despawns every recorded
 * effect with the same BuffID, and a DeleteCreature event for this creature despawns them all.
 * Start must run before these arrive, because it caches the transform and the Creature that
 * AddBuff uses.
 */
using EventSystem;
using Msg = EventSystem.Msg;
using LO_ClientNetwork;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// 몬스터가 받고 있는 버프 이펙트
/// </summary>
public class CreatureBuffEffect : MonoBehaviour, Listener 
{
    private Creature _creature;

    public class Buff
    {
        public S2C_APPLY_BUFF provider;
        public Transform trans;
    }

    /// <summary>
    /// Each entry holds one pooled effect, and every removal path here despawns that transform
    /// before dropping the entry.
    /// </summary>
    private List<Buff> _buffs = new List<Buff>();
    /// <summary>
    /// A live read-only wrapper, not a copy, so callers see later adds and removals.
    /// </summary>
    public ReadOnlyCollection<Buff> Buffs => _buffs.AsReadOnly();

    private Transform mTransform;

    private void Start()
    {
        Handler.RegListner(this, eType.AddBuffEffectFx);
        Handler.RegListner(this, eType.DeleteCreature);

        // 핸들러 초기화
        EventManager.BattleStartListening(this, 13u, this.HandlerPacketRemoveBuff);

        mTransform = transform;

        if (_creature == null)
        {
            _creature = GetComponent<Creature>();
        }
    }

    private void OnDestroy()
    {
        EventManager.StopListening(this);
        Handler.RemoveListner(this);
    }

    public void Clear()
    {
        for (int i = _buffs.Count - 1; i >= 0; --i)
        {
            Buff buff = _buffs[i];
            ObjectPools.Instance.Despawn(buff.trans);
        }

        _buffs.Clear();
    }

    public void AddBuff(S2C_APPLY_BUFF applyBuff, string prefabName)
    {
        Buff newBuff = new Buff();
        newBuff.provider = applyBuff;
        newBuff.trans = ObjectPools.Instance.SpawnEffect(prefabName, _creature.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._buff), _creature.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._buff).position, mTransform.localEulerAngles, true, 1f, false, false);

        _buffs.Add(newBuff);
    }

    public void RemoveBuff(S2C_REMOVE_BUFF removeBuff)
    {
        for (int i = _buffs.Count - 1; i >= 0; --i)
        {
            // Matches on BuffID only and walks backward, so RemoveAt never skips an entry and
            // every duplicate with that ID is removed.
            if (_buffs[i].provider.BuffID == removeBuff.BuffID)
            {
                ObjectPools.Instance.Despawn(_buffs[i].trans);

                _buffs.RemoveAt(i);
            }
        }

    }

    void HandlerPacketRemoveBuff(IPacketHandler obj)
    {
        S2C_REMOVE_BUFF ack = obj as S2C_REMOVE_BUFF;
        RemoveBuff(ack);
    }

    public void OnEvent(Msg.Base msg)
    {
        switch (msg.Type)
        {
            case eType.DeleteCreature:
                Msg.DeleteCreature deleteCreature = msg as Msg.DeleteCreature;
                if (_creature.GetAid() == deleteCreature.Aid)
                {
                    Clear();
                }
                break;
            case eType.AddBuffEffectFx:
                Msg.AddBuffEffectFx addBuffEffectFx = msg as Msg.AddBuffEffectFx;
                // Every instance hears every event, so this Aid check keeps each creature to its
                // own buffs, while remove packets are matched only by BuffID.
                if (addBuffEffectFx.ApplyBuff.Aid == _creature.GetAid())
                {
                    AddBuff(addBuffEffectFx.ApplyBuff, addBuffEffectFx.prefabName);
                }
                break;
        }
    }
}
