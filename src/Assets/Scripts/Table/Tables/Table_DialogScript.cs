/*
 * Serializable dialog-line row: group, speaker, script text and next-line key, selection lists,
 * background fields, three character slots (L, R, C), and an added image with a screen effect.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_DialogScript
{
	public string Key { get; set; }
	public string Dialog_Group { get; set; }
	public int Dialog_Speaker { get; set; }
	public string Script { get; set; }
	public string NextDialogScript { get; set; }
	/// <summary>
	/// SelectionIndex and SelectionIndex_Next are separate lists; nothing here checks that their
	/// lengths match.
	/// </summary>
	public List<string> SelectionIndex { get; set; }
	public List<string> SelectionIndex_Next { get; set; }
	public string BG_ImageName { get; set; }
	public string BG_Name { get; set; }
	public string BG_Description { get; set; }
	/// <summary>
	/// Left slot: Char_Name, Char_ImageName, Char_ImageVarName, Char_AnimationAdd and three ints,
	/// Char_AppearEffect, Char_OffEffect and Char_SCGActivation; the _R and _C slots repeat these
	/// seven.
	/// </summary>
	public string Char_Name_L { get; set; }
	public string Char_ImageName_L { get; set; }
	public string Char_ImageVarName_L { get; set; }
	public string Char_AnimationAdd_L { get; set; }
	public int Char_AppearEffect_L { get; set; }
	public int Char_OffEffect_L { get; set; }
	public int Char_SCGActivation_L { get; set; }
	public string Char_Name_R { get; set; }
	public string Char_ImageName_R { get; set; }
	public string Char_ImageVarName_R { get; set; }
	public string Char_AnimationAdd_R { get; set; }
	public int Char_AppearEffect_R { get; set; }
	public int Char_OffEffect_R { get; set; }
	public int Char_SCGActivation_R { get; set; }
	public string Char_Name_C { get; set; }
	public string Char_ImageName_C { get; set; }
	public string Char_ImageVarName_C { get; set; }
	public string Char_AnimationAdd_C { get; set; }
	public int Char_AppearEffect_C { get; set; }
	public int Char_OffEffect_C { get; set; }
	public int Char_SCGActivation_C { get; set; }
	/// <summary>
	/// The Add_ fields and Screen_Effect sit outside the three character slots.
	/// </summary>
	public string Add_ImageName { get; set; }
	public string Add_Effect { get; set; }
	public int Add_AppearEffect { get; set; }
	public int Add_OffEffect { get; set; }
	public int Screen_Effect { get; set; }
}
