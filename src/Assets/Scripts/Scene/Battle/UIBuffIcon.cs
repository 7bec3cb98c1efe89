/*
 * Small buff icon that tracks its remaining rounds. SetBuffIcon stores the apply-buff packet and
 * looks up its source skill and buff-effect tables. The packet's BuffSortIndex then picks one of
 * five effect type and value slots. ReduceBuffRound counts the rounds down and starts the fade
 * near the end.
 */
using UnityEngine;
using LO_ClientNetwork;

public class UIBuffIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite _sprBuffIcon;

    [SerializeField]
    private TweenAlpha _twAlpha;

    public ulong Aid { get; set; }
    public ulong BuffID { get; set; }
    private S2C_APPLY_BUFF _ApplyBuff;

    private Table_BuffEffect _tableBuffeffect;
    private Table_Skill _tableSkill;

    private int leftRound;

    public BUFFEFFECT_TYPE GetBuffEffectType()
    {
        // BuffSortIndex 1 to 5 selects the matching slot, so 3 reads BuffEffectType3; any other
        // index falls back to slot 1.
        switch (_ApplyBuff.BuffSortIndex)
        {
            case 1:
                return (BUFFEFFECT_TYPE)_tableBuffeffect.BuffEffectType1;

            case 2:
                return (BUFFEFFECT_TYPE)_tableBuffeffect.BuffEffectType2;

            case 3:
                return (BUFFEFFECT_TYPE)_tableBuffeffect.BuffEffectType3;

            case 4:
                return (BUFFEFFECT_TYPE)_tableBuffeffect.BuffEffectType4;

            case 5:
                return (BUFFEFFECT_TYPE)_tableBuffeffect.BuffEffectType5;
        }

        return (BUFFEFFECT_TYPE)_tableBuffeffect.BuffEffectType1;
    }

    public string GetBuffEffectValue()
    {
        // Same slot selection as GetBuffEffectType, but an index outside 1 to 5 gives an empty
        // string.
        switch (_ApplyBuff.BuffSortIndex)
        {
            case 1:
                return _tableBuffeffect.BuffEffectValue1;

            case 2:
                return _tableBuffeffect.BuffEffectValue2;

            case 3:
                return _tableBuffeffect.BuffEffectValue3;

            case 4:
                return _tableBuffeffect.BuffEffectValue4;

            case 5:
                return _tableBuffeffect.BuffEffectValue5;
        }

        return "";
    }

    public void SetBuffIcon(string texName, ulong Aid, ulong BuffID, S2C_APPLY_BUFF applyBuff)
    {
        _sprBuffIcon.spriteName = texName;
        this.Aid = Aid;
        this.BuffID = BuffID;

        _ApplyBuff = applyBuff;
        leftRound = _ApplyBuff.LeftRoundCount;

        _tableSkill = SingleTon<DataManager>.Instance.GetTableSkill(applyBuff.FromSkillKeyString);
        _tableBuffeffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(applyBuff.BuffTableKeyString);
    }

    public void ReduceBuffRound()
    {
        // Counts down when the source skill has SkillType 0 or the erase type is not 3. The new
        // count is written back to the stored packet.
        if ((_tableSkill != null && _tableSkill.SkillType == 0) || _tableBuffeffect.BuffEffectEraseType != 3)
        {
            leftRound--;
            _ApplyBuff.LeftRoundCount = leftRound;

            // The fade starts once one round or fewer remains, for example when 2 drops to 1.
            if (leftRound <= 1)
            {
                _twAlpha.enabled = true;
                _twAlpha.PlayForward();
            }
        }
    }
}
