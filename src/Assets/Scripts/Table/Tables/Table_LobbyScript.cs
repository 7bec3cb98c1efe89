/*
 * Serializable lobby row for one CharName: six pairs of string lists, each pairing a script list
 * with its VoiceName list.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_LobbyScript
{
	public string Key { get; set; }
	public string CharName { get; set; }
	/// <summary>
	/// Each pair is made of two independent lists; nothing here keeps their lengths equal or keeps
	/// either list non-null.
	/// </summary>
	public List<string> LobbyScript1 { get; set; }
	public List<string> LobbyScript1VoiceName { get; set; }
	public List<string> LobbyScript2 { get; set; }
	public List<string> LobbyScript2VoiceName { get; set; }
	public List<string> LobbyScript3 { get; set; }
	public List<string> LobbyScript3VoiceName { get; set; }
	public List<string> LobbyScript4 { get; set; }
	public List<string> LobbyScript4VoiceName { get; set; }
	public List<string> LobbyScriptSp1 { get; set; }
	public List<string> LobbyScriptSp1VoiceName { get; set; }
	public List<string> LobbyScriptSp2 { get; set; }
	public List<string> LobbyScriptSp2VoiceName { get; set; }
}
