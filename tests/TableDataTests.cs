/*
 * Builds data.bin from the shipped data.json with MakeData.Run, deserializes it as a LastOnTable,
 * and checks that a character's default skin row matches its PC row and that item descriptions
 * keep no "&n".
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class TableDataTests
{
	// The shipped table rows go through LastOnTable.LoadJsonFile into data.bin, the image DataManager reads.
	[Fact]
	public void TableJsonBecomesDataBinThroughLastOnTable()
	{
		// A fresh Guid name keeps parallel runs from sharing one file.
		string bin = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
		MakeData.Run(Path.Combine(AppContext.BaseDirectory, "Resources/textassets/data.json"), bin);
		LastOnTable table;
		using (FileStream stream = File.OpenRead(bin))
#pragma warning disable SYSLIB0011
			table = (LastOnTable)new BinaryFormatter().Deserialize(stream);
#pragma warning restore SYSLIB0011
		// Runs after the using statement has disposed the stream, so the file is no longer open.
		File.Delete(bin);

		Table_PC pc = table._TableManager._Table_PC["Char_3P_ConstantiaS2_N"];
		Table_CharSkin skin = table._TableManager._Table_CharSkin["default_Char_3P_ConstantiaS2_N"];
		// The skin keyed "default_" plus the PC key must point back to that PC and share its
		// model.
		Assert.Equal(pc.Key, skin.Skin_Equip_Char);
		Assert.Equal(-1, skin.Skin_Idx);
		Assert.Equal(pc.PCModelID, skin.PCModelID);
		Assert.DoesNotContain("&n", table._TableManager._Table_ItemConsumable["Normal_Module"].ItemDesc);
	}
}
