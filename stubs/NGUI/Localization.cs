// Replaces NGUI's Localization (NGUI is not here): keys to texts from the project's TextAsset "Localization" (CSV: KEY,<language>...).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mTexts;
	static string mLanguage;
	static int mColumn;

	public static string language
	{
		get
		{
			Load();
			return mLanguage;
		}
		set
		{
			Load();
			mLanguage = value;
			mColumn = System.Array.IndexOf(mLanguages, value);
			if (mColumn < 0) mColumn = 0;
		}
	}

	public static string Get(string key)
	{
		Load();
		if (key == null) return null;
		return mTexts.TryGetValue(key, out string[] row) && mColumn < row.Length ? row[mColumn] : key;
	}

	public static string Format(string key, params object[] parameters) => string.Format(Get(key), parameters);

	static void Load()
	{
		if (mTexts != null) return;
		mTexts = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		List<List<string>> rows = ReadCsv(asset.text);
		if (rows.Count == 0) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		if (mLanguage == null && mLanguages.Length > 0) mLanguage = mLanguages[0];
		for (int i = 1; i < rows.Count; i++)
		{
			List<string> row = rows[i];
			if (row.Count < 2 || row[0].Length == 0) continue;
			mTexts[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
		}
	}

	static List<List<string>> ReadCsv(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Clear();
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString());
				field.Clear();
				rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
