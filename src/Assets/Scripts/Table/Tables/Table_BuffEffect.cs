/*
 * Serializable buff row: a Key and Name, two int types, three int lists named for actor body,
 * class and role types, and then five numbered effect slots that share one layout.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_BuffEffect
{
	public string Key { get; set; }
	public string Name { get; set; }
	public int BuffAnnounceType { get; set; }
	public int BuffEffectEraseType { get; set; }
	/// <summary>
	/// These lists stay null unless assigned, and nothing here limits their length or contents.
	/// </summary>
	public List<int> ApplyActorBodyType { get; set; }
	public List<int> ApplyActorClassType { get; set; }
	public List<int> ApplyActorRoleType { get; set; }
	/// <summary>
	/// Slot 1 of 5: BuffEffectType, its _Desc and _DescOutput, BuffIcon, BuffEffectValue,
	/// BuffEffectLevelValue and BuffEffectLeftCount; slots 2 to 5 repeat the same seven fields with
	/// their own number.
	/// </summary>
	public int BuffEffectType1 { get; set; }
	public string BuffEffectType1_Desc { get; set; }
	public int BuffEffectType1_DescOutput { get; set; }
	public string BuffIcon1 { get; set; }
	/// <summary>
	/// Both value columns are strings, and this class does not parse them.
	/// </summary>
	public string BuffEffectValue1 { get; set; }
	public string BuffEffectLevelValue1 { get; set; }
	public int BuffEffectLeftCount1 { get; set; }
	public int BuffEffectType2 { get; set; }
	public string BuffEffectType2_Desc { get; set; }
	public int BuffEffectType2_DescOutput { get; set; }
	public string BuffIcon2 { get; set; }
	public string BuffEffectValue2 { get; set; }
	public string BuffEffectLevelValue2 { get; set; }
	public int BuffEffectLeftCount2 { get; set; }
	public int BuffEffectType3 { get; set; }
	public string BuffEffectType3_Desc { get; set; }
	public int BuffEffectType3_DescOutput { get; set; }
	public string BuffIcon3 { get; set; }
	public string BuffEffectValue3 { get; set; }
	public string BuffEffectLevelValue3 { get; set; }
	public int BuffEffectLeftCount3 { get; set; }
	public int BuffEffectType4 { get; set; }
	public string BuffEffectType4_Desc { get; set; }
	public int BuffEffectType4_DescOutput { get; set; }
	public string BuffIcon4 { get; set; }
	public string BuffEffectValue4 { get; set; }
	public string BuffEffectLevelValue4 { get; set; }
	public int BuffEffectLeftCount4 { get; set; }
	/// <summary>
	/// Slot 5 is the last; a sixth effect has no place in this row.
	/// </summary>
	public int BuffEffectType5 { get; set; }
	public string BuffEffectType5_Desc { get; set; }
	public int BuffEffectType5_DescOutput { get; set; }
	public string BuffIcon5 { get; set; }
	public string BuffEffectValue5 { get; set; }
	public string BuffEffectLevelValue5 { get; set; }
	public int BuffEffectLeftCount5 { get; set; }
}
