// Makes data.bin, the BinaryFormatter image of LastOnTable that DataManager.LoadTable reads, from the table JSON through the project's own LastOnTable.LoadJsonFile.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class MakeData
{
    public static void Run(string jsonPath, string outPath)
    {
        var table = new LastOnTable();
        table.LoadJsonFile(new TextAsset(File.ReadAllText(jsonPath)));
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(outPath)));
        using var stream = File.Create(outPath);
#pragma warning disable SYSLIB0011
        new BinaryFormatter().Serialize(stream, table);
#pragma warning restore SYSLIB0011
    }
}
