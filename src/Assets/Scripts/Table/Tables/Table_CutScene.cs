/// <summary>
/// Serializable row naming a cut-scene file and a BGM file under a Key.
/// </summary>
[System.Serializable]
public class Table_CutScene
{
	public string Key { get; set; }
	public string FileName { get; set; }
	public string BGMFileName { get; set; }
}
