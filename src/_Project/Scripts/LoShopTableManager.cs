/*
 * Loads shop rows from a JSON file into _Table_Shop, keyed by each row's Key. Only entries under
 * "Table_Shop" are kept, and a repeated Key makes Dictionary.Add throw.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace LO_JsonReader
{
	[System.Serializable]
	public class LoShopTableManager
	{
		public int TABLE_VERSION;

		public Dictionary<string, Table_Shop> _Table_Shop = new Dictionary<string, Table_Shop>();

		public void LoadJsonFile(string filePath)
		{
			JsonData itemData = JsonMapper.ToObject(File.ReadAllText(filePath));

			foreach (string key in itemData.Keys)
			{
				foreach (var EquipEffect in itemData[key])
				{
					string jsonString = JsonMapper.ToJson(EquipEffect);
					if (key == "Table_Shop")
					{
						Table_Shop tmp = JsonMapper.ToObject<Table_Shop>(jsonString);
						_Table_Shop.Add(tmp.Key, tmp);
					}
				}
			}
		}
	}
}
