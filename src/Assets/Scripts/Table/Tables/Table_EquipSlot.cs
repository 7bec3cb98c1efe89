/*
 * Serializable row with a Key and a list of int SlotType values.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_EquipSlot
{
	public string Key { get; set; }
	public List<int> SlotType { get; set; }
}
